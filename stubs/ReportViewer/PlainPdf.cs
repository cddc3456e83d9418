// Part of the report viewer stand-in: writes lines of text as a plain PDF in one built-in font
// (Helvetica), page after page.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Microsoft.Reporting.WinForms
{
    internal static class PlainPdf
    {
        private const int LinesPerPage = 60;

        /// <summary>
        /// Unlike the report viewer's own PDF rendering, which lays out the report's design in its
        /// fonts, this writes only the given lines as 9-point Helvetica text, 60 to an A4 page, and
        /// prints '?' for any character below a space or above U+00FF.
        /// </summary>
        public static byte[] Write(IList<string> text)
        {
            var lines = new List<string>();
            foreach (var line in text)
                lines.AddRange((line ?? string.Empty).Replace("\r", string.Empty).Replace("\t", "    ").Split('\n'));

            int pageCount = Math.Max(1, (lines.Count + LinesPerPage - 1) / LinesPerPage);
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                null,
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            var kids = new StringBuilder();
            for (int page = 0; page < pageCount; page++)
            {
                var content = new StringBuilder("BT /F1 9 Tf 12 TL 40 800 Td\n");
                for (int i = page * LinesPerPage; i < Math.Min(lines.Count, (page + 1) * LinesPerPage); i++)
                    content.Append('(').Append(Escape(lines[i])).Append(") Tj T*\n");
                content.Append("ET");
                objects.Add(string.Format(CultureInfo.InvariantCulture, "<< /Length {0} >>\nstream\n{1}\nendstream", content.Length, content));
                objects.Add(string.Format(CultureInfo.InvariantCulture,
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {0} 0 R >>", objects.Count));
                kids.Append(objects.Count).Append(" 0 R ");
            }
            objects[1] = string.Format(CultureInfo.InvariantCulture, "<< /Type /Pages /Kids [{0}] /Count {1} >>", kids.ToString().Trim(), pageCount);

            var latin1 = Encoding.GetEncoding("ISO-8859-1");
            using (var stream = new MemoryStream())
            {
                var offsets = new List<long>();
                Action<string> write = s => { var bytes = latin1.GetBytes(s); stream.Write(bytes, 0, bytes.Length); };
                write("%PDF-1.4\n");
                for (int i = 0; i < objects.Count; i++)
                {
                    offsets.Add(stream.Position);
                    write(string.Format(CultureInfo.InvariantCulture, "{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]));
                }
                long xref = stream.Position;
                write(string.Format(CultureInfo.InvariantCulture, "xref\n0 {0}\n0000000000 65535 f \n", objects.Count + 1));
                foreach (var offset in offsets)
                    write(offset.ToString("D10", CultureInfo.InvariantCulture) + " 00000 n \n");
                write(string.Format(CultureInfo.InvariantCulture, "trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", objects.Count + 1, xref));
                return stream.ToArray();
            }
        }

        private static string Escape(string line)
        {
            var escaped = new StringBuilder();
            foreach (char c in line)
            {
                if (c == '\\' || c == '(' || c == ')') escaped.Append('\\').Append(c);
                else if (c < ' ' || c > '\u00ff') escaped.Append('?');
                else escaped.Append(c);
            }
            return escaped.ToString();
        }
    }
}
