/*
 * Saves and restores an object's state through XML by using reflection to find every instance
 * field, public or not, whose type is assignable to IPXml, and letting each value write itself
 * under, or read itself from, a shared parent node. SaveToFile creates the "Root" element that
 * Load later looks for.
 */
using System.Xml;

namespace SBProtocol
{
    public class IPXmlManager
    {
        public static void Save(XmlNode parent_xn, object obj)
        {
            // With these flags, GetFields returns instance fields of any visibility declared on
            // the runtime type, but not private fields declared on its base classes.
            foreach (var field in obj.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
            {
                if (typeof(IPXml).IsAssignableFrom(field.FieldType))
                {
                    IPXml ipxm = (IPXml)field.GetValue(obj);
                    // Each IPXml field must hold a non-null value, and that value's own Save
                    // decides what goes under the parent node.
                    ipxm.Save(parent_xn);
                }
            }
        }

        public static void RestoreFields(XmlNode parent_xn, object obj)
        {
            foreach (var field in obj.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
            {
                if (typeof(IPXml).IsAssignableFrom(field.FieldType))
                {
                    IPXml ipxm = (IPXml)field.GetValue(obj);
                    ipxm.Restore(parent_xn);
                }
            }
        }

        public static void SaveToFile(string FileName, object obj)
        {
            XmlDocument doc = new XmlDocument();
            //(1) the xml declaration is recommended, but not mandatory
            XmlDeclaration xmldecl;
            xmldecl = doc.CreateXmlDeclaration("1.0", null, "yes");
            doc.AppendChild(xmldecl);

            XmlElement root = doc.CreateElement("Root");
            doc.AppendChild(root);

            XmlNode node = root;
            Save(node, obj);

            doc.Save(FileName);
        }

        public static void Load(string FileName, object obj)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(FileName);

            // SelectSingleNode matches the document element only if it is named Root, the name
            // SaveToFile gives it.
            RestoreFields(doc.SelectSingleNode("Root"), obj);
        }
    }
}
