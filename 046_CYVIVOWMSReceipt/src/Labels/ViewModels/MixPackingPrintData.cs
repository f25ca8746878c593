/*
 * Carries one mixed-packing print result: first and last serial numbers, the full serial list, and
 * an error message.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Receipt.Labels.ViewModels
{
    [Serializable]
    public class MixPackingPrintData
    {
        public string BeginSn { get; set; }
        public string EndSn { get; set; }
        public List<string> SnList { get; set; }
        public string ErrMsg { get; set; }
    }
}
