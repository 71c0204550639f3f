/*
 * Runs the built DesignPrinter.dll through dotnet in a child process started in the sample
 * directory, then checks its exit code, its standard output and the file it writes. Run is the one
 * launcher for every test. Export adds the sample design and a fresh output file, requires exit
 * code 0, and returns the file's text. Report.Export starts that text with the export type's name
 * and its settings, then writes each table's name and its rows with tab-separated values.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace TorvaTra.DesignPrinter.Tests
{
    /// <summary>
    /// One test for each job, running the built program as its users do.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Relative paths such as Sample.frx or customers.xsd resolve against this directory,
        /// because Run uses it as the working directory.
        /// </summary>
        private static readonly string SampleDirectory = Path.Combine(AppContext.BaseDirectory, "sample");

        /// <summary>
        /// Two -c pairs that name both connections with absolute file paths, so tests using them do
        /// not depend on the design's own connection strings.
        /// </summary>
        private static readonly string[] SampleConnections =
        {
            "-c", "name=Customers;xsdfile=" + Path.Combine(SampleDirectory, "customers.xsd") + ";xmlfile=" + Path.Combine(SampleDirectory, "customers.xml"),
            "-c", "name=Orders;xsdfile=" + Path.Combine(SampleDirectory, "orders.xsd") + ";xmlfile=" + Path.Combine(SampleDirectory, "orders.xml"),
        };

        private static (int ExitCode, string Output) Run(string pathPrefix, params string[] args)
        {
            var startInfo = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, WorkingDirectory = SampleDirectory };
            startInfo.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "DesignPrinter.dll"));
            foreach (var arg in args)
            {
                startInfo.ArgumentList.Add(arg);
            }

            // A non-null pathPrefix goes in front of PATH, so a program placed there is found
            // before the system's own.
            if (pathPrefix != null)
            {
                startInfo.Environment["PATH"] = pathPrefix + Path.PathSeparator + startInfo.Environment["PATH"];
            }

            using (var process = Process.Start(startInfo))
            {
                // Standard output is read to its end before waiting, because waiting first could
                // block once the child fills the pipe buffer.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }

        private static string Export(params string[] args)
        {
            // A new file name on each call keeps tests from reading another test's output or a
            // leftover file.
            var output = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".out");
            var result = Run(null, [.. args, "-f", "Sample.frx", "-o", output]);
            // Passing the program's output as the failure message means a nonzero exit shows its
            // error text.
            Assert.True(result.ExitCode == 0, result.Output);
            return File.ReadAllText(output);
        }

        [Fact]
        public void HelpPrintsTitleUsageAndEachOption()
        {
            var result = Run(null, "--help");

            Assert.Equal(0, result.ExitCode);
            Assert.Contains("DesignPrinter\nCopyright (c) TorvaTra\nVersion 1.0.0.0", result.Output);
            Assert.Contains("Usage: DesignPrinter.exe", result.Output);
            foreach (var option in new[] { "-f (--frx)         (Requierd Report file", "-c (--connection)", "-o (--output)", "-e (--extension)", "-w (--wysiwyg)", "-p (--pagebreaks)", "-open (--open)", "-h (--help)" })
            {
                Assert.Contains(option, result.Output);
            }
        }

        [Fact]
        public void ExportsXlsxByDefaultWithWysiwygAndPageBreaks()
        {
            // With no -e and no -w, the expected Excel2007Export and Wysiwyg=True come from the
            // program's defaults. The rows 2 Bob Jones and 11 Paper clips show that both tables
            // were exported.
            var text = Export([.. SampleConnections, "-p", "true"]);

            Assert.StartsWith("Excel2007Export Wysiwyg=True PageBreaks=True ", text);
            Assert.Contains("2\tBob Jones", text);
            Assert.Contains("11\tPaper clips", text);
        }

        [Fact]
        public void ExportsDocx()
        {
            // Docx and pdf are written in different case, so the extension is expected to be
            // accepted in any case.
            var text = Export([.. SampleConnections, "-e", "Docx", "-w", "false"]);

            Assert.StartsWith("Word2007Export Wysiwyg=False ", text);
            Assert.Contains("Alice Smith", text);
        }

        [Fact]
        public void ExportsPdf()
        {
            var text = Export([.. SampleConnections, "-e", "pdf"]);

            Assert.StartsWith("PDFExport ", text);
            Assert.Contains("Desk lamp", text);
        }

        [Fact]
        public void ConnectionReplacesTheDesignsOwnConnectionString()
        {
            var xmlFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(xmlFile, "<Customers><Customer><Id>3</Id><Name>Carol White</Name></Customer></Customers>");

            var own = Export();
            // Only Customers is replaced, and its xsdfile is relative, so it is resolved in the
            // sample directory. Orders keeps the design's connection, which is why Paper clips
            // must still appear while Bob Jones must not.
            var replaced = Export("-c", "name=Customers;xsdfile=customers.xsd;xmlfile=" + xmlFile);

            Assert.Contains("Bob Jones", own);
            Assert.Contains("3\tCarol White", replaced);
            Assert.DoesNotContain("Bob Jones", replaced);
            Assert.Contains("Paper clips", replaced);
        }

        [Fact]
        public void OpenHandsTheFileToTheOpener()
        {
            var directory = Directory.CreateTempSubdirectory().FullName;
            var marker = Path.Combine(directory, "opened");
            // The name xdg-open is the opener .NET calls on Linux for a shell-executed file.
            // Placed first on PATH, this script writes the path it receives into the marker file.
            var opener = Path.Combine(directory, "xdg-open");
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" > \"" + marker + "\"\n");
            // The execute bit is needed for the script to run, and SetUnixFileMode is not
            // supported on Windows.
            File.SetUnixFileMode(opener, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            var output = Path.Combine(directory, "report.xlsx");

            var result = Run(directory, "-f", "Sample.frx", "-o", output, "--open");

            Assert.Equal(0, result.ExitCode);
            // The opener may run after the program has exited, so this polls up to 100 times at
            // 100 ms, about ten seconds in total.
            for (var i = 0; i < 100 && !File.Exists(marker); i++)
            {
                Thread.Sleep(100);
            }

            Assert.Contains(output, File.ReadAllText(marker));
        }

        /// <summary>
        /// Each case expects exit code 1 and its message on standard output. A missing -f names
        /// --frx. An unknown extension or a non-boolean wysiwyg names its option. A connection
        /// without xmlfile names that key, an unknown connection name is echoed, and a missing
        /// design prints its file name before the exception text.
        /// </summary>
        [Theory]
        [InlineData("--frx", new[] { "-o", "out.xlsx" })]
        [InlineData("Invalid command line arguments. (--extension)", new[] { "-f", "Sample.frx", "-o", "out.xlsx", "-e", "txt" })]
        [InlineData("Invalid command line arguments. (--wysiwyg)", new[] { "-f", "Sample.frx", "-o", "out.xlsx", "-w", "yes" })]
        [InlineData("Invalid database connection. (xmlfile)", new[] { "-f", "Sample.frx", "-o", "out.xlsx", "-c", "name=Orders;xsdfile=orders.xsd" })]
        [InlineData("Unable to find data connection specified. (Nope)", new[] { "-f", "Sample.frx", "-o", "out.xlsx", "-c", "name=Nope;xsdfile=orders.xsd;xmlfile=orders.xml" })]
        [InlineData("Missing.frx\nCould not find file", new[] { "-f", "Missing.frx", "-o", "out.xlsx" })]
        public void ErrorsEndWithMessageAndFailure(string message, string[] args)
        {
            var result = Run(null, args);

            Assert.Equal(1, result.ExitCode);
            Assert.Contains(message, result.Output);
        }
    }
}
