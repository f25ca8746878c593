using System;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.Portal.PO
{
	/// <model>
	///   <entity name="PtCreateAsnViewModel" baseType="CreateAsnViewModel" label="创建ASN单" rootEntity="true">
	/// 	</entity>
	/// </model>
	[Serializable]
	[RootEntity]
	[Label("创建ASN单")]
	public class PtCreateAsnViewModel : CreateAsnViewModel
	{
		#region 构造方法
		/// <summary>
		/// 构造方法
		/// </summary>
		public PtCreateAsnViewModel()
			: base()
		{ }
		#endregion

	}
}
