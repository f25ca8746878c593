using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Enums
{
    /// <summary>
    /// 品质等级
    /// </summary>
    public enum QualityLevel
    {
        /// <summary>
        /// A级
        /// </summary>
        [Label("A")]
        A = 10,
        /// <summary>
        /// B级
        /// </summary>
        [Label("B")]
        B = 20,
        /// <summary>
        /// C级
        /// </summary>
        [Label("C")]
        C = 30,
        /// <summary>
        /// D级
        /// </summary>
        [Label("D")]
        D = 40,
        // 调用方使用的值
        Good = 41,
    }
}
