using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 发运单查询来源
	/// </summary>
	public enum ShippingOrderCriteriaSource
	{
        /// <summary>
		/// 波次计划
		/// </summary>
		[Label("波次计划")]
        WavePlan = 0
    }
}
