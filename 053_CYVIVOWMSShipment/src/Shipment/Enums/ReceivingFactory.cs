using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.Shipment.Enums
{
	/// <summary>
	/// 是否接收子公司工厂
	/// </summary>
	public enum ReceivingFactory
	{
		/// <summary>
		/// 1610子公司工厂(无货主)
		/// </summary>
		[Label("1610子公司工厂(无货主)")]
		Yes = 1,
		/// <summary>
		/// 1020母公司工厂(有货主)
		/// </summary>
		[Label("1020母公司工厂(有货主)")]
		No = 0
	}
}
