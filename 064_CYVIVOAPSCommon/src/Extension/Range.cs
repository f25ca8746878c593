/*
 * Serializable generic interval from From to To that can test whether a value lies inside it, ends
 * included.
 */
using System;

namespace CYVIVO.Common.Extension
{
    /// <summary>
    /// 值区间：起点 From 到终点 To
    /// </summary>
    [Serializable]
    public class Range<T> where T : IComparable<T>
    {
        public Range()
        {
        }

        public Range(T from, T to)
        {
            this.From = from;
            this.To = to;
        }

        /// <summary>
        /// 起点
        /// </summary>
        public T From { get; set; }

        /// <summary>
        /// 终点
        /// </summary>
        public T To { get; set; }

        /// <summary>
        /// 值是否在区间内（含两端）
        /// </summary>
        public bool Contains(T value)
        {
            // Both ends are inclusive: Range(1, 5) contains 1 and 5. When From is greater than To,
            // no value is contained.
            return value.CompareTo(From) >= 0 && value.CompareTo(To) <= 0;
        }

        public override string ToString()
        {
            // Formats as "From - To", for example "1 - 5".
            return From + " - " + To;
        }
    }
}
