/*
 * Stand-in for ReportViewer's local report renderer (Microsoft.Reporting.WebForms, not served
 * here). It is no report engine: it reads the title and the table's columns from the .rdlc, and
 * Render writes a plain PDF of the title, the column headers and one line per data row. Only
 * the members ReportService calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Microsoft.Reporting.WebForms
{
    public class Warning
    {
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, IEnumerable value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public IEnumerable Value { get; set; }
    }

    public class LocalReport
    {
        private const int LinesPerPage = 60;
        private string title = string.Empty;
        private string dataSetName;
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public LocalReport()
        {
            DataSources = new Collection<ReportDataSource>();
        }

        public Collection<ReportDataSource> DataSources { get; private set; }

        /// <summary>
        /// Reads the title (the first text box outside the table) and the table's columns: the
        /// header row's labels and the data set fields that the detail row shows.
        /// </summary>
        public void LoadReportDefinition(Stream report)
        {
            var root = XDocument.Load(report).Root;
            var ns = root.Name.Namespace;
            var titleBox = root.Descendants(ns + "Textbox").FirstOrDefault(x => !x.Ancestors(ns + "Tablix").Any());
            title = titleBox == null ? string.Empty : string.Concat(titleBox.Descendants(ns + "Value").Select(x => x.Value));
            var dataFields = root.Descendants(ns + "Field").ToDictionary(x => (string)x.Attribute("Name"), x => (string)x.Element(ns + "DataField"));
            var table = root.Descendants(ns + "Tablix").First();
            dataSetName = (string)table.Element(ns + "DataSetName");
            var rows = table.Descendants(ns + "TablixRow").Select(x => x.Descendants(ns + "Value").Select(v => v.Value).ToList()).ToList();
            fields.Clear();
            for (var i = 0; i < rows[0].Count; i++)
            {
                var field = Regex.Match(rows[1][i], @"Fields!(\w+)\.Value").Groups[1].Value;
                fields.Add(new KeyValuePair<string, string>(rows[0][i], dataFields[field]));
            }
        }

        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            if (!string.Equals(format, "pdf", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("This stand-in renders PDF only.");
            }

            var rows = new List<string[]> { fields.Select(x => x.Key).ToArray() };
            var source = DataSources.FirstOrDefault(x => x.Name == dataSetName);
            foreach (var item in source == null ? new object[0] : source.Value.Cast<object>())
            {
                rows.Add(fields.Select(x => Convert.ToString(item.GetType().GetProperty(x.Value).GetValue(item), CultureInfo.InvariantCulture) ?? string.Empty).ToArray());
            }

            mimeType = "application/pdf";
            encoding = null;
            fileNameExtension = "pdf";
            streams = new string[0];
            warnings = new Warning[0];
            return WritePdf(rows);
        }

        private byte[] WritePdf(List<string[]> rows)
        {
            var pages = new List<string>();
            var columnWidth = 540.0 / Math.Max(1, fields.Count);
            var fit = (int)(columnWidth / 4.6);
            for (var first = 0; first < rows.Count || pages.Count == 0; first += LinesPerPage)
            {
                var text = new StringBuilder("BT /F1 14 Tf 36 756 Td (" + Escape(title) + ") Tj ET\n");
                for (var i = first; i < Math.Min(rows.Count, first + LinesPerPage); i++)
                {
                    var y = 730 - (i - first) * 11.5;
                    for (var c = 0; c < rows[i].Length; c++)
                    {
                        var cell = rows[i][c];
                        cell = cell.Length > fit ? cell.Substring(0, fit) : cell;
                        text.AppendFormat(CultureInfo.InvariantCulture, "BT /F1 8 Tf {0:0.#} {1:0.#} Td ({2}) Tj ET\n", 36 + c * columnWidth, y, Escape(cell));
                    }
                }
                pages.Add(text.ToString());
            }

            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            for (var i = 0; i < pages.Count; i++)
            {
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + pages[i].Length + " >>\nstream\n" + pages[i] + "endstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets)
            {
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            }
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.GetEncoding(28591).GetBytes(pdf.ToString());
        }

        /// <summary>
        /// Keeps one byte per character so the stream lengths and offsets hold.
        /// </summary>
        private static string Escape(string value)
        {
            var text = new string(value.Select(ch => ch < 32 || ch > 255 ? '?' : ch).ToArray());
            return text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }
    }
}
