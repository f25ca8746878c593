/*
 * Carries one supply record for MRP: the order, item, quantity and delivery fields of BaseData
 * plus supply type, project, warehouse, workshop, creation reason and a temporary assigned
 * quantity. The parameterized constructor fills the base fields and the location fields in one
 * call. SupplyType, WorkShopId, CreateType, AssignQty, Priority and tempAssignQuantity keep their
 * default values.
 */
using System.Linq;
using CYVIVO;
using CYVIVO.APS.Common.Expressions;

namespace CYVIVO.APS.Common.MrpDatas
{
     /// <summary>
    /// 供给数据
    /// </summary>
    public class SupplyData : BaseData
    {
        /// <summary>
        /// The parameterless form leaves every property at its default, for callers that set the
        /// fields one by one.
        /// </summary>
        public SupplyData()
        {
        }

        /// <summary>
        /// 以单据、物料、数量、交期等基本信息创建供给数据
        /// </summary>
        public SupplyData(double orderId, string orderCode, string lineNo, double itemId, string itemCode, decimal qty, System.DateTime? delivery, string projectNo, double? warehouseId)
        {
            OrderId = orderId;
            OrderCode = orderCode;
            LineNo = lineNo;
            ItemId = itemId;
            ItemCode = itemCode;
            Qty = qty;
            // Delivery is not nullable, so a null delivery is stored as default(DateTime), which
            // is DateTime.MinValue.
            Delivery = delivery.GetValueOrDefault();
            ProjectNo = projectNo;
            WarehouseId = warehouseId;
        }

        /// <summary>
        /// 实例属性：供给类型
        /// </summary>
        [Expression("供给类型", 7, ExpressionConfig.Sort | ExpressionConfig.Where)]
        public DemandSupplyType SupplyType { get; set; }

         /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public double? WarehouseId { get; set; }

        /// <summary>
        /// 车间ID
        /// </summary>
        public double? WorkShopId { get; set; }

        /// <summary>
        /// 供给产生的原因
        /// </summary>
        public CreateType CreateType { get; set; }

        /// <summary>
        /// 临时分配量
        /// </summary>
        public decimal tempAssignQuantity { get; set; }
    }
}
