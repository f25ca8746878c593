/*
 * View model holding a single string of external receiver addresses, labelled as mail addresses;
 * it shares the property name ExternalReceivers with Pusher but declares it separately.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Alert
{
	[global::System.Serializable]
	[RootEntity]
	[Label("外部人员视图")]
	public class ExternalReceiverViewModel : ViewModel
	{
		#region 基本属性

		/// <summary>
		/// 邮箱，ExternalReceiverViewModel默认基础属性
		/// </summary>
		[Label("邮箱地址")]
		public static readonly Property<string> ExternalReceiversProperty = P<ExternalReceiverViewModel>.Register( e => e.ExternalReceivers);
		public string ExternalReceivers
		{
			get { return GetProperty(ExternalReceiversProperty); }
			set { SetProperty(ExternalReceiversProperty, value); }
		}
		#endregion
	}
}
