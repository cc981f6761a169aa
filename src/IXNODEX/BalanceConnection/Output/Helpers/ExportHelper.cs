/*
 * Writes the terminal's lines to a file of the type its extension names: CSV (one quoted line per
 * row), Excel (.xlsx: one sheet, one line per row in column A), PDF (the lines as text pages) and
 * Word (.docx: one paragraph per line). The Office files are minimal Office Open XML packages and
 * the PDF a minimal PDF 1.4 document, written without outside libraries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.Output.Helpers
{
    public static class ExportHelper
    {
        private static string[] GridLines(DataGridView grid) => new[] { string.Join("\t", grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText)) }
            .Concat(grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => string.Join("\t", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value)))).ToArray();

        public static void ExportDataGridViewToExcel(DataGridView grid, string fileName) => ExportTextToExcel(GridLines(grid), fileName);

        public static void EmbedExcelInPdf(DataGridView grid, string fileName) => ExportTextToPdf(GridLines(grid), fileName);

        public static void EmbedExcelInWord(DataGridView grid, string fileName) => ExportTextToWord(string.Join("\n", GridLines(grid)), fileName);

        public static void ExportToCsv(string[] lines, string fileName)
        {
            File.WriteAllLines(fileName, lines.Select(l => "\"" + (l ?? "").Replace("\"", "\"\"") + "\""), Encoding.UTF8);
        }

        public static void ExportTextToExcel(string[] lines, string fileName)
        {
            var rows = new StringBuilder();
            for (int i = 0; i < lines.Length; i++)
                rows.Append("<row r=\"").Append(i + 1).Append("\"><c r=\"A").Append(i + 1).Append("\" t=\"inlineStr\"><is><t xml:space=\"preserve\">")
                    .Append(Xml(lines[i])).Append("</t></is></c></row>");
            WritePackage(fileName, new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = ContentTypes("<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>"),
                ["_rels/.rels"] = Rels("http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument", "xl/workbook.xml"),
                ["xl/workbook.xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Terminal\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
                ["xl/_rels/workbook.xml.rels"] = Rels("http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet", "worksheets/sheet1.xml"),
                ["xl/worksheets/sheet1.xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" + rows + "</sheetData></worksheet>",
            });
        }

        public static void ExportTextToWord(string text, string fileName)
        {
            var paragraphs = string.Concat((text ?? "").Replace("\r\n", "\n").Split('\n')
                .Select(l => "<w:p><w:r><w:t xml:space=\"preserve\">" + Xml(l) + "</w:t></w:r></w:p>"));
            WritePackage(fileName, new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = ContentTypes("<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/>"),
                ["_rels/.rels"] = Rels("http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument", "word/document.xml"),
                ["word/document.xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" + paragraphs + "</w:body></w:document>",
            });
        }

        public static void ExportTextToPdf(string[] lines, string fileName)
        {
            const int linesPerPage = 60;
            var pages = new List<string[]>();
            for (int i = 0; i < Math.Max(lines.Length, 1); i += linesPerPage)
                pages.Add(lines.Skip(i).Take(linesPerPage).ToArray());

            // objects: 1 catalog, 2 pages, 3 font, then per page: page object and content stream
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>",
            };
            for (int i = 0; i < pages.Count; i++)
            {
                var content = new StringBuilder("BT /F1 9 Tf 11 TL 40 800 Td\n");
                foreach (var line in pages[i])
                    content.Append("(").Append((line ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + Latin1.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(Latin1.GetByteCount(pdf.ToString()));
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = Latin1.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (var o in offsets) pdf.Append(o.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            File.WriteAllBytes(fileName, Latin1.GetBytes(pdf.ToString()));
        }

        private static readonly Encoding Latin1 = Encoding.GetEncoding(1252);

        private static string Xml(string s) => SecurityElement.Escape(new string((s ?? "").Where(c => c == '\t' || c >= ' ').ToArray()));

        private static string ContentTypes(string overrides) =>
            "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>" + overrides + "</Types>";

        private static string Rels(string type, string target) =>
            "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"" + type + "\" Target=\"" + target + "\"/></Relationships>";

        private static void WritePackage(string fileName, Dictionary<string, string> parts)
        {
            if (File.Exists(fileName)) File.Delete(fileName);
            using (var zip = ZipFile.Open(fileName, ZipArchiveMode.Create))
            {
                foreach (var part in parts)
                {
                    using (var w = new StreamWriter(zip.CreateEntry(part.Key).Open(), new UTF8Encoding(false)))
                        w.Write(part.Value);
                }
            }
        }
    }
}
