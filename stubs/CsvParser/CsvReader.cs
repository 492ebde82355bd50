// Stand-in for the CsvParser package: reads comma-separated records from a stream one at a time.
// With WithQuotes a field may be wrapped in double quotes, which may hold commas, line breaks and
// doubled quotes ("" for "). Blank lines are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CsvParser
{
    public class CsvReader : IDisposable
    {
        public class Config
        {
            public bool WithQuotes { get; set; }
        }

        private readonly StreamReader _reader;
        private readonly Config _config;

        public CsvReader(Stream stream, Encoding encoding, Config config)
        {
            _reader = new StreamReader(stream, encoding);
            _config = config ?? new Config();
        }

        /// <summary>
        /// The fields of the record MoveNext last read.
        /// </summary>
        public IEnumerable<string> Current { get; private set; }

        public bool MoveNext()
        {
            List<string> fields;
            do
            {
                fields = ReadRecord();
                if (fields == null)
                {
                    Current = null;
                    return false;
                }
            }
            while (fields.Count == 1 && fields[0].Length == 0);
            Current = fields.ToArray();
            return true;
        }

        /// <summary>
        /// Reads up to the end of the next line that is not inside quotes; null at the end of the stream.
        /// </summary>
        private List<string> ReadRecord()
        {
            if (_reader.Peek() < 0)
            {
                return null;
            }
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool inQuotes = false;
            bool atFieldStart = true;
            int c;
            while ((c = _reader.Read()) >= 0)
            {
                char ch = (char)c;
                if (inQuotes)
                {
                    if (ch == '"')
                    {
                        if (_reader.Peek() == '"')
                        {
                            _reader.Read();
                            field.Append('"');
                        }
                        else
                        {
                            inQuotes = false;
                        }
                    }
                    else
                    {
                        field.Append(ch);
                    }
                    continue;
                }
                if (ch == '"' && atFieldStart && _config.WithQuotes)
                {
                    inQuotes = true;
                    atFieldStart = false;
                    continue;
                }
                if (ch == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                    atFieldStart = true;
                    continue;
                }
                if (ch == '\r' || ch == '\n')
                {
                    if (ch == '\r' && _reader.Peek() == '\n')
                    {
                        _reader.Read();
                    }
                    break;
                }
                field.Append(ch);
                atFieldStart = false;
            }
            fields.Add(field.ToString());
            return fields;
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
