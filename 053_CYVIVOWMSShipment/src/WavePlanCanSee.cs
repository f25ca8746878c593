using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 波次计划可见范围
	/// </summary>
	public enum WavePlanCanSee
	{
        /// <summary>
		/// 只有我
		/// </summary>
		[Label("只有我")]
        OnlyMe = 0,
        /// <summary>
		/// 所有人
		/// </summary>
		[Label("所有人")]
        Everyone = 1
    }
}
