using System;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// ERP 入库类单据查询结果行（属性名即查询的字段名）
    /// </summary>
    [Serializable]
    public class AsnPurReceiveBillRes
    {
        /// <summary>
        /// 生产退料单（PRD_ReturnMtrl）
        /// </summary>
        [Serializable]
        public class PickMtrlRes
        {
            /// <summary>单据编号</summary>
            public string FBillNo { get; set; }
            /// <summary>源单分录内码</summary>
            public string FEntrySrcEnteryId { get; set; }
            /// <summary>明细分录内码</summary>
            public string FEntity_FEntryID { get; set; }
        }

        /// <summary>
        /// 生产汇报单（PRD_MORPT）
        /// </summary>
        [Serializable]
        public class FinishedBillRes
        {
            /// <summary>单据编号</summary>
            public string FBILLNO { get; set; }
            /// <summary>生产订单分录内码</summary>
            public string FMoEntryId { get; set; }
            /// <summary>明细分录内码</summary>
            public string FEntity_FEntryID { get; set; }
        }

        /// <summary>
        /// 委外退料单（SUB_RETURNMTRL）
        /// </summary>
        [Serializable]
        public class OutMaterialReturnRes
        {
            /// <summary>单据编号</summary>
            public string FBillNo { get; set; }
            /// <summary>源单分录内码</summary>
            public string FSrcEntryId { get; set; }
            /// <summary>明细分录内码</summary>
            public string FEntity_FEntryID { get; set; }
        }

        /// <summary>
        /// 生产入库单（PRD_INSTOCK）
        /// </summary>
        [Serializable]
        public class FinishedInStock
        {
            /// <summary>单据编号</summary>
            public string FBILLNO { get; set; }
            /// <summary>明细分录内码</summary>
            public string FEntity_FEntryID { get; set; }
        }
    }
}
