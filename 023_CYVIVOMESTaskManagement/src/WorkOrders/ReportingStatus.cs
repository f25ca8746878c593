/*
 * Reporting statuses grouped by Category attribute: Normal holds values 10 and 11, SAP holds 20 to
 * 22, and each Label gives the display text.
 */
using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.WorkOrders
{
    public enum ReportingStatus
    {
        //声明新枚举
        [Category("Normal"), Label("正常")]
        Normal = 10,
        [Category("Normal"), Label("报废")]
        Scrapped = 11,

        [Category("SAP"), Label("完成")] Finish = 20,
        [Category("SAP"), Label("冲销")] WriteOff = 21,
        [Category("SAP"), Label("冲销失败")] ReversalFailed = 22,
    }
}
