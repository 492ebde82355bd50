/*
 * Holds a named boolean with an address and bit number, and persists it through IPXml. Save writes
 * the value as a node named Name via XMLBase.SaveObject. It attaches the address and bit number to
 * that node as attributes named by two MiscFunctions strings. Restore finds the node by the same
 * Name and parses those attributes back.
 */
using System.Linq;
using System.Xml;
using Abacus.Common;

namespace SBProtocol
{
    public class BitFlagWithAddress : IPXml
    {
        public bool Value;
        public int Address;
        public string Name;
        public int BitNumber;
        /// <summary>
        /// Value starts false until Restore or a caller sets it.
        /// </summary>
        public BitFlagWithAddress(string name, int addr, int BitNum)
        {
            this.Name = name;
            this.Address = addr;
            this.BitNumber = BitNum;
        }

        public XmlNode Save(XmlNode xn)
        {
            XmlAttribute xa;
            XmlNode curNode = XMLBase.SaveObject(Value, Name, xn, typeof(bool));

            xa = curNode.OwnerDocument.CreateAttribute(Abacus.Misc.MiscFunctions.AddressAttributeName);
            xa.Value = this.Address.ToString();
            curNode.Attributes.Append(xa);

            xa = curNode.OwnerDocument.CreateAttribute(Abacus.Misc.MiscFunctions.BitNumberAttributeName);
            xa.Value = this.BitNumber.ToString();
            curNode.Attributes.Append(xa);


            return curNode;
        }


        public XmlNode Restore(XmlNode parent_xn)
        {

            this.Value = (bool)XMLBase.Restore(parent_xn, Name);

            // If no child is named Name, this gives null and the attribute reads below throw. A
            // non-numeric attribute fails in int.Parse.
            XmlNode xn = parent_xn.SelectSingleNode(Name);

            XmlAttribute xa;
            xa = xn.Attributes[Abacus.Misc.MiscFunctions.AddressAttributeName];

            this.Address = int.Parse(xa.Value);

            xa = xn.Attributes[Abacus.Misc.MiscFunctions.BitNumberAttributeName];



            this.BitNumber = int.Parse(xa.Value.ToString());

            return xn;
        }


        public override string ToString()
        {
            return this.Value.ToString() + " bit: " + this.BitNumber.ToString() + " - " + this.Address.ToString();
        }
    }
}
