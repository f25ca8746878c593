using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 批号调整单保存请求参数（ERP）
    /// </summary>
    public class LotAdjustSaveParam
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
        /// 单据类型
        /// </summary>
        public Number FBillTypeID { get; set; }

        /// <summary>
        /// 库存组织
        /// </summary>
        public Number FStockOrgId { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public string FDate { get; set; }

        /// <summary>
        /// 货主类型
        /// </summary>
        public string FOwnerTypeIdHead { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public Number FOwnerIdHead { get; set; }

        /// <summary>
        /// 批号调整单据体
        /// </summary>
        public List<LotAdjustSaveDtl> FSTK_LOTADJUSTENTRY { get; set; } = new List<LotAdjustSaveDtl>();
    }

    /// <summary>
    /// 批号调整单据体
    /// </summary>
    public class LotAdjustSaveDtl
    {
        /// <summary>
        /// 分组
        /// </summary>
        public int FGroup { get; set; }

        /// <summary>
        /// 转换类型（A：转换前，B：转换后）
        /// </summary>
        public string FConvertType { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public Number FMATERIALID { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public Number FLot { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal FQty { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public Number FSTOCKID { get; set; }

        /// <summary>
        /// 业务日期
        /// </summary>
        public string FBusinessDate { get; set; }
    }
}
