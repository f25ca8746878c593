/*
 * Query entity for the ASN delivery selection view; its Fetch resolves AsnService from the
 * application service container and passes the whole criteria object to
 * GetAsnDeliverySelectViewModels, returning that list.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.Portal.Receipt
{
	/// <summary>
	/// ASN送货明细选择视图查询
	/// </summary>
	[System.Serializable]
	[Label("ASN送货明细选择视图查询")]
	[CYVIVO.QueryEntity]
    public class PtAsnDeliverySelectViewModelCriteria : AsnDeliverySelectViewModelCriteria
	{
		#region 构造函数

		#endregion

		#region 方法



		#region 查询实现
		/// <summary>
		/// 查询实现
		/// </summary>
		/// <returns>查询结果</returns>
		protected override CYVIVO.Domain.EntityList Fetch()
		{
			return AppRuntime.Service.Resolve<AsnService>().GetAsnDeliverySelectViewModels(this);
		}
		#endregion




		#endregion
	}
}
