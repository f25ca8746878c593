using CYVIVO.ObjectModel;

namespace CYVIVO.Web.QMS.RolledChecks.Enums
{
    /// <summary>
    /// 某周检验类型
    /// </summary>
    public enum RolledCheckType
    {
        /// <summary>
        /// 常规
        /// </summary>
        [Label("常规")]
        Standard = 0,
        /// <summary>
        /// 重跑
        /// </summary>
        [Label("重跑")]
        ReRun = 1,
        [Label("背胶检验")]
        BackGlueCheck = 2,
        [Label("猫丝检验")]
        CatSilkCheck = 3
    }
}
