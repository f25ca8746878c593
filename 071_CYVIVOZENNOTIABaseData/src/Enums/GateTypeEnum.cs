/*
 * Gate direction: InStoage is inbound at 0, OutStoage is outbound at 1.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 门类型枚举
    /// </summary>
    public enum GateTypeEnum
    {
        [Label("入库")]
        InStoage,

        [Label("出库")]
        OutStoage,
    }
}
