/*
 * Describes one row of the adhesive application report: notice number, roll range, machine,
 * loading start and end time, preparation time and speed. The ConditionQueryType attribute links
 * this row type to JiaoGuanViewModelCriteria, whose Fetch produces the list through
 * AdhesiveScadaHisController. MachineId and Machine are registered as a pair, so the machine
 * appears both as a numeric id and as a WipResource entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;

namespace CYVIVO.MES.AdhesiveScadaHis
{
	/// <summary>
	/// 查询背胶上胶量报表对象的视图模型
	/// </summary>
	[Serializable]
	[RootEntity]
	[ConditionQueryType(typeof(JiaoGuanViewModelCriteria))]
	[Label("背胶上胶量报表")]
	public class JiaoGuanViewModel : ViewModel
	{
		#region 属性

		/// <summary>
		/// 通知单号
		/// </summary>
		[Label("通知单号")]
		public static readonly Property<string> ProductNoteNoProperty =
		  P<JiaoGuanViewModel>.Register(e => e.ProductNoteNo);

		/// <summary>
		/// 卷号段
		/// </summary>
		[Label("卷号段")]
		public static readonly Property<string> VolumeNoProperty =
		  P<JiaoGuanViewModel>.Register(e => e.VolumeNo);

		/// <summary>
		/// 机台ID
		/// </summary>
		[Label("机台号")]
		public static readonly IRefIdProperty MachineIdProperty =
		  P<JiaoGuanViewModel>.RegisterRefId<double>(e => e.MachineId);

		/// <summary>
		/// 机台
		/// </summary>
		[Label("机台号")]
		public static readonly RefEntityProperty<WipResource> MachineProperty =
			P<JiaoGuanViewModel>.RegisterRef(e => e.Machine, MachineIdProperty);

		/// <summary>
		/// 上料开始时间
		/// </summary>
		[Label("上料开始时间")]
		public static readonly Property<DateTime> BeginTimeProperty =
		  P<JiaoGuanViewModel>.Register(e => e.BeginTime);

		/// <summary>
		/// 上料结束时间
		/// </summary>
		[Label("上料结束时间")]
		public static readonly Property<DateTime> EndTimeProperty =
		  P<JiaoGuanViewModel>.Register(e => e.EndTime);

		/// <summary>
		/// 上胶准备时间
		/// </summary>
		[Label("上胶准备时间")]
		public static readonly Property<double> PreTimeProperty =
		  P<JiaoGuanViewModel>.Register(e => e.PreTime);

		/// <summary>
		/// 背胶转速
		/// </summary>
		[Label("背胶转速")]
		public static readonly Property<double> RotaSpeedProperty =
		  P<JiaoGuanViewModel>.Register(e => e.RotaSpeed);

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
		/// 卷号段
		/// </summary>
		public string VolumeNo
		{
			// The roll range is one string and is not split into first and last numbers here.
			get { return GetProperty(VolumeNoProperty); }
			set { SetProperty(VolumeNoProperty, value); }
		}

		/// <summary>
		/// 机台ID
		/// </summary>
		public double? MachineId
		{
			// The id is stored through the nullable accessor and cast back to double?, matching
			// the double type given to RegisterRefId. A row without a machine can therefore report
			// null instead of 0.
			get { return (double?)GetRefNullableId(MachineIdProperty); }
			set { SetRefNullableId(MachineIdProperty, value); }
		}

		/// <summary>
		/// 机台
		/// </summary>
		public WipResource Machine
		{
			// The entity reference is registered on MachineIdProperty, so Machine and MachineId
			// describe one link rather than two independent fields.
			get { return GetRefEntity<WipResource>(MachineProperty); }
			set { SetRefEntity(MachineProperty, value); }
		}

		/// <summary>
		/// 上料开始时间
		/// </summary>
		public DateTime BeginTime
		{
			// BeginTime and EndTime are non-nullable DateTime values, unlike the string times of
			// the detail and alarm rows. They can be compared or subtracted directly: 08:00 to
			// 09:30 gives a TimeSpan of 1.5 hours.
			get { return GetProperty(BeginTimeProperty); }
			set { SetProperty(BeginTimeProperty, value); }
		}

		/// <summary>
		/// 上料结束时间
		/// </summary>
		public DateTime EndTime
		{
			get { return GetProperty(EndTimeProperty); }
			set { SetProperty(EndTimeProperty, value); }
		}

		/// <summary>
		/// 上胶准备时间
		/// </summary>
		public double PreTime
		{
			// PreTime and RotaSpeed carry no unit in this class. The matching criteria labels give
			// minutes and metres per minute.
			get { return GetProperty(PreTimeProperty); }
			set { SetProperty(PreTimeProperty, value); }
		}

		/// <summary>
		/// 背胶转速
		/// </summary>
		public double RotaSpeed
		{
			get { return GetProperty(RotaSpeedProperty); }
			set { SetProperty(RotaSpeedProperty, value); }
		}
		#endregion
	}
}
