/*
 * Feeds a list to a callback in consecutive chunks of at most 500 items, in order. Tester runs it
 * on 50 numbers, which fit in one chunk and print 50.
 */
using Abacus.Common;
using ServiceStack.OrmLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataEngine
{
    /// <summary>
    /// Специально для разбиения запросов в БД по 500 штук
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Splitter<T>
    {
        static int ChunckSize = 500;

        public static void Split(List<T> lst, Action<List<T>> portion)
        {
            int position = 0;
            while (true)
            {
                int ContChunk = ChunckSize;
                // The last chunk is clamped to what remains, so 1200 items give chunks of 500, 500
                // and 200.
                if (ContChunk + position > lst.Count)
                {
                    ContChunk = lst.Count - position;
                }

                // An empty list, or a list whose length is an exact multiple of 500, ends here
                // without an empty call to portion.
                if (ContChunk <= 0)
                {
                    break;
                }

                var p = lst.GetRange(position, ContChunk);

                portion(p);

                position += ChunckSize;
            }
        }
    }

    public class Tester
    {
        public void Test()
        {
            var lst = new List<int>();

            for(int i = 0; i < 50; i++)
            {
                lst.Add(i);
            }

            Splitter<int>.Split(lst, l => Console.WriteLine(l.Count.ToString()));
        }
    }
}
