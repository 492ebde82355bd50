/*
 * Writes single values as XML elements and reads them back. SaveObject adds a child named after
 * the variable, with a ValTypeSaved attribute holding the full type name and a val attribute
 * holding the text. Restore finds that child by name and converts val using the recorded type.
 * Only TimeSpan, Double, String, String[], Boolean, the 16- and 32-bit integers and DateTime get a
 * text form, and other types restore as null. TryRestore wraps Restore so that failures yield null
 * or default.
 */
using System;

using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.Linq.Expressions;
using System.Management;
using System.Globalization;

namespace SBProtocol
{
    /// <summary>
    /// Base class for basic XML operations
    /// </summary>
    public class XMLBase
    {
        /// <summary>
        /// Strips only the space character, so tabs and line breaks stay; for example "A B C"
        /// becomes "ABC". Null or empty input comes back unchanged.
        /// </summary>
        public static string RemoveSpaces(string str)
        {
            if (string.IsNullOrEmpty(str)) return str;

            //remove whitespaces
            str =str.Replace(" ",string.Empty);
            return str;
        }

        /// <summary>
        /// Create a xml node and append to parent node
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="Name"></param>
        /// <returns></returns>
        public static XmlNode CreateNodeAndAppendToParent(XmlNode parent, string Name)
        {
            // Uses the parent's OwnerDocument, so parent must be a node inside a document; an
            // XmlDocument itself has no OwnerDocument.
            XmlNode newNd = parent.OwnerDocument.CreateElement(Name);
            parent.AppendChild(newNd);
            return newNd;
        }

        public static XmlNode SaveObject(object obj, string Name, XmlNode xn)
        {
            // Takes the type from the runtime value, so a boxed Int32 goes through the Int32 case.
            // Null has no runtime type and is saved as a NullObject.
            if (obj != null) return SaveObject(obj, Name, xn, obj.GetType());
            else return SaveObject(new NullObject(), Name, xn, typeof(NullObject));
        }

        public static XmlNode SaveObject(object obj, string Name, XmlNode xn, Type varType)
        {
            string value = null;
            XmlNode element = xn.OwnerDocument.CreateElement(Name);
            {
                // A null value is replaced by NullObject even when a type was given, so the saved
                // type name then names NullObject rather than varType.
                if (obj == null) { obj = new NullObject(); varType = typeof(NullObject); }
                string TypeString = varType.ToString();
                // Keys on the full type name; each case sets the text stored in val, and types
                // without a case leave value null.
                switch (TypeString)
                {
                    case "System.TimeSpan":
                        var TSpan = (TimeSpan)obj;
                        // Stored as a tick count, so the round trip is exact; 1.5 seconds saves as
                        // 15000000.
                        value = TSpan.Ticks.ToString();
                        break;
                    case "System.__Canon":
                        // Writes the literal text null, which Restore returns as null before
                        // looking at the type.
                        value = "null";
                    break;

                    case "System.Double":
                        // The round-trip format keeps every digit, so Restore's TryParse rebuilds
                        // the same double under the same culture.
                        value = ((double)obj).ToString("R");
                        break;

                    case "System.String":
                        value = obj.ToString();
                        break;

                    case "System.String[]":
                        var items = (string[])obj;
                        value = null;
                        string joined=null;
                        // Each item gets a trailing comma: {"a","b"} saves as "a,b,". Restore
                        // splits on commas and drops empty parts, so empty items and items
                        // containing commas do not come back as saved. An empty array leaves value
                        // null.
                        foreach (string itm in items) joined += itm + ",";
                        value = joined;
                        break;

                    case "System.Boolean":
                        value = obj.ToString();
                        break;

                    case "System.UInt32":
                        value = obj.ToString();
                        break;

                    case "System.Int32":
                        value = obj.ToString();
                        break;


                    case "System.UInt16":
                        value = obj.ToString();
                        break;


                    case "System.Int16":
                        value = obj.ToString();
                        break;
                    case "System.DateTime":
                        // Fractions of a second are dropped. The '/' and ':' in the pattern follow
                        // the current culture's separators on both save and restore.
                        value = ((DateTime)obj).ToString("MM/dd/yyyy HH:mm:ss");
                        break;

                    default:
                        break;
                }
            }
            {
                string TypeString = varType.ToString();

                // Restore and NodeExists both depend on this attribute.
                XmlAttribute attType = xn.OwnerDocument.CreateAttribute("ValTypeSaved");
                attType.Value = TypeString;


                element.Attributes.Append(attType);
                xn.AppendChild(element);


                XmlAttribute attrib = xn.OwnerDocument.CreateAttribute("val");
                attrib.Value = value;


                element.Attributes.Append(attrib);
                xn.AppendChild(element);
                
            }

            // Returns the new element so callers such as VarWithAddress.Save can add attributes to
            // it.
            return element;
        }

