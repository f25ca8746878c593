/*
 * Pairs a current quantity, which may be null, with a task management record.
 */
using CYVIVO.Inventory.Task;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 查看当前数量和查看任务记录
    /// </summary>
   public class ViewCountData
    {
        public decimal? Qty { get; set; }
        public TaskManagement TaskManagement { get; set; }
    }
}
