namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 可取消拣货的订单分配行数据
    /// </summary>
    public class UnPickSoOrderAssignData
    {
        /// <summary>
        /// 订单分配行Id
        /// </summary>
        public double SoAssignId { get; set; }

        /// <summary>
        /// 分配Id
        /// </summary>
        public string AssignId { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 拣货批次Id
        /// </summary>
        public double PickingLotId { get; set; }

        /// <summary>
        /// 拣货批次
        /// </summary>
        public string PickingLotCode { get; set; }

        /// <summary>
        /// 拣货库位Id
        /// </summary>
        public double PickingLocId { get; set; }

        /// <summary>
        /// 拣货库位
        /// </summary>
        public string PickingLocCode { get; set; }

        /// <summary>
        /// 可取消拣货数量
        /// </summary>
        public decimal UnPickingQty { get; set; }
    }
}
