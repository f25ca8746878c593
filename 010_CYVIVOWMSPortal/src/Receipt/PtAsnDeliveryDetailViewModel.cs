using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.Portal.Receipt
{
	/// <summary>
	/// ASN送货明细(门户)
	/// </summary>
	[System.Serializable]
    [Label("ASN送货明细(门户)")]
	[CYVIVO.RootEntity]
    public class PtAsnDeliveryDetailViewModel : AsnDeliveryDetailViewModel
	{
		#region 构造函数

		/// <summary>
		/// 构造函数
		/// </summary>
		public PtAsnDeliveryDetailViewModel()
		{

		}
		#endregion

	}
}
