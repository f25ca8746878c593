/*
 * Query criteria for alert logs with one optional filter, the Alerter reference; fetching hands
 * the whole criteria object to AlertController.QueryAlertLog and returns that list.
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
	[QueryEntity]
	[Label("预警日志查询")]
	public class AlertLogCriteria : Criteria
	{
		#region 关联属性

		/// <summary>
		/// 预警配置，Alerter关联属性
		/// </summary>
		[Label("预警配置")]
		public static readonly IRefIdProperty AlerterIdProperty = P<AlertLogCriteria>.RegisterRefId<double>( e => e.AlerterId, ReferenceType.Unassociated);
		/// <summary>
		/// Nullable, unlike the reference ids on Alerter itself, so the criteria can carry no
		/// alerter at all.
		/// </summary>
		public double? AlerterId
		{
			get { return (double?)GetRefNullableId(AlerterIdProperty); }
			set { SetRefNullableId(AlerterIdProperty, value); }
		}


		[Label("预警配置")]
		public static readonly RefEntityProperty<Alerter> AlerterProperty = P<AlertLogCriteria>.RegisterRef(e => e.Alerter, AlertLogCriteria.AlerterIdProperty);
		public Alerter Alerter
		{
			get { return GetRefEntity(AlerterProperty); }
			set { SetRefEntity(AlerterProperty,value); }
		}

		#endregion

		protected override EntityList Fetch()
		{
			// The controller is resolved from AppRuntime.Service on each call rather than held in
			// a field.
			return AppRuntime.Service.Resolve<AlertController>().QueryAlertLog(this);
		}
	}
}
