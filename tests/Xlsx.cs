/*
 * Builds a minimal .xlsx in memory. Sheet turns rows of strings into worksheet XML and zips it
 * with the four other parts that link a workbook to that sheet. Row builds fixed-width rows for
 * it, and Column turns a zero-based index into the cell's column letters.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;

namespace Tests
{
    /// <summary>Writes a one-sheet .xlsx (a zip of XML parts) of text cells.</summary>
    public static class Xlsx
    {
        public static byte[] Sheet(params string[][] rows)
        {
            var sheet = new StringBuilder("<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            for (int r = 0; r < rows.Length; r++)
            {
                // Rows and cell references count from 1, so column index 27 in the second row is
                // "AB2".
                sheet.Append("<row r=\"" + (r + 1) + "\">");
                for (int c = 0; c < rows[r].Length; c++)
                    sheet.Append("<c r=\"" + Column(c) + (r + 1) + "\" t=\"inlineStr\"><is><t>" + SecurityElement.Escape(rows[r][c] ?? "") + "</t></is></c>");
                sheet.Append("</row>");
            }
            sheet.Append("</sheetData></worksheet>");

            var stream = new MemoryStream();
            // The archive must be disposed before ToArray so the zip is complete; leaveOpen keeps
            // the stream usable after that.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                // Declares default types for .rels and .xml parts and overrides for the workbook
                // and the sheet.
                Part(zip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                Part(zip, "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                Part(zip, "xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                Part(zip, "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                Part(zip, "xl/worksheets/sheet1.xml", sheet.ToString());
            }
            return stream.ToArray();
        }

        /// <summary>A row of empty cells with the given ones set.</summary>
        public static string[] Row(int width, params (int column, string value)[] cells)
        {
            // A column index at or past width throws; if an index is given twice, the later value
            // wins.
            var row = Enumerable.Repeat("", width).ToArray();
            foreach (var cell in cells) row[cell.column] = cell.value;
            return row;
        }

        /// <summary>
        /// Bijective base 26: 0 gives "A" and 25 gives "Z". 26 gives "A" from 26/26-1=0 plus 'A'+0,
        /// so "AA". 55 gives "B" from 55/26-1=1 plus 'A'+3, so "BD".
        /// </summary>
        private static string Column(int index) => index < 26 ? ((char)('A' + index)).ToString() : Column(index / 26 - 1) + (char)('A' + index % 26);

        private static void Part(ZipArchive zip, string name, string xml)
        {
            // UTF8Encoding(false) writes no byte order mark, so the XML declaration starts the
            // part. Disposing the writer closes the entry stream.
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
                writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
        }
    }
}
