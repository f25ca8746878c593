using System;

namespace CYVIVO.EventMessages.EMS.EquipAccount
{
    /// <summary>
    /// One mould life entry; Qty is decimal and counts toward the mould's usage.
    /// </summary>
    [Serializable]
    public class MoldLifeInfo
    {
        /// <summary>
        /// 供应商Id
        /// </summary>
        public double SupplierId { get; set; }

        /// <summary>
        /// 单据编码
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}
