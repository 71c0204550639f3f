/*
 * Calls Parameters and XmlConnection directly, without starting the program, to pin down how
 * arguments are matched to options and how a connection string is split into its name and the
 * remaining parts.
 */
using System;
using System.Linq;
using Xunit;

namespace TorvaTra.DesignPrinter.Tests
{
    /// <summary>
    /// The rules of Parameters and XmlConnection that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void OptionTokenIsNotTakenAsThePreviousOptionsValue()
        {
            // Here -e is followed by another option, so it gets no value: Extension stays XLSX,
            // and -w still receives false.
            var parameters = new Parameters(new[] { "-f", "a.frx", "-e", "-w", "false", "-o", "b.xlsx" });

            Assert.Equal(ReportExtension.XLSX, parameters.Extension);
            Assert.False(parameters.Wysiwyg);
            Assert.Equal("b.xlsx", parameters.Output);
        }

        [Fact]
        public void RepeatedConnectionGivesOneConnectionEach()
        {
            // Both -c and --connection add a connection, kept in the order given, and
            // ConnectionString holds every part except name.
            var parameters = new Parameters(new[] { "-c", "name=A;xsdfile=a.xsd;xmlfile=a.xml", "-f", "a.frx", "-o", "b.xlsx", "--connection", "name=B;xsdfile=b.xsd;xmlfile=b.xml" });

            Assert.Equal(new[] { "A", "B" }, parameters.XmlConnections.Select(o => o.ConnectionName));
            Assert.Equal("xsdfile=b.xsd;xmlfile=b.xml", parameters.XmlConnections[1].ConnectionString);
        }

        [Fact]
        public void QuotedXsdFileKeepsItsSemicolon()
        {
            var connection = new XmlConnection();

            // The quotes are removed from the name but kept in the rest, a semicolon inside quotes
            // does not split, the spaces after semicolons are dropped, and XmlFile keeps its case.
            connection.SetValue("name=\"N\"; xsdfile=\"a;b.xsd\"; XmlFile=c.xml");

            Assert.Equal("N", connection.ConnectionName);
            Assert.Equal("xsdfile=\"a;b.xsd\";XmlFile=c.xml", connection.ConnectionString);
        }

        [Fact]
        public void KeyMustStartTheStringOrFollowASemicolon()
        {
            // xname contains name, but it neither starts the string nor follows a semicolon, so no
            // name key is found.
            var exception = Assert.Throws<ConnectionSyntaxException>(() => new XmlConnection().SetValue("xname=N;xsdfile=a.xsd;xmlfile=b.xml"));

            Assert.EndsWith("(name)", exception.Message);
        }
    }
}
