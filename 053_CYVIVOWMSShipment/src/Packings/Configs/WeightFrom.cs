using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Packings.Configs
{
	/// <summary>
	/// 重量来源
	/// </summary>
	public enum WeightFrom
	{
        /// <summary>
		/// 自重
		/// </summary>
		[Label("自重")]
        SelfWeight = 0,
        /// <summary>
		/// 泡重
		/// </summary>
		[Label("泡重")]
        GrossWeight = 1,
    }
}
