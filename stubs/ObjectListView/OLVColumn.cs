// Stand-in for ObjectListView 2.x (BrightIdeasSoftware; not in the package source here): the column, the
// row item and its cells. A column reads its cell value from the row object by reflection, through the
// property (or field) named by AspectName.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// Returns the image for a row: a key (string) into the list's SmallImageList, or an index (int).
    /// </summary>
    public delegate object ImageGetterDelegate(object rowObject);

    public class OLVColumn : ColumnHeader
    {
        public OLVColumn()
        {
            IsEditable = true;
            IsVisible = true;
            Sortable = true;
            MinimumWidth = -1;
            MaximumWidth = -1;
        }

        /// <summary>
        /// Name of the row object's property (or field) shown in this column; a dotted name walks
        /// through nested objects.
        /// </summary>
        public string AspectName { get; set; }

        /// <summary>
        /// Format for string.Format, e.g. "{0:C}"; empty or null means ToString().
        /// </summary>
        public string AspectToStringFormat { get; set; }

        /// <summary>
        /// Name of the row property giving the image key or index; used for the first column only.
        /// </summary>
        public string ImageAspectName { get; set; }

        /// <summary>
        /// Gives the image key or index for a row; wins over ImageAspectName. First column only.
        /// </summary>
        public ImageGetterDelegate ImageGetter { get; set; }

        public HorizontalAlignment HeaderTextAlign { get; set; }

        public bool FillsFreeSpace { get; set; }

        public bool IsEditable { get; set; }

        public bool IsVisible { get; set; }

        public bool Sortable { get; set; }

        public int MaximumWidth { get; set; }

        public int MinimumWidth { get; set; }

        internal object GetValue(object row)
        {
            if (string.IsNullOrEmpty(AspectName))
            {
                return null;
            }
            return GetAspect(row, AspectName);
        }

        internal string GetStringValue(object row)
        {
            object value = GetValue(row);
            if (value == null)
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(AspectToStringFormat))
            {
                return value.ToString();
            }
            return string.Format(AspectToStringFormat, value);
        }

        internal object GetImage(object row)
        {
            if (ImageGetter != null)
            {
                return ImageGetter(row);
            }
            if (string.IsNullOrEmpty(ImageAspectName))
            {
                return null;
            }
            return GetAspect(row, ImageAspectName);
        }

        /// <summary>
        /// The type of the aspect, or null when the aspect cannot be written.
        /// </summary>
        internal Type GetWritableType(object row)
        {
            object owner;
            MemberInfo member = FindLastMember(row, out owner);
            PropertyInfo property = member as PropertyInfo;
            if (property != null)
            {
                return property.GetSetMethod() != null ? property.PropertyType : null;
            }
            FieldInfo field = member as FieldInfo;
            if (field != null && !field.IsInitOnly)
            {
                return field.FieldType;
            }
            return null;
        }

        internal void PutValue(object row, object value)
        {
            object owner;
            MemberInfo member = FindLastMember(row, out owner);
            PropertyInfo property = member as PropertyInfo;
            if (property != null)
            {
                property.SetValue(owner, value, null);
                return;
            }
            FieldInfo field = member as FieldInfo;
            if (field != null)
            {
                field.SetValue(owner, value);
            }
        }

        /// <summary>
        /// Converts edited text to the aspect's type; false when the text does not convert.
        /// </summary>
        internal static bool TryConvert(string text, Type type, out object value)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            value = null;
            if (target == typeof(string))
            {
                value = text;
                return true;
            }
            if (text.Length == 0 && target != type)
            {
                return true;
            }
            try
            {
                value = TypeDescriptor.GetConverter(target).ConvertFromString(null, CultureInfo.CurrentCulture, text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private MemberInfo FindLastMember(object row, out object owner)
        {
            owner = null;
            if (row == null || string.IsNullOrEmpty(AspectName))
            {
                return null;
            }
            string[] parts = AspectName.Split('.');
            owner = row;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                owner = GetMemberValue(owner, parts[i]);
                if (owner == null)
                {
                    return null;
                }
            }
            return FindMember(owner.GetType(), parts[parts.Length - 1]);
        }

        internal static object GetAspect(object row, string name)
        {
            object value = row;
            foreach (string part in name.Split('.'))
            {
                if (value == null)
                {
                    return null;
                }
                value = GetMemberValue(value, part);
            }
            return value;
        }

        private static object GetMemberValue(object target, string name)
        {
            MemberInfo member = FindMember(target.GetType(), name);
            PropertyInfo property = member as PropertyInfo;
            if (property != null)
            {
                return property.GetValue(target, null);
            }
            FieldInfo field = member as FieldInfo;
            if (field != null)
            {
                return field.GetValue(target);
            }
            return null;
        }

        /// <summary>
        /// Looks from the most derived class down, so a property hidden with 'new' is not ambiguous.
        /// </summary>
        private static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(name, flags);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
                FieldInfo field = t.GetField(name, flags);
                if (field != null)
                {
                    return field;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// One row of an ObjectListView: the model object and the cells built from it.
    /// </summary>
    public class OLVListItem : ListViewItem
    {
        public OLVListItem(object rowObject)
        {
            RowObject = rowObject;
        }

        public object RowObject { get; private set; }
    }

    public class OLVListSubItem : ListViewItem.ListViewSubItem
    {
    }
}
