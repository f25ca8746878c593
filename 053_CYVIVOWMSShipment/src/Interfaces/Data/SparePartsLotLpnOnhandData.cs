using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// 备件出库批次容器明细数据
    /// </summary>
    public class SparePartsLotLpnOnhandData : LotLpnOnhandData
    {
    }

    /// <summary>
    /// 备件出库提交的在手数据
    /// </summary>
    public class SubmitSparePartOnhandData
    {
        /// <summary>
        /// 在手的ID
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// SO的ID
        /// </summary>
        public double SoDtlId { get; set; }
        /// <summary>
        /// 拣选的数量
        /// </summary>
        public decimal PickingQty { get; set; }
        /// <summary>
        /// 原来的库位
        /// </summary>
        public string SourceLocCode { get; set; }
        /// <summary>
        /// 原来的容器
        /// </summary>
        public string SourceLpn { get; set; }
        /// <summary>
        /// 所在库位 作为RID的发出库位
        /// </summary>
        public string TargetLocCode { get; set; }
        /// <summary>
        /// 所在容器 作为RID的接收容器
        /// </summary>
        public string TargetLpn { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public string Lot { get; set; }
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }
    }

    /// <summary>
    /// 出货标签数据
    /// </summary>
    public class SubmitSparePartLabelData
    {
        /// <summary>
        /// 标签编码
        /// </summary>
        public string LabelNo { get; set; }
        /// <summary>
        /// SO的ID
        /// </summary>        
        public double SoDtlId { get; set; }
        /// <summary>
        /// 物料ID
        /// </summary>
        public double? ItemId { get; set; }
    }
}
