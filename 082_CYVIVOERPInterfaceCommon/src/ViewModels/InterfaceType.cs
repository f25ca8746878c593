using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.ViewModels
{
    /// <summary>
    /// 接口类型
    /// </summary>
    public enum InterfaceType
    {
        /// <summary>
        /// 下载
        /// </summary>
        [Label("下载")] Download=0,
        /// <summary>
        /// 上传
        /// </summary>
        [Label("上传")] Upload=1
    }
}
