using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 补货来源
	/// </summary>
	public enum ReplenishSource
	{
        /// <summary>
		/// 手动创建
		/// </summary>
		[Label("手动创建")]
        ManualCreated = 0,
        /// <summary>
		/// 两步补货单
		/// </summary>
		[Label("两步补货单")]
        TowReplenish = 1,
        /// <summary>
		/// 自动补货规则
		/// </summary>
		[Label("自动补货规则")]
        AutoRule = 2,
        /// <summary>
		/// 手动补货规则
		/// </summary>
		[Label("手动补货规则")]
        ManualRule = 3
    }
}
