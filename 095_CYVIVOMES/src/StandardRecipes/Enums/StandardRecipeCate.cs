using CYVIVO.ObjectModel;

namespace CYVIVO.MES.StandardRecipes.Enums
{
    /// <summary>
    /// 标准配方类别（按工序代码）
    /// </summary>
    public enum StandardRecipeCate
    {
        /// <summary>
        /// QS
        /// </summary>
        [Label("QS")]
        QS = 0,

        /// <summary>
        /// ZS
        /// </summary>
        [Label("ZS")]
        ZS = 1,

        /// <summary>
        /// SJ
        /// </summary>
        [Label("SJ")]
        SJ = 2,

        /// <summary>
        /// SM
        /// </summary>
        [Label("SM")]
        SM = 3,

        /// <summary>
        /// ML
        /// </summary>
        [Label("ML")]
        ML = 4,

        /// <summary>
        /// P
        /// </summary>
        [Label("P")]
        P = 5,

        /// <summary>
        /// JS
        /// </summary>
        [Label("JS")]
        JS = 6,

        /// <summary>
        /// SCL
        /// </summary>
        [Label("SCL")]
        SCL = 7,

        /// <summary>
        /// MESH
        /// </summary>
        [Label("MESH")]
        MESH = 8,
    }
}
