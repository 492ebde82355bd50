// Stand-in for ServiceStack OrmLite (not served by NuGet here): how a class maps to a SQLite table.
// A table per class, named after the class; a column per public read/write property that is not
// [Ignore] or [Reference]; Id is the primary key. Enums are stored by name, DateTime as invariant
// text, other complex types as JSON text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using ServiceStack.DataAnnotations;

namespace ServiceStack.OrmLite
{
    internal sealed class TableModel
    {
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss.fffffff";
        private static readonly Dictionary<Type, TableModel> Models = new Dictionary<Type, TableModel>();

        private TableModel(Type type)
        {
            Type = type;
            Name = type.Name;
            Columns = new List<PropertyInfo>();
            References = new List<PropertyInfo>();
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetSetMethod() == null || property.GetIndexParameters().Length > 0
                    || property.IsDefined(typeof(IgnoreAttribute), true))
                {
                    continue;
                }
                if (property.IsDefined(typeof(ReferenceAttribute), true))
                {
                    // Only List<Child> references occur in the program.
                    if (property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        References.Add(property);
                    }
                    // A [Reference] property of any other type, such as a single child object, is
                    // skipped, so it is neither stored nor loaded, whereas OrmLite also loads and
                    // saves a single referenced object.
                    continue;
                }
                if (property.Name == "Id")
                {
                    Id = property;
                    Columns.Insert(0, property);
                }
                else
                {
                    Columns.Add(property);
                }
            }
            if (Id == null)
            {
                throw new InvalidOperationException(type.Name + " has no Id property");
            }
            AutoIncrement = Id.IsDefined(typeof(AutoIncrementAttribute), true);
        }

        public Type Type { get; }

        public string Name { get; }

        public PropertyInfo Id { get; }

        public bool AutoIncrement { get; }

        /// <summary>Stored properties, Id first.</summary>
        public List<PropertyInfo> Columns { get; }

        /// <summary>[Reference] List&lt;Child&gt; properties.</summary>
        public List<PropertyInfo> References { get; }

        public string ColumnList
        {
            get { return string.Join(", ", Columns.Select(c => Quote(c.Name))); }
        }

        public static TableModel Get(Type type)
        {
            lock (Models)
            {
                TableModel model;
                if (!Models.TryGetValue(type, out model))
                {
                    model = new TableModel(type);
                    Models.Add(type, model);
                }
                return model;
            }
        }

        public static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>The child class of a [Reference] List&lt;Child&gt; property.</summary>
        public static Type ChildType(PropertyInfo reference)
        {
            return reference.PropertyType.GetGenericArguments()[0];
        }

        public bool IsDefaultId(object row)
        {
            object id = Id.GetValue(row);
            return id == null || (Id.PropertyType.IsValueType && id.Equals(Activator.CreateInstance(Id.PropertyType)));
        }

        public string CreateTableSql(bool ifNotExists)
        {
            var sql = new StringBuilder("CREATE TABLE ");
            if (ifNotExists)
            {
                sql.Append("IF NOT EXISTS ");
            }
            sql.Append(Quote(Name)).Append(" (");
            var parts = new List<string>();
            foreach (PropertyInfo column in Columns)
            {
                if (column == Id)
                {
                    parts.Add(Quote(column.Name) + (AutoIncrement ? " INTEGER PRIMARY KEY AUTOINCREMENT" : " " + SqlType(column.PropertyType) + " PRIMARY KEY"));
                }
                else
                {
                    parts.Add(Quote(column.Name) + " " + SqlType(column.PropertyType));
                }
            }
            foreach (PropertyInfo column in Columns)
            {
                var foreignKey = column.GetCustomAttribute<ForeignKeyAttribute>(true);
                if (foreignKey == null)
                {
                    continue;
                }
                string part = "FOREIGN KEY (" + Quote(column.Name) + ") REFERENCES " + Quote(foreignKey.Type.Name) + " (" + Quote("Id") + ")";
                if (foreignKey.OnDelete != null)
                {
                    part += " ON DELETE " + foreignKey.OnDelete;
                }
                if (foreignKey.OnUpdate != null)
                {
                    part += " ON UPDATE " + foreignKey.OnUpdate;
                }
                parts.Add(part);
            }
            sql.Append(string.Join(", ", parts)).Append(")");
            return sql.ToString();
        }

        public IEnumerable<string> CreateIndexSql()
        {
            return Columns.Where(c => c.IsDefined(typeof(IndexAttribute), true))
                .Select(c => "CREATE INDEX IF NOT EXISTS " + Quote(("idx_" + Name + "_" + c.Name).ToLowerInvariant())
                    + " ON " + Quote(Name) + " (" + Quote(c.Name) + ")");
        }

        private static string SqlType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum || type == typeof(string) || type == typeof(DateTime))
            {
                return "TEXT";
            }
            if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte) || type == typeof(bool))
            {
                return "INTEGER";
            }
            if (type == typeof(double) || type == typeof(float))
            {
                return "REAL";
            }
            if (type == typeof(decimal))
            {
                return "NUMERIC";
            }
            if (type == typeof(byte[]))
            {
                return "BLOB";
            }
            return "TEXT";
        }

        /// <summary>A property value as it is bound to a SQL parameter.</summary>
        public static object ToDb(object value, Type type)
        {
            if (value == null)
            {
                return DBNull.Value;
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
            {
                return value.ToString();
            }
            if (type == typeof(DateTime))
            {
                return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            }
            if (type == typeof(bool))
            {
                return (bool)value ? 1L : 0L;
            }
            if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte))
            {
                return Convert.ToInt64(value);
            }
            if (type == typeof(double) || type == typeof(float))
            {
                return Convert.ToDouble(value);
            }
            if (type == typeof(decimal))
            {
                return ((decimal)value).ToString(CultureInfo.InvariantCulture);
            }
            if (type == typeof(string) || type == typeof(byte[]))
            {
                return value;
            }
            return JsonConvert.SerializeObject(value);
        }

        /// <summary>A value read from the database, turned into the property's type.</summary>
        public static object FromDb(object value, Type type)
        {
            if (value == null || value is DBNull)
            {
                return null;
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
            {
                return Enum.Parse(type, Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            if (type == typeof(DateTime))
            {
                return value is DateTime ? value : DateTime.Parse((string)value, CultureInfo.InvariantCulture);
            }
            if (type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (type == typeof(byte[]))
            {
                return value;
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            return JsonConvert.DeserializeObject((string)value, type);
        }
    }
}
