using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 波次来源
	/// </summary>
	public enum WaveSource
	{
        /// <summary>
		/// 手动创建
		/// </summary>
		[Label("手动创建")]
        ManualCreated = 0,
        /// <summary>
		/// 自动波次规则
		/// </summary>
		[Label("自动波次规则")]
        AutoWaveRule = 1,
        /// <summary>
		/// 手动波次规则
		/// </summary>
		[Label("手动波次规则")]
        ManualWaveRule = 2
    }
}
