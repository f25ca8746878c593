using System;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// ERP 收料通知单（PUR_ReceiveBill）查询结果行：属性名即查询的字段名
    /// </summary>
    [Serializable]
    public class PurReceiveBillRes
    {
        /// <summary>单据编号</summary>
        public string FBillNo { get; set; }
        /// <summary>是否赠品</summary>
        public string FGiveAway { get; set; }
        /// <summary>实收数量</summary>
        public string FActReceiveQty { get; set; }
        /// <summary>物料编码</summary>
        public string FMaterialId__FNumber { get; set; }
        /// <summary>明细分录内码</summary>
        public string FDetailEntity_Fentryid { get; set; }
        /// <summary>明细关联的源单分录内码</summary>
        public string FDetailEntity_Link_FSId { get; set; }

        /// <summary>
        /// ERP 采购入库单（STK_InStock）查询结果行
        /// </summary>
        [Serializable]
        public class PuInStockBillRes
        {
            /// <summary>单据编号</summary>
            public string FBillNo { get; set; }
            /// <summary>明细分录内码</summary>
            public string FInStockEntry_Fentryid { get; set; }
            /// <summary>明细关联的源单分录内码</summary>
            public string FInStockEntry_Link_FSId { get; set; }
        }
    }
}
