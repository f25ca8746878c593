using CYVIVO.Common.Prints;
using System;
using System.ComponentModel;


namespace CYVIVO.WMS.Statistics.Warning
{
    /// <summary>
    /// 预警库存汇总清单
    /// </summary>
    [Serializable]
    [DisplayName("预警库存汇总清单")]
    public class WarningOnhandListPrintable : BillPrintable<WarningOnhandList>
    {

    }
}
