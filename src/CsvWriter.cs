/*
 * Serialises a CsvFile or a DataTable as delimited text to a file, a caller's stream or a string.
 * Every public path funnels into WriteCsvFile or WriteDataTable, which hand each row to
 * WriteValues, so quoting and separators are decided in one place. When no encoding is given,
 * Encoding.Default is used. The stream methods keep their writer in a field for Dispose to close.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using JalbeTec.Base.Csv;

internal sealed class CsvWriter : IDisposable
{
	private StreamWriter streamWriter;
	private bool writeHeaders = true;
	/// <summary>
	/// Defaults to the same looked-up string that WriteValues puts between values and tests for
	/// when deciding to wrap a value.
	/// </summary>
	private string quoteReplacement = ResourceLookup.GetString(1992789940);

	public CsvWriter()
	{
	}

	public bool GetWriteHeaders()
	{
		return writeHeaders;
	}

	public void SetWriteHeaders(bool value)
	{
		writeHeaders = value;
	}

	public string GetQuoteReplacement()
	{
		return quoteReplacement;
	}

	public void SetQuoteReplacement(string value)
	{
		quoteReplacement = value;
	}

	public void SaveCsvFile(CsvFile csvFile, string filePath)
	{
		SaveCsvFileWithEncoding(csvFile, filePath, null);
	}

	public void SaveCsvFileWithEncoding(CsvFile csvFile, string filePath, Encoding enc)
	{
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}

		using (StreamWriter fileWriter = new StreamWriter(filePath, false, enc ?? Encoding.Default))
		{
			WriteCsvFile(csvFile, fileWriter);

			fileWriter.Flush();
			fileWriter.Close();
		}
	}

	public void WriteCsvFileToStream(CsvFile csvFile, Stream stream)
	{
		WriteCsvFileToStreamWithEncoding(csvFile, stream, null);
	}

	public void WriteCsvFileToStreamWithEncoding(CsvFile csvFile, Stream stream, Encoding enc)
	{
		// Writing starts at position 0, and the stream is rewound afterwards so the caller can
		// read the result straight away.
		stream.Position = 0;
		// The writer is kept rather than disposed here, since disposing it would also close the
		// caller's stream; Dispose closes it later.
		streamWriter = new StreamWriter(stream, enc ?? Encoding.Default);
		WriteCsvFile(csvFile, streamWriter);
		streamWriter.Flush();
		stream.Position = 0;
	}

	public string CsvFileToString(CsvFile csvFile, Encoding enc)
	{
		using (var stream = new MemoryStream())
		{
			using (var writer = new StreamWriter(stream, enc ?? Encoding.Default))
			{
				WriteCsvFile(csvFile, writer);
				writer.Flush();
				// Rewinding after the flush lets the reader decode, with the same encoding,
				// exactly the bytes just written.
				stream.Position = 0;

				using (var reader = new StreamReader(stream, enc ?? Encoding.Default))
				{
					var contents = reader.ReadToEnd();
					writer.Close();
					reader.Close();
					stream.Close();
					return contents;
				}
			}
		}
	}

	public void SaveDataTable(DataTable dataTable, string filePath)
	{
		SaveDataTableWithEncoding(dataTable, filePath, null);
	}

	public void SaveDataTableWithEncoding(DataTable dataTable, string filePath, Encoding enc)
	{
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}

		using (StreamWriter fileWriter = new StreamWriter(filePath, false, enc ?? Encoding.Default))
		{
			WriteDataTable(dataTable, fileWriter);

			fileWriter.Flush();
			fileWriter.Close();
		}
	}

	public void WriteDataTableToStream(DataTable dataTable, Stream stream)
	{
		WriteDataTableToStreamWithEncoding(dataTable, stream, null);
	}

	public void WriteDataTableToStreamWithEncoding(DataTable dataTable, Stream stream, Encoding enc)
	{
		stream.Position = 0;
		streamWriter = new StreamWriter(stream, enc ?? Encoding.Default);
		WriteDataTable(dataTable, streamWriter);
		streamWriter.Flush();
		stream.Position = 0;
	}

	public string DataTableToString(DataTable dataTable, Encoding enc)
	{
		using (var stream = new MemoryStream())
		{
			using (var writer = new StreamWriter(stream, enc ?? Encoding.Default))
			{
				WriteDataTable(dataTable, writer);
				writer.Flush();
				stream.Position = 0;

				using (var reader = new StreamReader(stream, enc ?? Encoding.Default))
				{
					var result = reader.ReadToEnd();
					writer.Close();
					reader.Close();
					stream.Close();
					return result;
				}
			}
		}
	}

	private void WriteCsvFile(CsvFile csvFile, TextWriter writer)
	{
		// write the header line
		if (csvFile.Headers.Count > 0)
		{
			// A CsvFile with no headers gets no header line, so the output starts with the first
			// record.
			WriteValues(csvFile.Headers, writer);
		}

		// write each line
		csvFile.Records.ForEach(record =>
			WriteValues(record.Values, writer));
	}

	private void WriteDataTable(DataTable dataTable, TextWriter writer)
	{
		// Column names form the header; the same list is then cleared and refilled for each row,
		// so WriteValues receives one string per column.
		var values = dataTable.Columns.Cast<DataColumn>().Select(col => col.ColumnName).ToList();

		// write the header line
		WriteValues(values, writer);

		// write each line
		foreach (DataRow row in dataTable.Rows)
		{
			values.Clear();
			values.AddRange(row.ItemArray.Select(cell =>
				(cell ?? "").ToString()));
			WriteValues(values, writer);
		}
	}

	private void WriteValues(System.Collections.Generic.IList<string> values, TextWriter writer)
	{
		for (int i = 0; i < values.Count; i++)
		{
			// escape marks a value containing the separator string; replaceDbl marks one
			// containing the wrapping string, whose occurrences are swapped for a third looked-up
			// string.
			bool escape = values[i].Contains(ResourceLookup.GetString(1992789940));
			bool replaceDbl = values[i].Contains(ResourceLookup.GetString(1992789948));
			string value = replaceDbl ? values[i].Replace(ResourceLookup.GetString(1992789948), ResourceLookup.GetString(1992789924)) : values[i];

			if (GetWriteHeaders())
			{
				if (value.Contains(ResourceLookup.GetString(1992789933)) || value.Contains(ResourceLookup.GetString(1992789909)))
				{
					escape = true;
					value = value.Replace(ResourceLookup.GetString(1992795529), GetQuoteReplacement());
					value = value.Replace(ResourceLookup.GetString(1992789933), GetQuoteReplacement());
					value = value.Replace(ResourceLookup.GetString(1992789909), GetQuoteReplacement());
				}
			}

			// The format gets three arguments: the wrapping string when the value needs it (else
			// empty), the value, and the separator for every value but the last, so three values
			// produce two separators.
			writer.Write(string.Format(ResourceLookup.GetString(1992789917), (escape || replaceDbl) ? ResourceLookup.GetString(1992789948) : string.Empty, value, (i < values.Count - 1) ? ResourceLookup.GetString(1992789940) : string.Empty));
		}

		// Each call ends exactly one line, so an empty list still writes a blank line.
		writer.WriteLine();
	}

	public void Dispose()
	{
		// Only a writer created by a stream method is held here; the file and string methods
		// dispose their own.
		if (streamWriter == null)
		{
			return;
		}

		streamWriter.Close();
		streamWriter.Dispose();
	}
}
