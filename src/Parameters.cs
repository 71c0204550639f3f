using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TorvaTra.DesignPrinter
{
    /// <summary>
    /// List of parameters of DesignPrinter.
    /// </summary>
    public class Parameters
    {
        #region Private Static Fields

        /// <summary>
        /// All parameter properties and attributes.
        /// </summary>
        internal static readonly IEnumerable<KeyValuePair<PropertyInfo, OptionAttribute>> ParameterProperties;

        /// <summary>
        /// Gets the help option.
        /// </summary>
        private static readonly OptionAttribute HelpOption;

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Returns a parameter from an argument.
        /// </summary>
        /// <param name="constructor">The constructor.</param>
        /// <param name="arg">The argument.</param>
        /// <returns>The parameter value from the argument.</returns>
        internal static IParameterValue GetValueFromArg(ConstructorInfo constructor, string arg)
        {
            // The type must have a parameterless constructor and implement IParameterValue.
            // GetParameterValueConstructorInfo checks both before this is called.
            var parameter = constructor.Invoke(new Type[0]) as IParameterValue;
            parameter.SetValue(arg);
            return parameter;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes static members of the <see cref="Parameters" /> class.
        /// </summary>
        static Parameters()
        {
            // The set is filtered lazily, and reflection order decides both the order of parsing
            // and the order of lines in help. Only properties with an OptionAttribute are kept.
            ParameterProperties = typeof(Parameters).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
                ?.Select(o => new KeyValuePair<PropertyInfo, OptionAttribute>(o, o.GetCustomAttribute<OptionAttribute>(true)))
                ?.Where(o => o.Value != null);

            // If no property is named Help, FirstOrDefault gives a default pair whose Value is
            // null, and the help short-circuit is skipped.
            HelpOption = ParameterProperties.Where(o => "Help".Equals(o.Key?.Name, StringComparison.OrdinalIgnoreCase))?.FirstOrDefault().Value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Parameters" /> class.
        /// </summary>
        /// <param name="args">The array of arguments.</param>
        public Parameters(string[] args)
        {
            // When help is given, nothing else is parsed, so required options are not checked and
            // defaults such as Wysiwyg=true are not applied.
            if (HelpOption != null)
            {
                var helpIndexArray = AllIndexOf(args, HelpOption);
                // AllIndexOf returns {-1} when the option is absent and null when args is null.
                // Both cases give false here.
                var exitHelp = (helpIndexArray?.FirstOrDefault() ?? -1) >= 0;
                if (exitHelp)
                {
                    // default values specified by DefaultValueAttribute are not applied.
                    Help = true;
                    return;
                }
            }
            
            SetProperties(args);
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Sets the properties.
        /// </summary>
        /// <param name="args">The array of arguments</param>
        private void SetProperties(string[] args)
        {
            // With no arguments, required options are not checked and every property keeps its CLR
            // default. The declared DefaultValue is not applied either.
            if (args == null || args.Length == 0)
            {
                return;
            }

            if (ParameterProperties != null)
            {
                var options = ParameterProperties.Select(o => o.Value).ToList();
                foreach (var item in ParameterProperties)
                {
                    var propertyInfo = item.Key;
                    var option = item.Value;
                    if (option != null)
                    {
                        var type = propertyInfo.PropertyType;
                        var name = option.GetName();
                        var shortName = option.GetShortName();
                        var defaultValue = option.DefaultValue;
                        var required = option.Required;

                        // index is where the option token sits, and its value is the next
                        // argument. The next argument is taken only if it exists and is not itself
                        // an option token. For example, "-f -o x" gives -f no value.
                        object GetValue(int index, Func<string, object> func)
                        {
                            string value = null;

                            if (index >= 0 && args.Length > index + 1)
                            {
                                //The next value must not exceed the index of the array, and the next value must not be a shortName or name.
                                var nextArg = args[index+1]?.Trim();
                                var isUseNext = !(options?.Exists(o => string.Equals(nextArg, o.GetName()) || string.Equals(nextArg, o.GetShortName())) ?? false);
                                if (isUseNext)
                                {
                                    value = nextArg;
                                }
                            }

                            // The required check runs before the default. A required option with
                            // no value throws ArgumentNullException, even when the option token is
                            // absent (index -1).
                            if (string.IsNullOrEmpty(value) && required)
                            {
                                throw new ArgumentNullException(name);
                            }

                            if (string.IsNullOrEmpty(value) && defaultValue != null)
                            {
                                return defaultValue;
                            }

                            // Without a value or a default, func receives null. For
                            // IParameterValue types this still builds an instance and calls
                            // SetValue(null).
                            return func.Invoke(value);
                        }

                        ConstructorInfo GetParameterValueConstructorInfo(Type targetType)
                        {
                            if (typeof(IParameterValue).IsAssignableFrom(targetType))
                            {
                                var tmpConstructor = targetType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, null, new Type[0], null);
                                if (tmpConstructor != null)
                                {
                                    return tmpConstructor;
                                }
                            }

                            throw new ApplicationException(Properties.Resources.MsgErrUnexpected + "\r\n" + "Parameters constructor definition is invalid. (" + name + ")");
                        }

                        // The short and long forms are matched exactly and case-sensitively. The
                        // indexes are merged in ascending order.
                        var indexs = AllIndexOf(args, name, shortName);
                        if (option.NoValue)
                        {
                            // A NoValue option only records whether the token is present, so it
                            // must be a bool property.
                            if (type != typeof(bool))
                            {
                                throw new ApplicationException(Properties.Resources.MsgErrUnexpected + "\r\n" + "Parameters constructor definition is invalid. (" + name + ")");
                            }

                            //Type of bool.
                            var index = indexs?.FirstOrDefault() ?? -1;
                            // The presence of any occurrence sets true. Any following argument is
                            // not consumed here, so it may be read elsewhere as a value.
                            propertyInfo.SetValue(this, index >= 0);
                        }
                        else if (type.IsGenericType && typeof(System.Collections.IList).IsAssignableFrom(type.GetGenericTypeDefinition()))
                        {
                            //List type.
                            var elementType = type.GetGenericArguments().First();
                            var constructor = GetParameterValueConstructorInfo(elementType);

                            var list = (System.Collections.IList)Activator.CreateInstance(type);
                            foreach (var index in indexs)
                            {
                                // This skips the -1 sentinel. An absent option therefore gives an
                                // empty list, not null. Each occurrence adds one element.
                                if (0 <= index)
                                {
                                    var objValue = GetValue(index, o => GetValueFromArg(constructor, o));
                                    list.Add(objValue);
                                }
                            }

                            propertyInfo.SetValue(this, list);
                        }
                        else
                        {
                            //Type other than List.
                            object objValue = null;
                            // Only the first occurrence is used, and repeated options are ignored.
                            // An absent option gives -1, so the default or required handling
                            // applies.
                            var index = indexs.FirstOrDefault();

                            if (typeof(IParameterValue).IsAssignableFrom(type))
                            {
                                var constructor = GetParameterValueConstructorInfo(type);
                                objValue = GetValue(index, o => GetValueFromArg(constructor, o));
                            }
                            else
                            {
                                objValue = GetValue(index, o => o);

                                if (type == typeof(bool))
                                {
                                    // A default value is already a bool and skips parsing.
                                    // Otherwise only "true" or "false", in any case, are accepted.
                                    if (!(objValue is bool))
                                    {
                                        if (!bool.TryParse(objValue as string, out var boolValue))
                                        {
                                            throw new ArgumentException(Properties.Resources.MsgErrInvalidParameter + " (" + name + ")");
                                        }

                                        objValue = boolValue;
                                    }
                                }
                                else if (type == typeof(ReportExtension))
                                {
                                    if (!(objValue is ReportExtension))
                                    {
                                        // The match ignores case, so "pdf" works. Enum.TryParse
                                        // also accepts numeric strings such as "2".
                                        if (!Enum.TryParse(objValue as string, true, out ReportExtension enumExtension))
                                        {
                                            throw new ArgumentException(Properties.Resources.MsgErrInvalidParameter + " (" + name + ")");
                                        }

                                        objValue = enumExtension;
                                    }
                                }
                            }

                            propertyInfo.SetValue(this, objValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the index of the string array.
        /// </summary>
        /// <param name="args">The array of arguments.</param>
        /// <param name="option">The specify option.</param>
        /// <returns>
        /// If the array of arguments is null, the return value is null.
        /// In other cases, the indexes of the string array are returned. 
        /// If the option is not found, an array containing -1 is returned.
        /// </returns>
        private int[] AllIndexOf(string[] args, OptionAttribute option)
        {
            // A null option passes two nulls, so no search is done and {-1} is returned.
            return AllIndexOf(args, option?.GetName(), option?.GetShortName());
        }

        /// <summary>
        /// Finds all indexes of the array based on the specified name and shortName.
        /// </summary>
        /// <param name="args">The array of arguments.</param>
        /// <param name="name">The name of the option.</param>
        /// <param name="shortName">The short name of the option.</param>
        /// <returns>
        /// If the array of arguments is null, the return value is null.
        /// In other cases, the indexes of the string array are returned. 
        /// If the option is not found, an array containing -1 is returned.
        /// </returns>
        private int[] AllIndexOf(string[] args, string name, string shortName)
        {
            if (args == null)
            {
                return null;
            }

            var indexs = new List<int>();
            void SetIndex(string key)
            {
                var startIndex = 0;
                if (!string.IsNullOrEmpty(key))
                {
                    // This walks forward from just after each hit, so every occurrence is found,
                    // not only the first.
                    while(startIndex < args.Length)
                    {
                        var index = Array.IndexOf(args, key, startIndex);
                        if (index >= 0)
                        {
                            indexs.Add(index);
                            startIndex = index + 1;
                        }

                        if (0 > index)
                        {
                            break;
                        }
                    }
                }
            }

            SetIndex(shortName);
            SetIndex(name);

            if (indexs.Count == 0)
            {
                // Only when the variable has the [NoValue] attribute, 
                // the variable for storing the parameter does not exist. 
                // In that case,"-1" is stored in the parameter.
                return new int[] { -1 };
            }

            return indexs.OrderBy(o => o).ToArray();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The .frx report file which is a prepared report for use with FastReport.
        /// </summary>
        /// <value>
        /// The .frx report file.
        /// </value>
        [Option(Name = "frx", ShortName = "f", Required = true, DescriptionResourceKey = "DescriptionFrxOption")]
        public string Frx { get; set; }

        /// <summary>
        /// An xml connection.
        /// </summary>
        /// <value>
        /// The xml connections.
        /// </value>
        [Option(Name = "connection", ShortName = "c", DescriptionResourceKey = "DescriptionXmlConnectionStringOption")]
        public List<XmlConnection> XmlConnections { get; set; }

        /// <summary>
        /// Specify an output file.
        /// </summary>
        /// <value>
        /// The output will be saved in the report file format.
        /// </value>
        [Option(Name = "output", ShortName = "o", Required = true, DescriptionResourceKey = "DescriptionOutputReportOption")]
        public string Output { get; set; }

        /// <summary>
        /// Export to the file format.
        /// </summary>
        /// <value>
        /// The Extension of the output.
        /// (0 = xlsx, 1 = docx, 2= pdf)
        /// </value>
        [Option(Name = "extension", ShortName = "e", DefaultValue = ReportExtension.XLSX, DescriptionResourceKey = "DescriptionExtensionOption")]
        public ReportExtension Extension { get; set; }

        /// <summary>
        /// Show output exactly as it was designed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the output is identical to the original design; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// This option may work differently for xlsx and docx exports.
        /// Consult the FastReports for details about these options.
        /// https://www.fast-report.com/en/product/fast-report-net/fast-report-net-properties/exportation/excel2007/options/wysiwyg/
        /// https://www.fast-report.com/en/product/fast-report-net/fast-report-net-properties/exportation/word/options/wysiwyg/
        /// </remarks>
        [Option(Name = "wysiwyg", ShortName = "w", DefaultValue = true, DescriptionResourceKey = "DescriptionWysiwyg")]
        public bool Wysiwyg { get; set; }

        /// <summary>
        /// Export with page breaks.
        /// </summary>
        /// <value>
        ///   <c>true</c> if that the output is to be printed with page break; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// It only works on xlsx.
        /// Consult the FastReports for details about this options.
        /// https://www.fast-report.com/en/product/fast-report-net/fast-report-net-properties/exportation/excel2007/options/page-breaks/
        /// </remarks>
        [Option(Name = "pagebreaks", ShortName = "p", DefaultValue = false, DescriptionResourceKey = "DescriptionPageBreaks")]
        public bool PageBreaks { get; set; }

        /// <summary>
        /// Open the report from explorer.
        /// </summary>
        /// <value>
        ///   <c>true</c> will open the report after it is generated; otherwise, <c>false</c>.
        /// </value>
        [Option(Name = "open", ShortName = "open", NoValue = true, DescriptionResourceKey = "DescriptionOpenOption")]
        public bool Open { get; set; }

        /// <summary>
        /// Indicate that we want to see program usage information.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [help]; otherwise, <c>false</c>.
        /// </value>
        [Option(Name = "help", ShortName = "h", NoValue = true, DescriptionResourceKey = "DescriptionHelpOption")]
        public bool Help { get; set; }
        #endregion
    }
}
