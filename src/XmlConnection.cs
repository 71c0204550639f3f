/*
 * Parses a --connection argument of the form name=...; xsdfile=...; xmlfile=... into a connection
 * name and an XML connection string. SetValue matches each key with its own case-insensitive
 * regex. For the two file keys it tries a double-quoted value before an unquoted one, and it
 * builds ConnectionString from the matched key=value parts joined by a semicolon.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace TorvaTra.DesignPrinter
{
    /// <summary>
    /// Connect to an xml file.
    /// </summary>
    public class XmlConnection : IConnection
    {
        #region Private Static Fields

        /// <summary>
        /// These names are also the regex group names read back in MatchValue, so each must stay
        /// equal to its group.
        /// </summary>
        private const string ConnectionStringName = "name";
        private const string ConnectionStringXsdFile = "xsdfile";
        private const string ConnectionStringXmlFile = "xmlfile";

        /// <summary>
        /// Each key must start the string or follow a semicolon and spaces, and its value runs
        /// lazily to the next semicolon or the end. Quotes around the name value are left out of
        /// the group.
        /// </summary>
        private static readonly Regex ConnectionNameRegex = new Regex(@"(?<=(?:^|;) *)name *= *""?(?<name>[^\r\n"";]+?)""? *(?:;|$)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex XsdFileRegex = new Regex(@"(?<=(?:^|;) *)(?<xsdfile>xsdfile *= *[^\r\n"";]+?) *(?:;|$)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// The quoted form allows semicolons inside the path and captures the key, the equals sign
        /// and the quotes together.
        /// </summary>
        private static readonly Regex XsdFileDoubleQuoteRegex = new Regex(@"(?<=(?:^|;) *)(?<xsdfile>xsdfile *= *""[^\r\n""]+?"") *(?:;|$)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex XmlFileRegex = new Regex(@"(?<=(?:^|;) *)(?<xmlfile>xmlfile *= *[^\r\n"";]+?) *(?:;|$)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static readonly Regex XmlFileDoubleQuoteRegex = new Regex(@"(?<=(?:^|;) *)(?<xmlfile>xmlfile *= *""[^\r\n""]+?"") *(?:;|$)", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        #endregion

        #region Interface Implementations

        /// <summary>
        /// Set a parameter from a string value.
        /// </summary>
        /// <param name="value">The string value.</param>
        public void SetValue(string value)
        {
            string MatchValue(Regex firstRegex, Regex secondRegex, string groupName)
            {
                var match = firstRegex.Match(value);
                if (!match.Success && secondRegex != null)
                {
                    match = secondRegex.Match(value);
                }

                // A missing key throws and names the key, for example (xmlfile) when no xmlfile=
                // part is present.
                if (!match.Success)
                {
                    throw new ConnectionSyntaxException(Properties.Resources.MsgErrInvalidXmlConnection + " (" + groupName + ")");
                }

                return match.Groups[groupName]?.Value?.Trim();
            }
            
            // An empty value leaves both properties as they were.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            ConnectionName = MatchValue(ConnectionNameRegex, null, ConnectionStringName);

            // Example: name=Sales; xsdfile="a;b.xsd"; xmlfile=s.xml gives the name Sales and
            // appends xsdfile="a;b.xsd";xmlfile=s.xml to ConnectionString, which starts as null
            // and so becomes just that text.
            ConnectionString += MatchValue(XsdFileDoubleQuoteRegex, XsdFileRegex, ConnectionStringXsdFile);
            ConnectionString += ";";
            ConnectionString += MatchValue(XmlFileDoubleQuoteRegex, XmlFileRegex, ConnectionStringXmlFile);
        }

        /// <summary>
        /// Gets the connection name.
        /// </summary>
        /// <value>
        /// The connection name.
        /// </value>
        public string ConnectionName { get; set; }

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        /// <value>
        /// The connection string.
        /// </value>
        public string ConnectionString { get; set; }

        #endregion
    }
}
