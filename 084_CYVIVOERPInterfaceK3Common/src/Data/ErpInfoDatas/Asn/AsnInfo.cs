namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.Asn
{
    /// <summary>
    /// 【WMS】产品入库单
    /// </summary>
    public class AsnInfo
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
        /// 单据类型编码
        /// </summary>
        public string FBillType__FNumber { get; set; }
        /// <summary>
        /// 供应商编码
        /// </summary>
        public string FSUBSUPPLIERID__FNumber { get; set; }
        /// <summary>
        /// 业务日期
        /// </summary>
        public string FDate { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        public string FModifyDate { get; set; }
        /// <summary>
        /// 入库单分录ID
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
        /// 实收数量
        /// </summary>
        public string FQty { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public string FLOT__FNumber { get; set; }
        /// <summary>
        /// BOM内码
        /// </summary>
        public string FBomId { get; set; }
        /// <summary>
        /// BOM编码
        /// </summary>
        public string FBomId__FNumber { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public string FPRODUCEDATE { get; set; }
        /// <summary>
        /// 失效日期
        /// </summary>
        public string FExpiryDate { get; set; }
        /// <summary>
        /// 序列号内码
        /// </summary>
        public string FSerialId { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public string FSerialNo { get; set; }



    }
}
