/*
 * Runs the command-line tool. It parses the arguments into Parameters, then either prints usage or
 * loads a FastReport design. In the second case it points the design's named data connections at
 * the XML sources given, prepares the report and exports it in the chosen format. Main calls
 * CreateExport to build the exporter from the parsed options, and WriteHelp to list the options
 * found in Parameters.ParameterProperties. Any exception along the way ends as printed messages
 * and exit code 1.
 */
using System;
using System.Reflection;

namespace TorvaTra.DesignPrinter
{
    /// <summary>
    /// The main program class.
    /// </summary>
    internal class Program
    {
        #region Private Static Fields

        /// <summary>
        /// Exit code returned to indicate success.
        /// </summary>
        private const int ExitCodeSuccess = 0;

        /// <summary>
        /// Exit code returned to indicate failure.
        /// </summary>
        private const int ExitCodeFailure = 1;
        #endregion

        #region Private Static Methods

        /// <summary>
        /// Export the design, filled with its data, as the arguments say.
        /// </summary>
        /// <param name="args">The array of arguments.</param>
        /// <returns>The exit code.</returns>
        private static int Main(string[] args)
        {
            try
            {
                // Parsing can throw, for example an ArgumentNullException naming --frx or --output
                // when a required value is absent, or a ConnectionSyntaxException from a
                // --connection value; both land in the outer catch.
                var parameters = new Parameters(args);
                // When -h or --help appears anywhere, Parameters returns before reading any other
                // option, so no design is loaded and the other properties stay unset.
                if (parameters.Help)
                {
                    WriteHelp(parameters);
                    return ExitCodeSuccess;
                }

                using (var report = new FastReport.Report())
                {
                    try
                    {
                        // Loading comes first because the connections below are looked up in the
                        // dictionary this design brings.
                        report.Load(parameters.Frx);
                    }
                    catch (Exception ex)
                    {
                        throw new LoadDesignException(parameters.Frx, ex);
                    }

                    // Each connection given replaces the connection string of the design's data
                    // connection with the same name.
                    foreach (var connection in parameters.XmlConnections)
                    {
                        var dataConnection = report.Dictionary.Connections.FindByName(connection.ConnectionName);
                        // A name the design does not define stops the run before anything is
                        // prepared or exported, instead of being skipped.
                        if (dataConnection == null)
                        {
                            throw new ArgumentException(Properties.Resources.MsgErrDataConnectionNotFound + " (" + connection.ConnectionName + ")");
                        }

                        dataConnection.ConnectionString = connection.ConnectionString;
                    }

                    // Prepare runs only after every given connection string is in place, so the
                    // report is filled from the files named on the command line, not from those
                    // stored in the design.
                    report.Prepare();
                    report.Export(CreateExport(parameters), parameters.Output);
                }
            }
            catch (Exception ex)
            {
                // Only the top message and one level of inner message are printed; deeper inner
                // exceptions and stack traces are not shown.
                Console.WriteLine(ex.Message);
                if (ex.InnerException != null)
                {
                    Console.WriteLine(ex.InnerException.Message);
                }

                return ExitCodeFailure;
            }

            return ExitCodeSuccess;
        }

        /// <summary>
        /// Create the ExportBase according to the parameters.
        /// </summary>
        /// <param name="parameters">The DesignPrinter parameters.</param>
        /// <returns>The ExportBase to use.</returns>
        private static FastReport.Export.ExportBase CreateExport(Parameters parameters)
        {
            FastReport.Export.ExportBase export = new FastReport.Export.ExportBase();
            switch (parameters.Extension)
            {
                case ReportExtension.DOCX:
                    // Word output follows --wysiwyg, while PrintOptimized and the minimum row
                    // height are fixed here, not options.
                    export = new FastReport.Export.OoXML.Word2007Export
                    {
                        Wysiwyg = parameters.Wysiwyg,
                        PrintOptimized = true,
                        RowHeight = FastReport.Export.OoXML.Word2007Export.RowHeightType.Minimum,
                    };
                    break;

                case ReportExtension.PDF:
                    // PDF output uses neither --wysiwyg nor --pagebreaks.
                    export = new FastReport.Export.Pdf.PDFExport
                    {
                        PrintOptimized = true,
                    };
                    break;

                // A value outside the three named members also lands here; for example,
                // --extension 5 parses to the undefined value 5 and still yields an xlsx file.
                case ReportExtension.XLSX:
                default:
                    // Only xlsx reads --pagebreaks; columns are fitted onto one page and pages are
                    // not split into separate sheets.
                    export = new FastReport.Export.OoXML.Excel2007Export
                    {
                        Wysiwyg = parameters.Wysiwyg,
                        PageBreaks = parameters.PageBreaks,
                        Seamless = true,
                        SplitPages = false,
                        ShowGridlines = false,
                        GeneralToText = true,
                        PrintFit = FastReport.Export.OoXML.Excel2007Export.PrintFitMode.FitAllColumsOnOnePage,
                    };
                    break;
            }

            // These settings apply to whichever exporter the switch built; OpenAfterExport follows
            // the --open switch.
            export.ShowProgress = false;
            export.OpenAfterExport = parameters.Open;
            return export;
        }

        /// <summary>
        /// Print help.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        private static void WriteHelp(Parameters parameters)
        {
            // Prints one option as its short and long forms, left-aligned and padded to 18
            // characters, then a required marker and the localized description. For example, "-f
            // (--frx)" is 10 characters, so 8 spaces follow it before the text.
            void WriteLineUsage(OptionAttribute option)
            {
                var resourceKey = option?.DescriptionResourceKey;
                var description = string.Empty;
                // With no key, or a key missing from the resources, the description stays empty or
                // becomes null, and Format prints either as nothing.
                if (!string.IsNullOrEmpty(resourceKey))
                {
                    // translation for localization
                    description = Properties.Resources.ResourceManager.GetObject(resourceKey)?.ToString();
                }

                Console.WriteLine(string.Format(System.Globalization.CultureInfo.CurrentCulture, "     {0,-18} {1}{2}",
                    "-" + option.ShortName + " (--" + option.Name + ")",
                    (option.Required ? Properties.Resources.DescriptionOptionRequired + " " : null),
                    description));
                Console.WriteLine();
            }

            var title = GetAttribute<AssemblyTitleAttribute>();
            var copyright = GetAttribute<AssemblyCopyrightAttribute>();
            var version = GetAttribute<AssemblyFileVersionAttribute>();

            Console.WriteLine();
            Console.WriteLine(title.Title ?? "");
            Console.WriteLine(copyright.Copyright);
            Console.WriteLine("Version " + version.Version);
            Console.WriteLine();
            Console.WriteLine(Properties.Resources.MsgHelpUsage);

            if (Parameters.ParameterProperties != null)
            {
                // Options print in the order reflection returned the Parameters properties that
                // carry an Option attribute.
                foreach (var item in Parameters.ParameterProperties)
                {
                    WriteLineUsage(item.Value);
                }
            }
        }

        /// <summary>
        /// Get the attribute.
        /// </summary>
        /// <typeparam name="T">The type of the attribute.</typeparam>
        /// <returns>The attribute.</returns>
        private static T GetAttribute<T>() where T : Attribute
        {
            // Returns null when the executing assembly lacks the attribute, because the as cast
            // passes the null result through.
            return Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(T)) as T;
        }
        #endregion
    }
}
