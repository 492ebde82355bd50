/*
 * Holds a named typed value with an integer address and persists both through XMLBase. Save writes
 * the value element and adds an m__addr attribute, and Restore reads both back from the child with
 * the same Name.
 */
using System.Linq;

namespace SBProtocol
{
    public class VarWithAddress<T> : IPXml
    {

        public int Address = 0;
        public string Name;
        public T Value;

        public VarWithAddress(string name, int addr)
        {
            Name = name;
            Address = addr;
        }
        public System.Xml.XmlNode Save(System.Xml.XmlNode xn)
        {

            // Passes the declared type T rather than the runtime type, so ValTypeSaved names T.
            System.Xml.XmlNode npe = XMLBase.SaveObject(Value, Name, xn, typeof(T));
            System.Xml.XmlAttribute xan = npe.OwnerDocument.CreateAttribute("m__addr");
            xan.Value = Address.ToString();
            npe.Attributes.Append(xan);
            return npe;
        }

        public System.Xml.XmlNode Restore(System.Xml.XmlNode parent_xn)
        {
            try
            {
                Value = (T)XMLBase.Restore(parent_xn, Name);
            }
            catch
            {
                // Any restore failure, such as an unparsable value or a failed cast to T, resets
                // Value to default(T).
                Value = default(T);
            }
            var npe = parent_xn.SelectSingleNode(Name);
            // Without the element, Address keeps its previous value.
            if (npe == null) return null;
            string addr = npe.Attributes["m__addr"].Value.ToString();
            Address = int.Parse(addr);
            return npe;
        }

        public override string ToString()
        {
            if (Value != null) return Value.ToString();
            return "null";
        }
    }
}
