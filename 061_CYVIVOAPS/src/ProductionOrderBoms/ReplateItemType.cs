using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProductionOrderBoms
{
    /// <summary>
    /// 替代件类型
    /// </summary>
    public enum ReplateItemType
    {
        /// <summary>
        /// 主料
        /// </summary>
        [Label("主料")]
        MainMaterial,
        /// <summary>
        /// 替代料
        /// </summary>
        [Label("替代料")]
        AlternativeMaterial,
        NotReplace = MainMaterial,
        ReplateType2 = AlternativeMaterial,
    }
}
