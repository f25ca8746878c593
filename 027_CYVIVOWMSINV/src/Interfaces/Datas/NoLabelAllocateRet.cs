/*
 * Returns the list of pallet numbers whose labels are to be printed.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
   public class NoLabelAllocateRet
    {
        /// <summary>
        /// 卡板号
        /// </summary>
        public List<string> PrintLabels { get; set; }
    }
}
