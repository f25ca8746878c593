/*
 * Cut types valued 0 to 3. Each alias maps to one of the first three. CutTypeCategory is a
 * separate two-value enum with its own alias.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// '裁切类型'
    /// </summary>
    public enum CutType
    {
        [Label("正常裁切")]
        Normal,

        [Label("一步成型(裁切)")]
        OneStepCutting,


        [Label("一步成型(包装)")]
        OneStepPacking,

        /// <summary>
        /// The explicit 3 matches what declaration order would give, and it stays 3 even if the
        /// members above are reordered.
        /// </summary>
        [Label("客户判定")]
        客户判定 = 3,
        // 调用方的别名
        None = Normal, UnCut = Normal, Manual = Normal, Straight = Normal, SelectiveCut = Normal, Feedstock = Normal, Neat = Normal,
        PartReconditioning = OneStepCutting, LimmingBack = OneStepCutting, GluePatrolOneStepCut = OneStepCutting, NetCut = OneStepCutting,
        NegligibleWidthReconditioning = OneStepPacking, CutbackBack = OneStepPacking, GluePatrolThreeStepCut = OneStepPacking, SChang = OneStepPacking,
    }


    public enum CutTypeCategory
    {
        [Label("正常")]
        Normal,

        [Label("一步成型")]
        OneStep,
        // 调用方的别名
        SupMarket = OneStep,
    }
}
