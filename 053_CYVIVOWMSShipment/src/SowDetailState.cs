using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 播种明细状态
	/// </summary>
	public enum SowDetailState
	{
        /// <summary>
		/// 正常
		/// </summary>
		[Label("正常")]
        Normal = 0,
        /// <summary>
		/// 修改
		/// </summary>
		[Label("修改")]
        Edited = 1,
        /// <summary>
		/// 取消
		/// </summary>
		[Label("取消")]
        Cancel = 2
    }
}
