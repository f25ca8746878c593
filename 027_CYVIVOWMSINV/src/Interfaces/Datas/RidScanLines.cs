using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 按RId扫描：序列号物料的在库行
    /// </summary>
    public class RidIteamInStockSN
    {
        /// <summary>批次</summary>
        public string Lots { get; set; }
        /// <summary>属性名称</summary>
        public string ExtPropName { get; set; }
        /// <summary>物料Id</summary>
        public double Items { get; set; }
        /// <summary>序列号状态</summary>
        public SNState SNState { get; set; }
        /// <summary>库位Id</summary>
        public double? Location { get; set; }
        /// <summary>货主</summary>
        public string Owner { get; set; }
        /// <summary>项目号</summary>
        public string Project { get; set; }
        /// <summary>任务号</summary>
        public string Task { get; set; }
    }

    /// <summary>
    /// 按RId扫描：批号物料的批次行
    /// </summary>
    public class RidIteamLots
    {
        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }
        /// <summary>批次</summary>
        public string BatchNumber { get; set; }
        /// <summary>属性编码</summary>
        public string AttributeCode { get; set; }
        /// <summary>属性名称</summary>
        public string AttrGroup { get; set; }
    }

    /// <summary>
    /// 按RId扫描：批号物料的标签行
    /// </summary>
    public class RidBasketLotSn
    {
        /// <summary>标签</summary>
        public string Sn { get; set; }
        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }
        /// <summary>批次</summary>
        public string BatchNumber { get; set; }
        /// <summary>属性编码</summary>
        public string AttributeCode { get; set; }
        /// <summary>属性名称</summary>
        public string AttrGroup { get; set; }
        /// <summary>数量（显示文本）</summary>
        public string Qty { get; set; }
    }
}
