/*
 * Returns a work order's CalibrateModel rows ordered by Code; an id with no rows yields an empty
 * list, not null.
 */
using CYVIVO.Domain;

namespace CYVIVO.MES.WorkOrders
{
    public partial class WorkOrderController
    {
        /// <summary>
        /// 取工单的校准设备，按编码排列
        /// </summary>
        /// <param name="workOrderId">工单Id</param>
        public virtual EntityList<CalibrateModel> GetCalibrateModels(double workOrderId)
        {
            return Query<CalibrateModel>().Where(p => p.WorkOrderId == workOrderId).OrderBy(p => p.Code).ToList();
        }
    }
}
