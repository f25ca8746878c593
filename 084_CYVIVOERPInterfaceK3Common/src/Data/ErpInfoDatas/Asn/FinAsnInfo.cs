using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;

namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.Asn
{
    /// <summary>
    /// 【WMS】成品入库单
    /// </summary>
    public class FinAsnInfo
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }
        /// <summary>
        /// 单据编码
        /// </summary>
        public string FBillNo { get; set; }
        /// <summary>
        /// 单据类型码
        /// </summary>
        public string FBillType__FNumber { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public string FDate { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        public string FModifyDate { get; set; }
        /// <summary>
        /// 审核日期
        /// </summary>
        public string FApproveDate { get; set; }
        /// <summary>
        /// 剩余数量
        /// </summary>
        public string F_EVTATRO_PG { get; set; }
        /// <summary>
        /// 产品入库单分录ID
        /// </summary>
        public string FEntity_FEntryID { get; set; }
        /// <summary>
        /// 单据分录序号
        /// </summary>
        public string FEntity_FSeq { get; set; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string FSTOCKID__FNumber { get; set; }


        /// <summary>
        /// 物料编码
        /// </summary>
        public string FMATERIALID__FNumber { get; set; }

        /// <summary>
        /// 入库实收数量
        /// </summary>
        public string FREALQTY { get; set; }


        /// <summary>
        /// 源单编码
        /// </summary>
        public string FMoBillNo { get; set; }
        /// <summary>
        /// 行号
        /// </summary>
        public string FMoEntrySeq { get; set; }
        /// <summary>
        /// 源单行内码
        /// </summary>
        public string FMoEntryId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public string FLOT__FNumber { get; set; }

        /// <summary>
        /// 车间
        /// </summary>
        public string FWorkShopId1__FNumber { get; set; }
        /// <summary>
        /// 操作员
        /// </summary>
        public string FCreatorId__FName { get; set; }
        /// <summary>
        /// 生产时间
        /// </summary>
        public string FProduceDate { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public string FCREATEDATE { get; set; }
        /// <summary>
        /// 摘要
        /// </summary>
        public string FDESCRIPTION { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string FMEMO { get; set; }

        /// <summary>
        /// BOM内码
        /// </summary>
        public string FBomId { get; set; }
        /// <summary>
        /// BOM编码
        /// </summary>
        public string FBomId__FNumber { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string F_evtatro_KH__FName { get; set; }
        /// <summary>
        /// 失效日期
        /// </summary>
        public string FExpiryDate { get; set; }
        /// <summary>
        /// 腐烂期
        /// </summary>
        public string F_evtatro_FHYQ { get; set; }
        /// <summary>
        /// 序列号内码
        /// </summary>
        public string FSerialId { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public string FSerialNo { get; set; }
        /// <summary>
        /// 序列号备注
        /// </summary>
        public string FSerialNote { get; set; }

    }
}
