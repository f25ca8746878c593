using System;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams
{
    /// <summary>
    /// 序列号子单据体
    /// </summary>
    [Serializable]
    public class BaseSerialSubEntity
    {
        /// <summary>
        /// 序列号
        /// </summary>
        public string FSerialNo { get; set; }
    }

    /// <summary>
    /// 直接调拨单查询结果
    /// </summary>
    [Serializable]
    public class DirectRes
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string FBillNo { get; set; }

        /// <summary>
        /// 分录内码
        /// </summary>
        public string FBillEntry_Fentryid { get; set; }

        /// <summary>
        /// 源单分录内码
        /// </summary>
        public string FBillEntry_Link_FSId { get; set; }
    }

    /// <summary>
    /// 委外用料清单
    /// </summary>
    [Serializable]
    public class SubReqOrderParam
    {
        /// <summary>
        /// 委外订单号
        /// </summary>
        public string FPurOrderNo { get; set; }

        /// <summary>
        /// 委外订单行号
        /// </summary>
        public string FPurOrderEntrySeq { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string FMaterialId__FNumber { get; set; }

        /// <summary>
        /// 已领数量
        /// </summary>
        public string FPickMtlQty { get; set; }
    }
}
