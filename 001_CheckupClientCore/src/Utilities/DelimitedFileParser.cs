/*
 * Reads a text stream line by line into a header and a list of rows of comma-separated fields,
 * handling quoted fields that hold commas, doubled quotes or line breaks. When marker text is
 * given, lines are skipped until one contains it; the next line becomes the header, split plainly
 * on commas, and every later line goes through FieldParser. The header, quote flag, pending quoted
 * text, current row and collected rows live in instance fields, so they carry over between lines
 * and also between calls to Parse on the same instance.
 */
using DynamicData;
using Mapster;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Checkup.Client.Core.Utilities
{
    public class DelimitedFileParser
    {
        private readonly char _delimiter;
        /// <summary>
        /// Lines are skipped up to and including the first one that contains this text.
        /// </summary>
        private readonly string _partialStringInLineBeforeActualData;
        private bool _hasParsedHeader = false;
        private bool _hasPassedJunkLines = false;
        private string[] _header;
        private bool _isInQuoteArea = false;
        /// <summary>
        /// Fields of the row being built; it survives across lines until its count reaches the
        /// header length.
        /// </summary>
        private List<string> extractedField = new List<string>();
        /// <summary>
        /// Text of a quoted field gathered from earlier lines, held until its closing quote is
        /// found.
        /// </summary>
        private string _previousField = string.Empty;
        private readonly List<string[]> _everyRows = new List<string[]>();


        public DelimitedFileParser(char delimiter, string partialTextInLineBeforeData = null)
        {
            _delimiter = delimiter;
            _partialStringInLineBeforeActualData = partialTextInLineBeforeData ?? string.Empty;
            // With no marker text, the very first line read is taken as the header.
            _hasPassedJunkLines = _partialStringInLineBeforeActualData.Length == 0;
        }

        public (string[] Header, List<string[]> Data) Parse(Stream textStream)
        {
            // The reader detects the encoding from a byte order mark, and disposing it also closes
            // the stream passed in.
            using var sr = new StreamReader(textStream, true);
            
            while (!sr.EndOfStream)
            {
                var line = sr.ReadLine();

                if (_hasPassedJunkLines)
                {
                    if (_hasParsedHeader == false)
                    {
                        ExtractHeader(line);
                        _hasParsedHeader = true;
                    }
                    else
                    {
                        // A quoted field can span lines; the quote state and partial text carry
                        // over, and a row is emitted once its field count reaches the header's.
                        // A row with more fields than the header is emitted whole.
                        FieldParser(line, extractedField, ref _isInQuoteArea, ref _previousField);
                        if (extractedField.Count >= _header.Length)
                        {
                            _everyRows.Add(extractedField.ToArray());
                            extractedField.Clear();
                        }
                    }
                }
                else if (line.Contains(_partialStringInLineBeforeActualData))
                    _hasPassedJunkLines = true;
            }

            // Header stays null if the stream ends before a header line is reached; the returned
            // list is the instance's own row list.
            return (_header, _everyRows);
        }

        // Customised algorithm
        public void FieldParser(string line, List<string> extractedField, ref bool isInQuoteArea, ref string previousField)
        {
            ReadOnlySpan<char> readOnlySpan = line.AsSpan();

            StringBuilder fieldNameToAdd = new();

            // A line that starts inside an open quoted field begins with "\r\n", so the joined
            // field keeps a line break whatever terminator the source used.
            if (isInQuoteArea)
                fieldNameToAdd.Append("\r\n");

            for (var i = 0; i < readOnlySpan.Length; i++)
            {
                var c = readOnlySpan[i];
                switch (c)
                {
                    case '"':
                        {
                            if (isInQuoteArea)
                            {
                                // A quote followed by a comma or the line end closes the field;
                                // i++ then steps over that comma. Trace for "x,y",z: the first
                                // quote opens, the comma at 2 is kept, the quote at 4 adds "x,y"
                                // and skips the comma, then z is added at the line end, giving
                                // ["x,y", "z"].
                                if ((i + 1) == readOnlySpan.Length || readOnlySpan[i + 1] == ',')
                                {
                                    previousField += fieldNameToAdd.ToString();
                                    extractedField.Add(previousField);
                                    fieldNameToAdd.Clear();

                                    isInQuoteArea = false;
                                    previousField = string.Empty;
                                    i++;
                                    continue;
                                }
                                else if (readOnlySpan[i + 1] == '"')
                                {
                                    // A doubled quote inside a quoted field is stored as one quote
                                    // character.
                                    fieldNameToAdd.Append('"');
                                    i++;
                                    continue;
                                }
                                // A quote inside quotes that is followed by any other character is
                                // kept as a literal quote.
                                fieldNameToAdd.Append(c);
                            }
                            else
                                isInQuoteArea = true;

                            break;
                        }

                    case ',':
                        {
                            if (isInQuoteArea)
                                fieldNameToAdd.Append(c);
                            else
                            {
                                // An unquoted comma ends the current field even if it is empty, so
                                // a,,b gives a, an empty field and b.
                                extractedField.Add(fieldNameToAdd.ToString());
                                fieldNameToAdd.Clear();
                                if ((i + 1) == readOnlySpan.Length)
                                {
                                    // A trailing comma adds an empty last field, so a, gives ["a",
                                    // ""].
                                    previousField = string.Empty;
                                    extractedField.Add(string.Empty);
                                }
                            }
                            break;
                        }

                    default:
                        {
                            fieldNameToAdd.Append(c);
                            // At line end, quoted text is carried in previousField until its
                            // closing quote on a later line; unquoted text ends the last field.
                            if ((i + 1) == readOnlySpan.Length)
                            {
                                if (isInQuoteArea)
                                    previousField += fieldNameToAdd.ToString();
                                else
                                    extractedField.Add(fieldNameToAdd.ToString());
                            }
                            break;
                        }
                }
            }
        }

        private void ExtractHeader(string line)
        {
            // The header is split on commas only, with no quote handling.
            _header = line.Split(',');
        }
    }
}
