using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Enums
{
    /// <summary>
    /// 异色等级
    /// </summary>
    public enum DifColorLevel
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
        /// B-级
        /// </summary>
        [Label("B-")]
        Bm = 25,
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
        Minor = 41,
    }
}
