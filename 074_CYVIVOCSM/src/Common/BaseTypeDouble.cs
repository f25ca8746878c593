/*
 * Pairs a double value with a name in a serializable holder.
 */
using System;

namespace CYVIVO.CSM.Common
{
    [Serializable]
    public class BaseTypeDouble
    {
        public double Value { get; set; }

        public string Name { get; set; }
    } 
}
