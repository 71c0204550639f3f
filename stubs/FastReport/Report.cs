// Stand-in for the FastReport library's Report, which the package registry here does not serve.
// It reads the design's XML data connections and their data for real, but does no layout: Export
// writes a plain text file with the export's settings and the rows of each data table.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FastReport.Data;
using FastReport.Export;

namespace FastReport
{
    public class Report : IDisposable
    {
        private readonly List<DataSet> dataSets = new List<DataSet>();

        public Dictionary Dictionary { get; } = new Dictionary();

        public void Load(string fileName)
        {
            foreach (var element in XDocument.Load(fileName).Descendants("XmlDataConnection"))
            {
                Dictionary.Connections.Add(new DataConnectionBase
                {
                    Name = (string)element.Attribute("Name"),
                    ConnectionString = (string)element.Attribute("ConnectionString"),
                });
            }
        }

        public bool Prepare()
        {
            foreach (var connection in Dictionary.Connections)
            {
                // The keys are read in any case, and a value may be in double quotes.
                var builder = new DbConnectionStringBuilder { ConnectionString = connection.ConnectionString };
                var dataSet = new DataSet(connection.Name);
                dataSet.ReadXmlSchema((string)builder["xsdfile"]);
                dataSet.ReadXml((string)builder["xmlfile"]);
                dataSets.Add(dataSet);
            }

            return true;
        }

        public void Export(ExportBase export, string fileName)
        {
            using (var writer = new StreamWriter(fileName))
            {
                writer.WriteLine(export.GetType().Name + " " + string.Join(" ", export.GetType().GetProperties().Select(o => o.Name + "=" + o.GetValue(export))));
                foreach (var table in dataSets.SelectMany(o => o.Tables.Cast<DataTable>()))
                {
                    writer.WriteLine(table.TableName);
                    foreach (DataRow row in table.Rows)
                    {
                        writer.WriteLine(string.Join("\t", row.ItemArray));
                    }
                }
            }

            if (export.OpenAfterExport)
            {
                Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true })?.Dispose();
            }
        }

        public void Dispose()
        {
            dataSets.ForEach(o => o.Dispose());
        }
    }
}

namespace FastReport.Data
{
    public class Dictionary
    {
        public ConnectionCollection Connections { get; } = new ConnectionCollection();
    }

    public class ConnectionCollection : List<DataConnectionBase>
    {
        public DataConnectionBase FindByName(string name)
        {
            return Find(o => o.Name == name);
        }
    }

    public class DataConnectionBase
    {
        public string Name { get; set; }

        public string ConnectionString { get; set; }
    }
}
