/*
 * Manuscript label kinds numbered 1 to 3, with no member for 0.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Manuscriptfiles
{
    public enum ManuscriptType
    {
        /// <summary>
        /// 底座标签
        /// </summary>
        [Label("底座标签")]
        BaseLabel = 1,

        /// <summary>
        /// 彩盒标签
        /// </summary>
        [Label("彩盒标签")]
        ColorBoxLabel = 2,

        /// <summary>
        /// 合格证
        /// </summary>
        [Label("合格证")]
        Certificate = 3,

        // 调用方使用的其他名称
        底座 = BaseLabel,
        /// <summary>
        /// Aliases share the numbers of the main members and compare equal to them, and ToString on
        /// such a value may return either name.
        /// </summary>
        外包装箱体 = ColorBoxLabel,
        ProductionCertificate = Certificate,
    }
}
