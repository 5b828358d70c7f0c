using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using JalbeTec.Base.Csv;
using Xunit;

namespace JalbeTec.MP3Trim.Tests
{
    public class CsvWriterTests
    {
        /// <summary>
        /// A line of plain values as WriteValues lays it out with whatever the string table holds:
        /// each value through the line format, the separator between values.
        /// </summary>
        static string Line(params string[] values)
        {
            return string.Concat(values.Select((value, i) => string.Format(ResourceLookup.GetString(1992789917),
                string.Empty, value, i < values.Length - 1 ? ResourceLookup.GetString(1992789940) : string.Empty))) + Environment.NewLine;
        }

        static CsvFile Csv(string[] headers, params string[][] records)
        {
            var csv = new CsvFile();
            csv.Headers.AddRange(headers);
            foreach (var values in records)
            {
                var record = new CsvRecord();
                record.Values.AddRange(values);
                csv.Records.Add(record);
            }
            return csv;
        }

        static DataTable Table()
        {
            var table = new DataTable();
            table.Columns.Add("x");
            table.Columns.Add("y");
            table.Rows.Add("a", null);
            table.Rows.Add("c", "d");
            return table;
        }

        [Fact]
        public void CsvFileWritesAHeaderLineOnlyWhenThereAreHeaders()
        {
            var writer = new CsvWriter();
            var records = new[] { new[] { "a", "b" }, new[] { "c", "d" } };

            Assert.Equal(Line("h", "i") + Line("a", "b") + Line("c", "d"), writer.CsvFileToString(Csv(new[] { "h", "i" }, records), null));
            Assert.Equal(Line("a", "b") + Line("c", "d"), writer.CsvFileToString(Csv(new string[0], records), null));
        }

        [Fact]
        public void DataTableAlwaysWritesItsHeaderAndANullCellAsEmpty()
        {
            Assert.Equal(Line("x", "y") + Line("a", "") + Line("c", "d"), new CsvWriter().DataTableToString(Table(), null));
        }

        [Fact]
        public void FilesAndStreamsHoldWhatTheStringsHold()
        {
            var csv = Csv(new[] { "h" }, new[] { "a" });
            var path = Path.GetTempFileName();
            var writer = new CsvWriter();

            writer.SaveCsvFile(csv, path);
            Assert.Equal(writer.CsvFileToString(csv, null), File.ReadAllText(path, Encoding.Default));
            writer.SaveDataTable(Table(), path);
            Assert.Equal(writer.DataTableToString(Table(), null), File.ReadAllText(path, Encoding.Default));
            File.Delete(path);

            using (var stream = new MemoryStream())
            using (var streamWriter = new CsvWriter())
            {
                streamWriter.WriteCsvFileToStream(csv, stream);
                Assert.Equal(writer.CsvFileToString(csv, null), new StreamReader(stream, Encoding.Default).ReadToEnd());
            }
        }
    }
}
