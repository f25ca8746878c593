/*
 * Print layout type for RiskOnhandList, named by that entity's BillPrintable attribute.
 */
using System;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Common.Prints;

namespace CYVIVO.WMS.Statistics.Risk
{
    [Serializable]
    [DisplayName("风险库存汇总清单")]
    public class RiskOnhandListPrintable : BillPrintable<RiskOnhandList>
    {
    }
}
