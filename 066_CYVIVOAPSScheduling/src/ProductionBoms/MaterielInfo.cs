using System;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Items;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.ProductionBoms
{
    /// <summary>
    /// 单个物料信息
    /// </summary>
    [Serializable]
    public class MaterielInfo
    {
        #region 生产订单编号
        /// <summary>
        /// 生产订单编号
        /// </summary>
        public string ProductOrderCode { get; set; }
        #endregion

        #region 工艺单编号
        /// <summary>
        /// 工艺单编号
        /// </summary>
        public string ProcessTechOrderCode { get; set; }
        #endregion

        #region 物料id
        /// <summary>
        /// 物料id
        /// </summary>
        public double ItemID { get; set; }
        #endregion

        #region 物料编号
        /// <summary>
        /// 物料编号
        /// </summary>
        public string ItemCode { get; set; }
        #endregion

        #region 物料名称
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
        #endregion

        #region 物料描述
        /// <summary>
        /// 物料描述
        /// </summary>
        public string SpecificationModel { get; set; }
        #endregion

        #region 单位
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
        #endregion

        #region 物料类型
        /// <summary>
        /// 物料类型
        /// </summary>
        public ItemType Type { get; set; }
        #endregion

        #region BOM来源类型
        /// <summary>
        /// BOM来源类型
        /// </summary>
        public BomSourceType? SourceType { get; set; }
        #endregion

        #region 要求物料总量
        /// <summary>
        /// 要求物料总量
        /// </summary>
        public decimal RequireQty { get; set; }
        #endregion

        #region 物料单位损耗数量
        /// <summary>
        ///  物料单位损耗数量
        /// </summary>
        public decimal? UnitQty { get; set; }
        #endregion
    }
}
