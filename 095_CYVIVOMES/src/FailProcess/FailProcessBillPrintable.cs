using System.ComponentModel;
using CYVIVO.Common.Prints;

namespace CYVIVO.MES.FailProcess
{
    /// <summary>
    /// 不合格处置单打印
    /// </summary>
    [DisplayName("不合格处置单打印")]
    public class FailProcessBillPrintable : BillPrintable<FailProcessBill>
    {
    }
}
