using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.Portal.Receipt
{
	/// <summary>
	/// ASN送货明细选择视图
	/// </summary>
	[System.Serializable]
    [Label("ASN送货明细选择视图")]
	[CYVIVO.RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(CYVIVO.WMS.Portal.Receipt.PtAsnDeliverySelectViewModelCriteria))]
    public class PtAsnDeliverySelectViewModel : AsnDeliverySelectViewModel
	{
		#region 构造函数

		/// <summary>
		/// 构造函数
		/// </summary>
		public PtAsnDeliverySelectViewModel()
		{

		}
		#endregion

	}
}
