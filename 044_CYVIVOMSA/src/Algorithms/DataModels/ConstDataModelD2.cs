/*
 * Row types for constant tables: ConstDataModelD2 holds ValueD2 and ValueV per MeasureQty and
 * SampleQty pair, and ConstTData holds a Value per Alpha and Df.
 */
using System;

namespace CYVIVO.MSA.Algorithms.DataModels
{
    [Serializable]
    public class ConstDataModelD2
    {
        public double MeasureQty { get; set; }

        public int SampleQty { get; set; }

        public double ValueD2 { get; set; }

        public double ValueV { get; set; }
    }

    [Serializable]
    public class ConstTData
    {
        public double Alpha { get; set; }

        public int Df { get; set; }

        public double Value { get; set; }
    }
}
