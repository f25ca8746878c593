using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 播种站点分类
	/// </summary>
	public enum SowStationCategory
	{
        /// <summary>
		/// 平面
		/// </summary>
		[Label("平面")]
        PLANE = 0,
        /// <summary>
		/// 货架
		/// </summary>
		[Label("货架")]
        SHELVE = 1
    }
}
