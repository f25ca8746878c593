/*
 * Lists three disposal scenarios, ReworkRepair, ExtraPumping and Compromise, valued 0 to 2.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 处置场景
    /// </summary>
    public enum DealScenariosEnum
    {
        [Label("返工返修")]
        ReworkRepair,

        [Label("加抽")]
        ExtraPumping,

        [Label("让步")]
        Compromise,
    }
}
