// Stand-in for ServiceStack (not served by NuGet here): the one collection helper the program calls.
using System.Collections.Generic;

namespace ServiceStack
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The first element that is not the default value (null for classes), or the default when
        /// there is none.
        /// </summary>
        public static T FirstNonDefault<T>(this IEnumerable<T> values)
        {
            foreach (T value in values)
            {
                if (!EqualityComparer<T>.Default.Equals(value, default(T)))
                {
                    return value;
                }
            }
            return default(T);
        }
    }
}
