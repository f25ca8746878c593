using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 波次类型
	/// </summary>
	public enum WaveType
	{
        /// <summary>
		/// 波次分配
		/// </summary>
		[Label("波次分配")]
        WAVE_ASSIGN = 0,
        /// <summary>
		/// 波次拣货
		/// </summary>
		[Label("波次拣货")]
        WAVE_PICK = 1,
        /// <summary>
		/// 波次补货
		/// </summary>
		[Label("波次补货")]
        WAVE_REPLENISH = 2
    }
}
