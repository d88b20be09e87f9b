/*
 * Reads and writes CSV files of Data records, taking column headers from each Data property's
 * ColumnNameAttribute. Writing emits a header row and then one row per record in Data.Properties
 * order, quoting fields only when needed. Reading hands the file to DelimitedFileParser, builds
 * _propertyCsvFieldRelationship from its header, then fills a new Data per row from that map.
 * FieldParser splits lines with its quote state carried across calls through ref arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Checkup.Core.Models.Csv;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Threading.Tasks;
using Checkup.Client.Core.Utilities;

namespace Checkup.Client.Core.Services
{
    public class CSVService
    {
        public async Task WriteCSVFileAsync(IEnumerable<Data> datas, string path)
        {
            // Open the output files for CSV to write
            FileStream CSVFileStream = new(path, FileMode.Create);

            // FileMode.Create truncates an existing file. The writer owns the stream, so disposing
            // it at the end of the task also closes the file.
            await Task.Run(() =>
            {
                using StreamWriter writer = new(CSVFileStream, Encoding.UTF8);

                // Write the first line.
                IEnumerable<string> headers = Data.Properties.Select(property => (property.GetCustomAttribute(typeof(ColumnNameAttribute), true) as ColumnNameAttribute).ColumnName);
                // Encoding.UTF8 makes the writer emit a byte order mark before this header line.
                writer.WriteLine(string.Join(",", headers));

                // Write the Csv
                foreach (Data data in datas)
                {
                    // Fields follow the same property order as the headers, so each value lands
                    // under its own column.
                    IEnumerable<string> fields = Data.Properties.Select(property =>
                    {
                        // A null property value becomes an empty field.
                        string value = property.GetValue(data)?.ToString();

                        // Only values containing a quote, a comma or a CRLF are wrapped in quotes.
                        // For example, a,b is written as "a,b". Inner quotes are written
                        // doubled.
                        return value != null && _offensiveChar.IsMatch(value)  ?
                            $"\"{value.Replace("\"", "\"\"")}\"" :
                            $"{value}";
                    });

                    writer.WriteLine(string.Join(",", fields));
                }

                writer.Flush();
            });
        }

        /// <summary>
        /// Matches a double quote, a comma or the two-character CRLF sequence; a lone CR or LF does
        /// not match, so such a value is written unquoted.
        /// </summary>
        private readonly Regex _offensiveChar = new(@"""|,|\r\n", RegexOptions.Singleline | RegexOptions.Compiled);

        /// <summary>
        /// Splits one physical line into fields. isInQuoteArea says whether the line starts inside
        /// a quoted field, and previousField carries a field's text across calls.
        /// </summary>
        private void FieldParser(string line,List<string> extractedField,ref bool isInQuoteArea, ref string previousField)
        {
            ReadOnlySpan<char> lineSpan = line.AsSpan();

            StringBuilder fieldBuilder = new();

            // The line continues a quoted field from the previous line, so the break that split it
            // is restored as CRLF.
            if (isInQuoteArea)
            {
                fieldBuilder.Append("\r\n");
            }

            for (int i = 0; i < lineSpan.Length; i++)
            {
                char currentChar = lineSpan[i];
                switch (currentChar)
                {
                    case ('"'):
                        {
                            if (isInQuoteArea)
                            {
                                // A quote at line end or before a comma closes the field. Its text
                                // is added after previousField, and i++ skips that comma.
                                if (i + 1 == lineSpan.Length || lineSpan[i + 1] == ','  )
                                {
                                    previousField = previousField + fieldBuilder.ToString() ;
                                    extractedField.Add(previousField);
                                    fieldBuilder.Clear();

                                    isInQuoteArea = false;
                                    i++;
                                    continue;
                                }
                                
                                // Inside quotes a doubled quote stands for one literal quote, so
                                // with previousField empty the quoted text "b""c" is added as b"c.
                                if (lineSpan[i+1] == '"')
                                {
                                    fieldBuilder.Append('"');
                                    i++;
                                    continue;
                                }

                                fieldBuilder.Append(lineSpan[i]);
                            }
                            else
                            {
                                isInQuoteArea = true;
                            }
                            break;
                        }
                        case (','):
                        {
                            if (isInQuoteArea)
                            {
                                fieldBuilder.Append(lineSpan[i]);
                            }
                            else
                            {
                                extractedField.Add(fieldBuilder.ToString());

                                fieldBuilder.Clear();

                                // A comma as the last character means one more, empty field
                                // follows.
                                if (i + 1 == lineSpan.Length)
                                {
                                    extractedField.Add(string.Empty);
                                }
                                    
                            }
                            break;
                        }
                        default:
                        {
                            fieldBuilder.Append(lineSpan[i]);

                            // When the line ends in unquoted text, that text is appended to
                            // previousField instead of being added to extractedField.
                            if (i + 1 == lineSpan.Length)
                            {
                                previousField = previousField + fieldBuilder.ToString();
                            }

                            break;
                        }
                }
            }
        }

        public Task<List<Data>> OpenCSVFileAsync(string path)
        {
            return Task.Run(() =>
            {
                using FileStream csvFileStream = new(path, FileMode.Open, FileAccess.Read);

                DelimitedFileParser parser = new(',', "Rules,,,,");

                (string[] headerNames, List<string[]> bodyTexts) csv = parser.Parse(csvFileStream);

                // Rebuilds the shared column map from this file's header before any row is
                // converted, so columns from an earlier file never carry over.
                SetUpDataPropertyCSVHeaderRelationship(csv);

                return csv.bodyTexts.Select(row =>
                {
                    Data data = new();

                    foreach (KeyValuePair<PropertyInfo,int> kvp in _propertyCsvFieldRelationship)
                    {
                        // Each mapped property gets the string at its column index; columns with
                        // no matching property are ignored.
                        kvp.Key.SetValue(data, row[kvp.Value]);
                    }

                    return data;
                }).ToList();
            });
        }

        private IDictionary<PropertyInfo,int> _propertyCsvFieldRelationship;

        private void SetUpDataPropertyCSVHeaderRelationship((string[] headerNames, List<string[]> bodyTexts ) csv)
        {
            _propertyCsvFieldRelationship = new Dictionary<PropertyInfo, int>();
            for (int i = 0; i < csv.headerNames.Length; i++)
            {
                string columName = csv.headerNames[i];

                PropertyInfo property = Data.Properties.FirstOrDefault(p =>
                {
                    if ((p.GetCustomAttribute(typeof(ColumnNameAttribute), true) is not ColumnNameAttribute attribute))
                    {
                        return false;
                    }

                    return string.Equals(attribute.ColumnName, columName, StringComparison.InvariantCultureIgnoreCase);
                });


                // Headers are matched ignoring case, and only the first column for a property is
                // kept. With headers Name and NAME both matching, index 0 is used and index 1 is
                // skipped.
                if (property != default && !_propertyCsvFieldRelationship.ContainsKey(property))
                {
                    _propertyCsvFieldRelationship.Add(property, i);
                }
            }
        }

    }

}
