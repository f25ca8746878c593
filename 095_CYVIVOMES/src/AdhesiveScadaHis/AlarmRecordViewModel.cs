/*
 * Describes one row of the feeder alarm history listing: machine code and name, alarm code, start,
 * end and duration. Every value is a string, mirroring the string fields of AlarmRecordItem, so
 * times and durations stay as text and are not parsed or checked as dates or numbers here. The
 * ConditionQueryType attribute ties this row type to AlarmRecordViewModelCriteria, whose Fetch
 * supplies the list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.MES.AdhesiveScadaHis
{
	/// <summary>
	/// 查询上料机警报历史记录对象的视图模型
	/// </summary>
	[Serializable]
	[RootEntity]
	[ConditionQueryType(typeof(AlarmRecordViewModelCriteria))]
	[Label("上料机警报历史记录")]
	public class AlarmRecordViewModel : ViewModel
	{
		#region 属性

		/// <summary>
		/// 机台号
		/// </summary>
		[Label("机台号")]
		public static readonly Property<string> AssetCodeProperty =
		  P<AlarmRecordViewModel>.Register(e => e.AssetCode);

		/// <summary>
		/// 机台名称
		/// </summary>
		[Label("机台名称")]
		public static readonly Property<string> DeviceNameProperty =
		  P<AlarmRecordViewModel>.Register(e => e.DeviceName);

		/// <summary>
		/// 警告编码
		/// </summary>
		[Label("警告编码")]
		public static readonly Property<string> AlarmCodeProperty =
		  P<AlarmRecordViewModel>.Register(e => e.AlarmCode);

		/// <summary>
		/// 开始时间
		/// </summary>
		[Label("开始时间")]
		public static readonly Property<string> StartTimeProperty =
		  P<AlarmRecordViewModel>.Register(e => e.StartTime);

		/// <summary>
		/// 结束时间
		/// </summary>
		[Label("结束时间")]
		public static readonly Property<string> EndTimeProperty =
		  P<AlarmRecordViewModel>.Register(e => e.EndTime);

		/// <summary>
		/// 持续时长
		/// </summary>
		[Label("持续时长")]
		public static readonly Property<string> InSecondsProperty =
		  P<AlarmRecordViewModel>.Register(e => e.InSeconds);

		#endregion

		#region 公共属性

		/// <summary>
		/// 机台号
		/// </summary>
		public string AssetCode
		{
			// AssetCode and DeviceName are kept separately, so a row carries both the machine code
			// and its name.
			get { return GetProperty(AssetCodeProperty); }
			set { SetProperty(AssetCodeProperty, value); }
		}

		/// <summary>
		/// 机台名称
		/// </summary>
		public string DeviceName
		{
			get { return GetProperty(DeviceNameProperty); }
			set { SetProperty(DeviceNameProperty, value); }
		}

		/// <summary>
		/// 警报编码
		/// </summary>
		public string AlarmCode
		{
			get { return GetProperty(AlarmCodeProperty); }
			set { SetProperty(AlarmCodeProperty, value); }
		}

		/// <summary>
		/// 开始时间
		/// </summary>
		public string StartTime
		{
			// The setter accepts any text, and nothing in this class checks the time format.
			// Ordering these values compares strings, not points in time.
			get { return GetProperty(StartTimeProperty); }
			set { SetProperty(StartTimeProperty, value); }
		}

		/// <summary>
		/// 结束时间
		/// </summary>
		public string EndTime
		{
			get { return GetProperty(EndTimeProperty); }
			set { SetProperty(EndTimeProperty, value); }
		}

		/// <summary>
		/// 持续时长
		/// </summary>
		public string InSeconds
		{
			// The duration is text too. Totals or averages need a numeric conversion first, and an
			// empty or non-numeric value would fail that conversion.
			get { return GetProperty(InSecondsProperty); }
			set { SetProperty(InSecondsProperty, value); }
		}
		#endregion
	}
}
