using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 播种粒度
	/// </summary>
	public enum SowFineness
	{
        /// <summary>
		/// 按发运单
		/// </summary>
		[Label("按发运单")]
        ByShippingOrder = 0,
        /// <summary>
		/// 按收货人
		/// </summary>
		[Label("按收货人")]
        ByReceiver = 1,
        /// <summary>
		/// 按承运人
		/// </summary>
		[Label("按承运人")]
        ByCarrier = 2
    }
}
