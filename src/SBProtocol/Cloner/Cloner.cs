/*
 * Makes a deep copy by serializing the object with UniversalSerializer into a memory stream and
 * reading it back. The stream is rewound to 0 first so that reading starts at the beginning.
 */
using System.IO;
using UniversalSerializerLib3;
namespace SBProtocol.Cloner
{
    public class Cloner<T>
    {
        public static T Clone(T obj)
        {
            MemoryStream ms = new MemoryStream();
            UniversalSerializer ser = new UniversalSerializer(ms);
            ser.Serialize(obj);
            ms.Position = 0;
            return ser.Deserialize<T>();
        }
    }
}
