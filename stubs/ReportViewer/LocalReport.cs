// Stand-in for the report viewer's Microsoft.Reporting.WinForms (not served by NuGet here): only the
// members that PdfReportGenerator calls. It reads no RDLC layout; Render("Pdf") lays the data out
// itself as a plain PDF: every parameter as name and value, then every data source by name with one
// line per row giving the row's public property values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Reporting.WinForms
{
    public sealed class LocalReport : IDisposable
    {
        private readonly List<ReportParameter> _parameters = new List<ReportParameter>();

        public LocalReport()
        {
            DataSources = new ReportDataSourceCollection();
        }

        public string ReportEmbeddedResource { get; set; }

        public ReportDataSourceCollection DataSources { get; private set; }

        public bool IsReadyForRendering
        {
            get { return !string.IsNullOrEmpty(ReportEmbeddedResource); }
        }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (var parameter in parameters)
            {
                _parameters.RemoveAll(p => p.Name == parameter.Name);
                _parameters.Add(parameter);
            }
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// Format and deviceInfo are ignored and PDF is always returned, unlike the real
        /// LocalReport, which renders the format named.
        /// </summary>
        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding,
            out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            var lines = new List<string>();
            foreach (var parameter in _parameters)
                lines.Add(parameter.Name + ": " + string.Join(" ", parameter.Values.Cast<string>()));
            foreach (var source in DataSources)
            {
                lines.Add(string.Empty);
                lines.Add("[" + source.Name + "]");
                foreach (var row in (source.Value as IEnumerable) ?? new object[0])
                {
                    lines.Add(string.Join(" | ", row.GetType().GetProperties()
                        .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                        .Select(p => p.Name + "=" + p.GetValue(row, null))));
                }
            }

            mimeType = "application/pdf";
            encoding = null;
            fileNameExtension = "pdf";
            streams = new string[0];
            warnings = new Warning[0];
            return PlainPdf.Write(lines);
        }

        public void Dispose()
        {
        }
    }

    public sealed class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Values = new StringCollection { value };
        }

        public string Name { get; private set; }

        public StringCollection Values { get; private set; }
    }

    public sealed class StringCollection : Collection<string>
    {
    }

    public sealed class ReportDataSource
    {
        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }

    public sealed class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    public sealed class Warning
    {
    }
}
