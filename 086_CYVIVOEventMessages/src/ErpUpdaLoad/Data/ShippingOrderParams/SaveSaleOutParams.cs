using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams
{
    /// <summary>
    /// 销售出库单保存参数上传
    /// </summary>
    [Serializable]
    public class SaveSaleOutParam
    {
        /// <summary>
        /// 单据内码（更新时为已有单据的内码）
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        public List<SaveSaleOutDtl> FEntity { get; set; } = new List<SaveSaleOutDtl>();
    }

    /// <summary>
    /// 销售出库单保存明细
    /// </summary>
    [Serializable]
    public class SaveSaleOutDtl
    {
        /// <summary>
        /// 明细内码
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public Number FStockId { get; set; }

        /// <summary>
        /// 应发数量
        /// </summary>
        public decimal FMustQty { get; set; }

        /// <summary>
        /// 实发数量
        /// </summary>
        public decimal FRealQty { get; set; }

        /// <summary>
        /// 是否赠品
        /// </summary>
        public bool FIsFree { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public Number FLot { get; set; }

        /// <summary>
        /// BOM版本
        /// </summary>
        public Number FBomID { get; set; }

        /// <summary>
        /// 序列号子单据体
        /// </summary>
        public List<BaseSerialSubEntity> FSerialSubEntity { get; set; }
    }

    /// <summary>
    /// 销售出库单（或下推单据）保存结果行
    /// </summary>
    [Serializable]
    public class SaveSaleOutRes
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public string FBillNo { get; set; }

        /// <summary>
        /// 明细内码
        /// </summary>
        public string FEntity_Fentryid { get; set; }

        /// <summary>
        /// 源单明细内码
        /// </summary>
        public string FEntity_Link_FSId { get; set; }
    }
}
