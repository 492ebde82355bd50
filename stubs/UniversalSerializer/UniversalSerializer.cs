// Stand-in for UniversalSerializerLib3: hands on to Newtonsoft.Json with type names, writing the
// object as UTF-8 text at the stream's position and reading it back from there. The stream is left
// open for the caller to close.
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace UniversalSerializerLib3
{
    public class UniversalSerializer
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Objects
        };

        private readonly Stream _stream;

        public UniversalSerializer(Stream stream)
        {
            _stream = stream;
        }

        public void Serialize(object obj)
        {
            using (StreamWriter writer = new StreamWriter(_stream, new UTF8Encoding(false), 4096, true))
            {
                JsonSerializer.Create(Settings).Serialize(writer, obj, typeof(object));
            }
        }

        public T Deserialize<T>()
        {
            using (StreamReader reader = new StreamReader(_stream, Encoding.UTF8, false, 4096, true))
            {
                return (T)JsonSerializer.Create(Settings).Deserialize(reader, typeof(T));
            }
        }
    }
}
