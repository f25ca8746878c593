/*
 * Lookup-table rows that map a count to a constant; DataGrrXbarR takes the first K1 row matching
 * trial count, K2 appraiser count and K3 part count.
 */
using System;

namespace CYVIVO.MSA.Algorithms.DataModels
{
    [Serializable]
    public class ConstDataK1
    {
        public int MeasureQty { get; set; }

        public double Value { get; set; }
    }

    [Serializable]
    public class ConstDataK2
    {
        public int PersonQty { get; set; }

        public double Value { get; set; }
    }

    [Serializable]
    public class ConstDataK3
    {
        public int SampleQty { get; set; }

        public double Value { get; set; }
    }
}
