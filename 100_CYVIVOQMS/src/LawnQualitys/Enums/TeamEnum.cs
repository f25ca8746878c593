/*
 * Team or defect type for lawn quality figures: seven members numbered 0 to 6, each with a
 * Category equal to its own name. OverallFactory is the factory-wide entry, listed last.
 */
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.QMS.LawnQualitys.Enums
{
    [Label("团队/类型")]
    public enum TeamEnum
    {
        [Label("色差")]
        [Category("ColourDiff")]
        ColourDiff,
        [Label("打卷")]
        [Category("Batching")]
        Batching,
        [Label("掉草")]
        [Category("FallingGrass")]
        FallingGrass,
        [Label("草坪人为")]
        [Category("LawnArtificial")]
        LawnArtificial,
        [Label("其他人为")]
        [Category("OtherArtificial")]
        OtherArtificial,
        [Label("其他")]
        [Category("Other")]
        Other,
        [Label("工厂总体")]
        [Category("OverallFactory")]
        OverallFactory
    }
}
