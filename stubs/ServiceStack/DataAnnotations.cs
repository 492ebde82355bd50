// Stand-in for ServiceStack.DataAnnotations (not served by NuGet here): the attributes the table
// classes carry. The OrmLite stand-in beside this file reads them when it builds tables and rows.
using System;

namespace ServiceStack.DataAnnotations
{
    /// <summary>The Id column becomes INTEGER PRIMARY KEY AUTOINCREMENT.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }

    /// <summary>The column gets its own index.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IndexAttribute : Attribute
    {
    }

    /// <summary>The property is not stored.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// A List&lt;Child&gt; property kept in the Child table, linked through Child.&lt;Parent&gt;Id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReferenceAttribute : Attribute
    {
    }

    /// <summary>The column refers to the Id of the table of the given class.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }

        /// <summary>SQL action such as "CASCADE"; null leaves the SQLite default.</summary>
        public string OnDelete { get; set; }

        public string OnUpdate { get; set; }
    }
}
