using System;
using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// 直接调拨单修改参数
    /// </summary>
    [Serializable]
    public class EditDirectParam
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        public List<EditDirectDetail> FBillEntry { get; set; } = new List<EditDirectDetail>();
    }

    /// <summary>
    /// 直接调拨单修改明细
    /// </summary>
    [Serializable]
    public class EditDirectDetail
    {
        /// <summary>
        /// 分录内码
        /// </summary>
        public string FEntryID { get; set; }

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

    /// <summary>
    /// 单据体内码
    /// </summary>
    [Serializable]
    public class PKEntryId
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 分录内码，多个以逗号隔开
        /// </summary>
        public string EntryIds { get; set; }
    }

    /// <summary>
    /// 业务终止/关闭参数
    /// </summary>
    [Serializable]
    public class TerminationParam
    {
        public TerminationParam()
        {
        }

        public TerminationParam(List<PKEntryId> pkEntryIds, List<string> numbers, string ids)
        {
            this.PkEntryIds = pkEntryIds;
            this.Numbers = numbers;
            this.Ids = ids;
        }

        /// <summary>
        /// 单据内码，多个以逗号隔开
        /// </summary>
        public string Ids { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public List<string> Numbers { get; set; }

        /// <summary>
        /// 单据体内码
        /// </summary>
        public List<PKEntryId> PkEntryIds { get; set; }
    }

    /// <summary>
    /// 单据编号查询结果
    /// </summary>
    [Serializable]
    public class ErpNoParam
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string FBillNo { get; set; }
    }
}
