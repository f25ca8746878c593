using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// 上传方式
    /// </summary>
    public enum UploadBehavior
    {
        /// <summary>
        /// 同步上传
        /// </summary>
        [Label("同步上传")]
        Synchronize = 0,

        /// <summary>
        /// 异步上传
        /// </summary>
        [Label("异步上传")]
        Asynchronous = 1,
        // 调用方使用的值
        DisabledAll = 2,
    }
}
