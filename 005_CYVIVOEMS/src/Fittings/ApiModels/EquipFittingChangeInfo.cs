using CYVIVO.EMS.Equipments.ApiModels;
using System;
using System.Collections.Generic;

namespace CYVIVO.EMS.Fittings.ApiModels
{
    /// <summary>
    /// 配件更换信息(原位更换)
    /// </summary>
    [Serializable]
    public class EquipFittingChangeInfo
    {
        /// <summary>
        /// 设备
        /// </summary>
        public EquipInfo EquipInfo { get; set; }

        /// <summary>
        /// 配件调换Id
        /// </summary>
        public double? FittingChangeId { get; set; }

        /// <summary>
        /// 更换明细
        /// </summary>
        public List<FittingChangeDetailInfo> Details { get; } = new List<FittingChangeDetailInfo>();
    }

    /// <summary>
    /// 配件更换详细
    /// </summary>
    [Serializable]
    public class FittingChangeDetailInfo
    {
        /// <summary>
        /// 明细Id
        /// </summary>
        public double DetailId { get; set; }

        /// <summary>
        /// 设备投入账编码
        /// </summary>
        public string EquipAccountCode { get; set; }

        /// <summary>
        /// 设备投入账单元
        /// </summary>
        public string EquipUnitCode { get; set; }

        /// <summary>
        /// 设备投入账单元名
        /// </summary>
        public string EquipUnitName { get; set; }

        /// <summary>
        /// 旧物料编码
        /// </summary>
        public string OriginalItemCode { get; set; }

        /// <summary>
        /// 旧物料名称
        /// </summary>
        public string OriginalItemName { get; set; }

        /// <summary>
        /// 旧序列号
        /// </summary>
        public string OriginalSn { get; set; }

        /// <summary>
        /// 新物料编码
        /// </summary>
        public string NewItemCode { get; set; }

        /// <summary>
        /// 新物料名称
        /// </summary>
        public string NewItemName { get; set; }

        /// <summary>
        /// 新序列号
        /// </summary>
        public string NewSn { get; set; }

        /// <summary>
        /// 更换时长
        /// </summary>
        public decimal UseTime { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal? Qty { get; set; }

        /// <summary>
        /// 更换原因
        /// </summary>
        public string Reason { get; set; }
    }
}
