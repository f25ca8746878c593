/*
 * Defect quality type: 0 marks a bad defect and 1 an overkill defect.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Defects
{
    /// <summary>
    /// 质量类型_BQ(0:不良缺陷;1:过杀缺陷)
    /// </summary>
    public enum QualityType
    {
        [Label("不良缺陷")]
        Bad = 0,
        [Label("过杀缺陷")]
        Overkill = 1,
    }
}
