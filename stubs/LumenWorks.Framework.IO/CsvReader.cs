// Stand-in for LumenWorks.Framework.IO.Csv's CsvReader and CachedCsvReader: reads comma-separated records, with
// quoted fields that may hold commas, doubled quotes and line breaks; skips empty lines; enumerates the records as
// string arrays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LumenWorks.Framework.IO.Csv
{
    public class CsvReader : IEnumerable<string[]>, IDisposable
    {
        private readonly TextReader _reader;
        private readonly List<string[]> _pending = new List<string[]>();
        private string[] _headers;

        public CsvReader(TextReader reader, bool hasHeaders)
        {
            _reader = reader;
            if (hasHeaders) _headers = ReadRecord();
        }

        /// <summary>The number of fields in a record: those of the headers, else of the first record.</summary>
        public int FieldCount
        {
            get
            {
                if (_headers != null) return _headers.Length;
                if (_pending.Count == 0)
                {
                    var first = ReadRecord();
                    if (first == null) return 0;
                    _pending.Add(first);
                }
                return _pending[0].Length;
            }
        }

        public IEnumerator<string[]> GetEnumerator()
        {
            while (true)
            {
                string[] record;
                if (_pending.Count > 0)
                {
                    record = _pending[0];
                    _pending.RemoveAt(0);
                }
                else
                {
                    record = ReadRecord();
                }
                if (record == null) yield break;
                yield return record;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private string[] ReadRecord()
        {
            // Lines that start with '#' are read as data here, whereas LumenWorks skips them as
            // comments by default.
            int c = _reader.Peek();
            while (c == '\r' || c == '\n')
            {
                _reader.Read();
                c = _reader.Peek();
            }
            if (c == -1) return null;
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, wasQuoted = false;
            while (true)
            {
                c = _reader.Read();
                if (quoted)
                {
                    // A quoted field that is still open at the end of input ends the record here
                    // without complaint, whereas LumenWorks' reader throws a
                    // MalformedCsvException.
                    if (c == -1) break;
                    if (c == '"')
                    {
                        if (_reader.Peek() == '"') { _reader.Read(); field.Append('"'); }
                        else quoted = false;
                    }
                    else field.Append((char)c);
                    continue;
                }
                if (c == -1 || c == '\n' || c == '\r')
                {
                    if (c == '\r' && _reader.Peek() == '\n') _reader.Read();
                    break;
                }
                if (c == ',')
                {
                    fields.Add(wasQuoted ? field.ToString() : field.ToString().Trim());
                    field.Clear();
                    wasQuoted = false;
                }
                else if (c == '"' && field.ToString().Trim().Length == 0)
                {
                    field.Clear();
                    quoted = wasQuoted = true;
                }
                else field.Append((char)c);
            }
            fields.Add(wasQuoted ? field.ToString() : field.ToString().Trim());
            return fields.ToArray();
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }

    /// <summary>The reader that the program opens on a file; it reads as CsvReader does.</summary>
    public class CachedCsvReader : CsvReader
    {
        /// <summary>
        /// Keeps no cache of the records it reads and cannot go back over them, unlike LumenWorks'
        /// CachedCsvReader.
        /// </summary>
        public CachedCsvReader(TextReader reader, bool hasHeaders)
            : base(reader, hasHeaders)
        {
        }
    }
}
