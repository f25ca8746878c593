using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.WMS.INV.Frozen
{
    /// <summary>
    /// 库存状态转换单保存请求参数（ERP）
    /// </summary>
    public class StockConvertSaveParam
    {
        /// <summary>
        /// ERP单据ID
        /// </summary>
        public string FID { get; set; } = "0";

        /// <summary>
        /// 单据编号
        /// </summary>
        public string FBillNo { get; set; }

        /// <summary>
        /// 库存组织
        /// </summary>
        public Number FStockOrgId { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public string FDate { get; set; }

        /// <summary>
        /// 状态转换单据体
        /// </summary>
        public List<StockConvertSaveDtl> FEntity { get; set; } = new List<StockConvertSaveDtl>();
    }

    /// <summary>
    /// 状态转换单据体
    /// </summary>
    public class StockConvertSaveDtl
    {
        /// <summary>
        /// 转换类型（A：转换前，B：转换后）
        /// </summary>
        public string FConvertType { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public Number FMaterialId { get; set; }

        /// <summary>
        /// 转换数量
        /// </summary>
        public decimal FConvertQty { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public Number FStockId { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public Number FStockStatus { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public Number FLot { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string FProduceDate { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<BaseSerialSubEntity> FSerialSubEntity { get; set; }
    }
}
