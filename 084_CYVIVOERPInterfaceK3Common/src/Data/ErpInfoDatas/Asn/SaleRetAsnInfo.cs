namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.Asn
{
    /// <summary>
    /// 【WMS】销售退货单
    /// </summary>
    public class SaleRetAsnInfo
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
        public string FBillTypeId__FNumber { get; set; }
        /// <summary>
        /// 业务日期
        /// </summary>
        public string FDate { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        public string FModifyDate { get; set; }
        
        /// <summary>
        /// 退货客户
        /// </summary>
        public string FRetcustId__FNumber { get; set; }

        /// <summary>
        /// 退货单分录ID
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
        /// 实退数量
        /// </summary>
        public string FREALQTY { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public string FLOT__FNumber { get; set; }

        
        /// <summary>
        /// 生产日期
        /// </summary>
        public string FProduceDate { get; set; }

        /// <summary>
        /// 失效日期
        /// </summary>
        public string FExpiryDate { get; set; }
        /// <summary>
        /// 序列号内码
        /// </summary>
        public string FSerialId { get; set; }
        /// <summary>
        /// 序列号分录号
        /// </summary>
        public string FSerialSubEntity_FSeq { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public string FSerialNo { get; set; }
        /// <summary>
        /// BOM编码
        /// </summary>
        public string FBomId__FNumber { get; set; }


    }
}
