using System;

namespace CYVIVO.ERPInterface.Common.Datas.OA
{
    /// <summary>
    /// Production notice update from OA, keyed by NotificationNo and OAID.
    /// </summary>
    [Serializable]
    public class ProdNoteData
    {
        /// <summary>
        /// 通知单号
        /// </summary>
        public string NotificationNo { get; set; }
        /// <summary>
        /// 草丝批次
        /// </summary>
        public string LawnCraft { get; set; }
        /// <summary>
        /// 草丝工艺
        /// </summary>
        public string GrassSilkCraft { get; set; }
        /// <summary>
        /// 平丝批次
        /// </summary>
        public string FlatLot { get; set; }
        /// <summary>
        /// 曲丝批次
        /// </summary>
        public string CurvedSilkLot { get; set; }
        /// <summary>
        /// 通知单状态
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// OA单号
        /// </summary>
        public string OAID { get; set; }

        /// <summary>
        /// 特殊合同号
        /// </summary>
        public string SpecialContract { get; set; }
    }
}
