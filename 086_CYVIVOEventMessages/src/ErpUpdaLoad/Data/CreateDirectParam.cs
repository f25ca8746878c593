using System;
using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// 直接调拨单新增参数
    /// </summary>
    [Serializable]
    public class CreateDirectParam
    {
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
        /// 明细
        /// </summary>
        public List<CreateDirectDetail> FBillEntry { get; set; } = new List<CreateDirectDetail>();
    }

    /// <summary>
    /// 直接调拨单新增明细
    /// </summary>
    [Serializable]
    public class CreateDirectDetail
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        public Number FMaterialId { get; set; }

        /// <summary>
        /// 调拨数量
        /// </summary>
        public decimal FQty { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public Number FLot { get; set; }

        /// <summary>
        /// BOM版本
        /// </summary>
        public Number FBomId { get; set; }

        /// <summary>
        /// 调出仓库
        /// </summary>
        public Number FSrcStockId { get; set; }

        /// <summary>
        /// 调入仓库
        /// </summary>
        public Number FDestStockId { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string FProduceDate { get; set; }

        /// <summary>
        /// 有效期至
        /// </summary>
        public string FExpiryDate { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<BaseSerialSubEntity> FSerialSubEntity { get; set; }
    }
}
