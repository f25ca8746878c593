using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 播种状态
	/// </summary>
	public enum SowState
	{
        /// <summary>
		/// 未播种
		/// </summary>
		[Label("未播种")]
        UnSowing = 0,
        /// <summary>
		/// 部分播种
		/// </summary>
		[Label("部分播种")]
        PartSowing = 1,
        /// <summary>
		/// 已播种
		/// </summary>
		[Label("已播种")]
        Sowed = 2
    }
}
