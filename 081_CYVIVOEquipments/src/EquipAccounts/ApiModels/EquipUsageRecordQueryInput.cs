/*
 * Query input models: EdoQueryInput carries a keyword filter, and EquipTypeQueryInput inherits it
 * and adds a type string for filtering by equipment type.
 */
using System;

namespace CYVIVO.Equipments.EquipAccounts.ApiModels
{
    #region 设备类型使用记录版
    [Serializable]
    public class EdoQueryInput
    {
        /// <summary>
        /// 关键字
        /// </summary>
        public string Keyword { get; set; }
    }

    [Serializable]
    public class EquipTypeQueryInput : EdoQueryInput
    {
        /// <summary>
        /// 使用设备类型
        /// </summary>
        public string type { get; set; }
    }
    #endregion
}
