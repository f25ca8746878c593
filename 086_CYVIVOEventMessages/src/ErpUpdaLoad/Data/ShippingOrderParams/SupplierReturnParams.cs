using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams
{
    /// <summary>
    /// 采购退料单保存参数
    /// </summary>
    [Serializable]
    public class SupplierReturnSaveParam
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// WMS单号
        /// </summary>
        public string F_evtatro_MOMTLDH { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        public List<FPURMRBENTRY> FPURMRBENTRY { get; set; } = new List<FPURMRBENTRY>();
    }

    /// <summary>
    /// 采购退料单明细
    /// </summary>
    [Serializable]
    public class FPURMRBENTRY
    {
        /// <summary>
        /// 明细内码
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary>
        /// 实退数量
        /// </summary>
        public decimal? FRMREALQTY { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string FProduceDate { get; set; }

        /// <summary>
        /// 有效期至
        /// </summary>
        public string FEXPIRYDATE { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public Number FStockId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public Number FLot { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<BaseSerialSubEntity> FSerialSubEntity { get; set; }
    }

    /// <summary>
    /// 采购退料单（来自收货单）保存参数
    /// </summary>
    [Serializable]
    public class FromAsnSupplierReturnSaveParam
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// WMS单号
        /// </summary>
        public string F_evtatro_MOMTLDH { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        public List<ASN_FPURMRBENTRY> FPURMRBENTRY { get; set; } = new List<ASN_FPURMRBENTRY>();
    }

    /// <summary>
    /// 采购退料单（来自收货单）明细
    /// </summary>
    [Serializable]
    public class ASN_FPURMRBENTRY
    {
        /// <summary>
        /// 明细内码
        /// </summary>
        public string FEntryID { get; set; }

        /// <summary>
        /// 实退数量
        /// </summary>
        public decimal? FRMREALQTY { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string FProduceDate { get; set; }

        /// <summary>
        /// 有效期至
        /// </summary>
        public string FEXPIRYDATE { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public Number FStockId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public Number FLot { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<BaseSerialSubEntity> FSerialSubEntity { get; set; }
    }

    /// <summary>
    /// 退料申请单创建参数
    /// </summary>
    [Serializable]
    public class PurMrAppCreateParam
    {
        /// <summary>
        /// 单据类型
        /// </summary>
        public Number FBillTypeID { get; set; }

        /// <summary>
        /// 申请日期
        /// </summary>
        public string FDate { get; set; }

        /// <summary>
        /// 申请组织
        /// </summary>
        public Number FAPPORGID { get; set; }

        /// <summary>
        /// 需求组织
        /// </summary>
        public Number FRequireOrgId { get; set; }

        /// <summary>
        /// 退料类型
        /// </summary>
        public string FRMTYPE { get; set; }

        /// <summary>
        /// 退料方式
        /// </summary>
        public string FRMMODE { get; set; }

        /// <summary>
        /// 采购组织
        /// </summary>
        public Number FPURCHASEORGID { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public Number FSUPPLIERID { get; set; }

        /// <summary>
        /// 财务信息
        /// </summary>
        public FSubEntityFin F_SubEntity_FIN { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        public List<FPurMrAppEntity> FEntity { get; set; } = new List<FPurMrAppEntity>();
    }

    /// <summary>
    /// 退料申请单财务信息
    /// </summary>
    [Serializable]
    public class FSubEntityFin
    {
        /// <summary>
        /// 结算方式
        /// </summary>
        public Number FSettleTypeId { get; set; }

        /// <summary>
        /// 本位币
        /// </summary>
        public Number FLOCALCURRID { get; set; }

        /// <summary>
        /// 汇率类型
        /// </summary>
        public Number FExchangeTypeId { get; set; }

        /// <summary>
        /// 价外税
        /// </summary>
        public bool FISPRICEEXCLUDETAX { get; set; }
    }

    /// <summary>
    /// 退料申请单明细
    /// </summary>
    [Serializable]
    public class FPurMrAppEntity
    {
        /// <summary>
        /// 物料
        /// </summary>
        public Number FMATERIALID { get; set; }

        /// <summary>
        /// 申请退料数量
        /// </summary>
        public decimal FMRAPPQTY { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public Number FStockId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public Number FLot { get; set; }
    }

    /// <summary>
    /// 采购退料单查询结果
    /// </summary>
    [Serializable]
    public class PurMrbRes
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public string FBillNo { get; set; }

        /// <summary>
        /// 分录内码
        /// </summary>
        public string FPURMRBENTRY_Fentryid { get; set; }

        /// <summary>
        /// 源单分录内码
        /// </summary>
        public string FPURMRBENTRY_Link_FSId { get; set; }
    }
}
