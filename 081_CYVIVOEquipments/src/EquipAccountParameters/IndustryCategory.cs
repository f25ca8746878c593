/*
 * Equipment industry categories. The numbering jumps from 3 to 99, so values are not contiguous
 * indexes.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.EquipAccountParameters
{
    /// <summary>
    /// 设备行业类别（设备台账导入时校验的可选值）
    /// </summary>
    public enum IndustryCategory
    {
        [Label("通用设备")]
        General = 1,

        [Label("专用设备")]
        Special = 2,

        [Label("模具")]
        Mold = 3,

        [Label("其他")]
        Other = 99,
    }
}
