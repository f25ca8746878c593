using System;

namespace CYVIVO.EMS.Fittings.ApiModels
{
    /// <summary>
    /// 配件使用记录详细信息
    /// </summary>
    [Serializable]
    public class FittingRecordInfo
    {
        /// <summary>
        /// 配件使用记录ID
        /// </summary>
        public double? FittingChangeRecordId { get; set; }

        /// <summary>
        /// 配件ID
        /// </summary>
        public double? FittingId { get; set; }

        /// <summary>
        /// 设备投入账ID
        /// </summary>
        public double? EquipAccountId { get; set; }

        /// <summary>
        /// 设备投入账编码
        /// </summary>
        public string EquipAccountCode { get; set; }

        /// <summary>
        /// 设备投入账单元ID
        /// </summary>
        public double? AccountUnitId { get; set; }

        /// <summary>
        /// 设备投入账单元编码
        /// </summary>
        public string AccountUnitCode { get; set; }

        /// <summary>
        /// 设备投入账单元名
        /// </summary>
        public string AccountUnitName { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string FittingNo { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int Qty { get; set; }
    }
}
