/*
 * Contract for saving an object under an XML node and restoring it.
 */
using System.Xml;

namespace SBProtocol
{
    public interface IPXml
    {
        XmlNode Save(XmlNode xn);
        XmlNode Restore(XmlNode parent_xn);
    }
}
