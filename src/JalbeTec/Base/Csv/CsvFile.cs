using System.Collections.Generic;

namespace JalbeTec.Base.Csv
{
    /// <summary>
    /// A CSV file: an optional header line and its records.
    /// </summary>
    public sealed class CsvFile
    {
        public CsvFile()
        {
            Headers = new List<string>();
            Records = new List<CsvRecord>();
        }

        public List<string> Headers { get; private set; }

        public List<CsvRecord> Records { get; private set; }
    }

    /// <summary>
    /// One line of a CSV file.
    /// </summary>
    public sealed class CsvRecord
    {
        public CsvRecord()
        {
            Values = new List<string>();
        }

        public List<string> Values { get; private set; }
    }
}
