/*
 * Collects the filters for the adhesive application report: notice number, machine, loading date
 * range, preparation time in minutes and speed in metres per minute. Fetch hands the whole object
 * to AdhesiveScadaHisController.GetJiaoGuanData, so every property here reaches the controller
 * together. PreTime and RotaSpeed are non-nullable doubles, so unlike MachineId they have no null
 * state to mean that no value was given.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;

namespace CYVIVO.MES.AdhesiveScadaHis
{
	/// <summary>
	/// 查询背胶上胶量报表对象的视图模型
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("背胶上胶量报表查询")]
	public class JiaoGuanViewModelCriteria : Criteria
	{
		#region 构造函数
		public JiaoGuanViewModelCriteria() : base()
		{
						
		}
		#endregion

		#region 属性

		/// <summary>
		/// 通知单号
		/// </summary>
		[Label("通知单号")]
		public static readonly Property<string> ProductNoteNoProperty =
		  P<JiaoGuanViewModelCriteria>.Register(e => e.ProductNoteNo);

		/// <summary>
		/// 机台ID
		/// </summary>
		[Label("机台号")]
		public static readonly IRefIdProperty MachineIdProperty =
		  P<JiaoGuanViewModelCriteria>.RegisterRefId<double>(e => e.MachineId);

		/// <summary>
		/// 机台
		/// </summary>
		[Label("机台号")]
		public static readonly RefEntityProperty<WipResource> MachineProperty =
			P<JiaoGuanViewModelCriteria>.RegisterRef(e => e.Machine, MachineIdProperty);

		/// <summary>
		/// 上料时间
		/// </summary>
		[Label("上料时间")]
		public static readonly Property<DateRange> QueryDateProperty =
		  P<JiaoGuanViewModelCriteria>.Register(e => e.QueryDate);

		/// <summary>
		/// 上胶准备时间(min)
		/// </summary>
		[Label("上胶准备时间(min)")]
		public static readonly Property<double> PreTimeProperty =
		  P<JiaoGuanViewModelCriteria>.Register(e => e.PreTime);

		/// <summary>
		/// 背胶转速(米/分钟)
		/// </summary>
		[Label("背胶转速(米/分钟)")]
		public static readonly Property<double> RotaSpeedProperty =
		  P<JiaoGuanViewModelCriteria>.Register(e => e.RotaSpeed);

		#endregion

		#region 公共属性

		/// <summary>
		/// 通知单号
		/// </summary>
		public string ProductNoteNo
		{
			get { return GetProperty(ProductNoteNoProperty); }
			set { SetProperty(ProductNoteNoProperty, value); }
		}

		/// <summary>
		/// 机台ID
		/// </summary>
		public double? MachineId
		{
			// The nullable id is paired with Machine through RegisterRef. A null id means no
			// machine value is held for the filter.
			get { return (double?)GetRefNullableId(MachineIdProperty); }
			set { SetRefNullableId(MachineIdProperty, value); }
		}

		/// <summary>
		/// 机台
		/// </summary>
		public WipResource Machine
		{
			get { return GetRefEntity<WipResource>(MachineProperty); }
			set { SetRefEntity(MachineProperty, value); }
		}

		/// <summary>
		/// 上料时间
		/// </summary>
		public DateRange QueryDate
		{
			// The loading time is one DateRange value rather than two DateTime fields, so both
			// ends travel to the controller as a single value.
			get { return GetProperty(QueryDateProperty); }
			set { SetProperty(QueryDateProperty, value); }
		}

		/// <summary>
		/// 上胶准备时间(min)
		/// </summary>
		public double PreTime
		{
			// The unit is minutes, as the label states; for example, 30 means half an hour.
			get { return GetProperty(PreTimeProperty); }
			set { SetProperty(PreTimeProperty, value); }
		}

		/// <summary>
		/// 背胶转速(米/分钟)
		/// </summary>
		public double RotaSpeed
		{
			get { return GetProperty(RotaSpeedProperty); }
			set { SetProperty(RotaSpeedProperty, value); }
		}
		#endregion

		#region 查询

		/// <summary>
		/// Resolves the controller on every call, and this Serializable object keeps no reference
		/// to it.
		/// </summary>
		protected override EntityList Fetch()
		{
			var criteria = this;
			// 调用服务执行查询操作
			return AppRuntime.Service.Resolve<AdhesiveScadaHisController>().GetJiaoGuanData(criteria);
		}

		#endregion

	}
}
