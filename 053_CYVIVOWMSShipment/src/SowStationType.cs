using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 播种站点类型
	/// </summary>
	public enum SowStationType
	{
        /// <summary>
		/// 固定
		/// </summary>
		[Label("固定")]
        FIX = 0,
        /// <summary>
		/// 移动
		/// </summary>
		[Label("移动")]
        MOVE = 1
    }
}
