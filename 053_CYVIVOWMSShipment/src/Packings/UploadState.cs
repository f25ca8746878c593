using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Packings
{
	/// <summary>
	/// 上传状态
	/// </summary>
	public enum UploadState
	{
        /// <summary>
		/// 待上传
		/// </summary>
		[Label("待上传")]
        Unprocessed = 0,
        /// <summary>
		/// 已上传
		/// </summary>
		[Label("已上传")]
        Processed = 1,
        /// <summary>
		/// 重传
		/// </summary>
		[Label("重传")]
        Retry = 2
    }
}
