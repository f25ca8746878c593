/*
 * Codes container usage-log entries, spaced by ten from picking (10) to cancelled shipment (70);
 * UnPicking and UnDeliver log the undoing of Picking and Deliver.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Containers
{
    public enum UseLogType
    {
        [LabelAttribute("拣货")]
        Picking = 10,
        [LabelAttribute("反拣")]
        UnPicking = 20,
        [LabelAttribute("发货")]
        Deliver = 30,
        [LabelAttribute("回收")]
        Recycle = 40,
        [LabelAttribute("维修")]
        Repair = 50,
        [LabelAttribute("报废")]
        Scrap = 60,
        [LabelAttribute("取消发货")]
        UnDeliver = 70
    }
}
