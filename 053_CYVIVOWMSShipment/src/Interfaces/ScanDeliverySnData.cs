namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 扫描发货：扫描标签得到的序列号信息
    /// </summary>
    public class ScanDeliverySnData
    {
        /// <summary>扫描的条码</summary>
        public string ScanNo { get; set; }

        /// <summary>序列号（最底层标签号）</summary>
        public string Sn { get; set; }

        /// <summary>物料Id</summary>
        public double ItemId { get; set; }

        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }

        /// <summary>物料名称</summary>
        public string ItemName { get; set; }

        /// <summary>物料扩展属性</summary>
        public string ItemExtProp { get; set; }

        /// <summary>单位</summary>
        public string ItemUnitName { get; set; }

        /// <summary>是否序列号管理</summary>
        public bool IsSequence { get; set; }

        /// <summary>批次</summary>
        public string LotCode { get; set; }

        /// <summary>数量</summary>
        public decimal Qty { get; set; }

        /// <summary>发运单分配Id</summary>
        public string AssignId { get; set; }
    }

    /// <summary>
    /// 整单拣货：取库存的参数（项目、任务、货主为空或 * 时不过滤）
    /// </summary>
    public class GetOnhandParams
    {
        /// <summary>仓库Id</summary>
        public double WareHouseId { get; set; }

        /// <summary>物料Id</summary>
        public double ItemId { get; set; }

        /// <summary>物料扩展属性名</summary>
        public string ItemExtPropName { get; set; }

        /// <summary>批次</summary>
        public string LotCode { get; set; }

        /// <summary>拣货库位编码</summary>
        public string PickLocationCode { get; set; }

        /// <summary>项目号</summary>
        public string ProjectNo { get; set; }

        /// <summary>任务号</summary>
        public string TaskNo { get; set; }

        /// <summary>货主</summary>
        public string StorerCode { get; set; }
    }
}
