using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes.Enum
{
    /// <summary>
    /// 喷丝板状态
    /// </summary>
    public enum SpinPlateState
    {
        /// <summary>
        /// 待安装
        /// </summary>
        [Label("待安装")]
        ToBeInstalled = 0,

        /// <summary>
        /// 已安装
        /// </summary>
        [Label("已安装")]
        Installed = 1,

        /// <summary>
        /// 已释放
        /// </summary>
        [Label("已释放")]
        Released = 2,
    }
}
