using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;

namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.Asn
{
    /// <summary>
    /// 【WMS】其他入库
    /// </summary>
    public class OtherAsnInfo: ErpStockBaseInfo
    {
        /// <summary>
        /// 单据编码
        /// </summary>
        public string FBillNo { get; set; }
        /// <summary>
        /// 入库类型
        /// </summary>
        public string F_evtatro_QTCRKDYWLX__FNumber { get; set; }
        /// <summary>
        /// 入库日期
        /// </summary>
        public string FDate { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        public string FModifyDate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string FNOTE { get; set; }

        /// <summary>
        /// 其他入库单分录ID
        /// </summary>
        public string FEntity_FEntryID { get; set; }
        /// <summary>
        /// 单据分录序号
        /// </summary>
        public string FEntity_FSeq { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string FMATERIALID__FNumber { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public string FQty { get; set; }

        /// <summary>
        /// 批号(编码，成品入库内部处理生成批次信息)
        /// </summary>
        public string FLOT__FNumber { get; set; }

        /// <summary>
        /// 部门(编码)
        /// </summary>
        public string FDEPTID__FNumber { get; set; }


        /// <summary>
        /// 备注
        /// </summary>
        public string FEntryNote { get; set; }

        /// <summary>
        /// BOM编码
        /// </summary>
        public string FBomId__FNumber { get; set; }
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
        /// 序列号
        /// </summary>
        public string FSerialNo { get; set; }
    }

}