        /// <summary>
        /// Gives default(T) when the node is missing, unreadable or holds another type;
        /// TryRestore&lt;int&gt; on a missing node or on a saved Double returns 0.
        /// </summary>
        public static T TryRestore<T>(XmlNode xn_parent, string Name)
        {
            object restored = TryRestore(xn_parent, Name);
            if (restored is T) return (T)restored;
            else return default(T);
        }

        /// <summary>
        /// Catches any exception from Restore, such as a missing ValTypeSaved attribute or a failed
        /// parse, and returns null instead.
        /// </summary>
        public static object TryRestore(XmlNode xn_parent, string Name)
        {
            try
            {
                return Restore(xn_parent, Name);
            }
            catch
            {
            }

            return null;

        }
        /// <summary>
        /// True only when a child matching Name exists and carries ValTypeSaved, the attribute
        /// Restore reads first.
        /// </summary>
        public static bool NodeExists(XmlNode xn_parent, string Name)
        {
            XmlNode xn_node = xn_parent.SelectSingleNode(Name);
            
            if (xn_node==null) return false;
            if (xn_node.Attributes["ValTypeSaved"] == null) return false;
            return true;
        }

        /// <summary>
        /// given a parent node, and an object name, restore the data and return an object 
        /// of that data.
        /// If the node can't be found, return null.
        /// If the type is unknown, return null.
        /// </summary>
        /// <param name="xn_parent"></param>
        /// <param name="Name"></param>
        /// <returns></returns>
        public static object Restore(XmlNode xn_parent, string Name)
        {
            

            // Name is an XPath expression and the first match is used, so if the same name was
            // saved twice the earliest element wins.
            XmlNode xn_Node = xn_parent.SelectSingleNode(Name);
            if (xn_Node == null) return null;

            string TypeString = xn_Node.Attributes["ValTypeSaved"].Value.ToString();
            string value = xn_Node.Attributes["val"].Value.ToString();
            // A val of the text null restores as null whatever the saved type, including a String
            // whose content is that word.
            if (value == "null") return null;

            switch (TypeString)
            {

                case "System.TimeSpan":
                        return new TimeSpan(long.Parse(value));
                    

                  
                    case "System.DateTime":
                        var Fmtr = System.Globalization.CultureInfo.CurrentCulture;

                        return DateTime.ParseExact(value, "MM/dd/yyyy HH:mm:ss", Fmtr);



                    

                    case "System.Boolean":
                        // Accepts the True/False text written by Boolean.ToString; other text
                        // throws, which TryRestore turns into null.
                        return bool.Parse(value);

                    

                    case "System.String":
                        return value;

                    case "System.String[]":
                        // Mirrors the trailing-comma join in SaveObject; empty parts, including
                        // the one after the final comma, are skipped.
                        string[] parts = value.Split(',');
                        List<string> items = new List<string>();
                        foreach (string part in parts)
                        {
                            if (!String.IsNullOrEmpty(part))
                                items.Add(part);
                        }
                        return(items.ToArray());

                    case "System.UInt16":
                        return ushort.Parse(value);

                    case "System.Int16":
                        return short.Parse(value);

                    case "System.Int32":
                        // Unlike the 16-bit and unsigned cases, an unparsable Int32 returns
                        // int.MinValue instead of throwing.
                        int rtinter = int.MinValue;
                        if (int.TryParse(value, out rtinter)) { return rtinter; }
                        else return int.MinValue;

                    case "System.UInt32":
                        return uint.Parse(value);

                    case "System.Double":
                        // As with Int32, a parse failure returns double.MinValue.
                        double rtValue = double.MinValue;
                        if (double.TryParse(value, out rtValue)) { return rtValue; }
                        else return double.MinValue;

                    case "System.__Canon":
                    return null;
                    default:
                        // Unknown type names, including NullObject's, return null.
                        return null;
                }

            

            
        }



    }
}
