/*
 * Models an other-outbound bill: a header on ErpInfoData with a list of detail lines, each giving
 * an item code, a quantity and a project number.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    /// <summary>
    /// 其他出库
    /// </summary>
    [Serializable]
    public class OtherOutSOData:ErpInfoData
    {
        public string DepotName { get; set; }
        /// <summary>
        /// Nullable, so a missing date stays null instead of becoming DateTime.MinValue.
        /// </summary>
        public DateTime? InputDate { get; set; }
        public string BillNo { get; set; }
        public string BillType { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new bill can be enumerated or filled without a null check.
        /// </summary>
        public List<OtherOutSODetailData> DeliverySampleList { get; set; } = new List<OtherOutSODetailData>();
    }

    /// <summary>
    /// 其他出库明细
    /// </summary>
    [Serializable]
    public class OtherOutSODetailData
    {
        public string ItemCode { get; set; }
        public decimal Num { get; set; }
        public string BillNo { get; set; }
        public string AppointProjectNo { get; set; }
    }
}
