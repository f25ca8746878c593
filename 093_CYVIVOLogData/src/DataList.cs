/*
 * Holds one page of T items and a Total that is set separately from Data.
 */
using System.Collections.Generic;

namespace CYVIVO.LogData
{
    public class DataList<T>
    {
        public long Total { get; set; }

        public List<T> Data { get; set; }

        public DataList()
        {
            Data = new List<T>();
        }

        /// <summary>
        /// Copies data into a new list, and null data throws.
        /// </summary>
        public DataList(IEnumerable<T> data)
        {
            Data = new List<T>(data);
        }
    }
}
