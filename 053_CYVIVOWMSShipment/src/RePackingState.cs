using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 装箱状态
	/// </summary>
	[Label("装箱状态")]
	public enum RePackingState
	{
        /// <summary>
		/// 未装箱
		/// </summary>
		[Label("未装箱")]
        NoPacking = 0,
        /// <summary>
		/// 部分装箱
		/// </summary>
		[Label("部分装箱")]
        RePacking = 1,
        /// <summary>
		/// 全部装箱
		/// </summary>
		[Label("全部装箱")]
        RePacked = 2
    }
}
