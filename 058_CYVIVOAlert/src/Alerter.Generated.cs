/*
 * Persistent root entity for one alert configuration: a unique code and a name, an enable state,
 * two timing values in minutes, a base time, a required config text, a lazily loaded severity
 * list, and repeat-alert mode, time and content. It references one AlertPlug and one AlerterType,
 * each exposed both as a raw id and as a resolved entity. The NoReferencedRule classes watch those
 * id properties to refuse deleting a plug or type still in use, and AlertLogCriteria filters logs
 * by an Alerter reference.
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
	/// <summary>
	/// 预警配置,Entity类型
	/// </summary>
	[global::System.Serializable]
	[RootEntity]
	[CriteriaQuery]
	[Label("预警配置")]
	[DisplayMember("Code")]
	public class Alerter : DataEntity
	{
		/// <summary>
		/// New instances start with State set to Available, so a freshly created alerter is enabled
		/// unless a caller changes it.
		/// </summary>
		public Alerter()
			=> this.State = State.Available;

		#region 基本属性

		/// <summary>
		/// Code，Alerter默认基础属性
		/// </summary>
		[Required]
		[NotDuplicate]
		[MaxLength(80)]
		[Label("编码")]
		public static readonly Property<string> CodeProperty = P<Alerter>.Register( e => e.Code);
		/// <summary>
		/// Unique across alerters and capped at 80 characters; it is also the display member chosen
		/// by the class attribute.
		/// </summary>
		public string Code
		{
			get { return GetProperty(CodeProperty); }
			set { SetProperty(CodeProperty, value); }
		}


		/// <summary>
		/// Name，Alerter默认基础属性
		/// </summary>
		[Required]
		[MaxLength(80)]
		[Label("名称")]
		public static readonly Property<string> NameProperty = P<Alerter>.Register( e => e.Name);
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}


		/// <summary>
		/// State，Alerter默认基础属性
		/// </summary>
		[Label("启用状态")]
		public static readonly Property<State> StateProperty = P<Alerter>.Register( e => e.State);
		public State State
		{
			get { return GetProperty(StateProperty); }
			set { SetProperty(StateProperty, value); }
		}


		/// <summary>
		/// Remark，Alerter默认基础属性
		/// </summary>
		[MaxLength(400)]
		[Label("说明")]
		public static readonly Property<string> RemarkProperty = P<Alerter>.Register( e => e.Remark);
		public string Remark
		{
			get { return GetProperty(RemarkProperty); }
			set { SetProperty(RemarkProperty, value); }
		}


		/// <summary>
		/// 预警间隔，预警间隔
		/// </summary>
		[MinValue(0)]
		[Label("预警间隔(分钟)")]
		public static readonly Property<int> AlertIntervalProperty = P<Alerter>.Register( e => e.AlertInterval);
		/// <summary>
		/// Minutes, per its label; MinValue(0) rejects negative values, while zero passes
		/// validation.
		/// </summary>
		public int AlertInterval
		{
			get { return GetProperty(AlertIntervalProperty); }
			set { SetProperty(AlertIntervalProperty, value); }
		}


		/// <summary>
		/// 预警解除间隔，预警解除间隔
		/// </summary>
		[Label("预警解除生效时间(分钟)")]
		public static readonly Property<int> AlertRestoreTimeProperty = P<Alerter>.Register( e => e.AlertRestoreTime);
		/// <summary>
		/// Minutes, per its label; unlike AlertInterval it carries no MinValue, so validation
		/// accepts negative values.
		/// </summary>
		public int AlertRestoreTime
		{
			get { return GetProperty(AlertRestoreTimeProperty); }
			set { SetProperty(AlertRestoreTimeProperty, value); }
		}


		/// <summary>
		/// 上次预警时间，上次预警时间
		/// </summary>
		[Label("基准时间")]
		public static readonly Property<DateTime> AlertBaseTimeProperty = P<Alerter>.Register( e => e.AlertBaseTime);
		/// <summary>
		/// Its label calls it the base time; a plain DateTime with no validation attribute.
		/// </summary>
		public DateTime AlertBaseTime
		{
			get { return GetProperty(AlertBaseTimeProperty); }
			set { SetProperty(AlertBaseTimeProperty, value); }
		}


		/// <summary>
		/// 预警配置，预警配置
		/// </summary>
		[Required]
		[MaxLength(4000)]
		[Label("预警配置")]
		public static readonly Property<string> ConfigProperty = P<Alerter>.Register( e => e.Config);
		/// <summary>
		/// Required and capped at 4000 characters, the same length AlerterConfig gives its column.
		/// </summary>
		public string Config
		{
			get { return GetProperty(ConfigProperty); }
			set { SetProperty(ConfigProperty, value); }
		}


		/// <summary>
		/// 预警级别，预警级别
		/// </summary>
		[Label("严重程度")]
		public static readonly ListProperty<EntityList<Severity>> SeveritysProperty = P<Alerter>.RegisterList(e => e.Severitys);
		/// <summary>
		/// Loaded lazily on first read; there is no setter, so callers change the contents of the
		/// returned list rather than replace it.
		/// </summary>
		public CYVIVO.Domain.EntityList<Severity> Severitys
		{
			get { return this.GetLazyList(SeveritysProperty); }
		}

		#endregion

		#region 关联属性

		/// <summary>
		/// 预警模块，AlertPlug关联属性
		/// </summary>
		[Label("预警模块")]
		public static readonly IRefIdProperty AlertPlugIdProperty = P<Alerter>.RegisterRefId<double>( e => e.AlertPlugId, ReferenceType.Unassociated);
		/// <summary>
		/// Non-nullable, unlike AlertLogCriteria.AlerterId; AlertPlugNoReferencedRule watches this
		/// property to refuse deleting a plug still in use.
		/// </summary>
		public double AlertPlugId
		{
			get { return (double)GetRefId(AlertPlugIdProperty); }
			set { SetRefId(AlertPlugIdProperty, value); }
		}

		public static readonly RefEntityProperty<AlertPlug> AlertPlugProperty = P<Alerter>.RegisterRef(e => e.AlertPlug, Alerter.AlertPlugIdProperty);
		/// <summary>
		/// Resolves the AlertPlug whose id is held in AlertPlugIdProperty; both accessors work on
		/// that one reference.
		/// </summary>
		public AlertPlug AlertPlug
		{
			get { return GetRefEntity(AlertPlugProperty); }
			set { SetRefEntity(AlertPlugProperty,value); }
		}

		#endregion


		#region 关联属性

		/// <summary>
		/// 预警类型，AlerterType关联属性
		/// </summary>
		[Label("预警类型")]
		public static readonly IRefIdProperty AlerterTypeIdProperty = P<Alerter>.RegisterRefId<double>( e => e.AlerterTypeId, ReferenceType.Unassociated);
		/// <summary>
		/// Same id-plus-entity pattern as AlertPlugId; AlerterTypeNoReferencedRule watches this id
		/// when an AlerterType is deleted.
		/// </summary>
		public double AlerterTypeId
		{
			get { return (double)GetRefId(AlerterTypeIdProperty); }
			set { SetRefId(AlerterTypeIdProperty, value); }
		}

		public static readonly RefEntityProperty<AlerterType> AlerterTypeProperty = P<Alerter>.RegisterRef(e => e.AlerterType, Alerter.AlerterTypeIdProperty);
		public AlerterType AlerterType
		{
			get { return GetRefEntity(AlerterTypeProperty); }
			set { SetRefEntity(AlerterTypeProperty,value); }
		}

		#endregion


		#region 枚举属性

		/// <summary>
		/// 重复预警，重复预警
		/// </summary>
		[Label("重复预警")]
		public static readonly Property<AlerterRepeatEnum> AlerterRepeatProperty = P<Alerter>.Register( e => e.AlerterRepeat);
		public AlerterRepeatEnum AlerterRepeat
		{
			get { return GetProperty(AlerterRepeatProperty); }
			set { SetProperty(AlerterRepeatProperty, value); }
		}

		#endregion


		#region 基本属性

		/// <summary>
		/// 重复预警时间，重复预警时间
		/// </summary>
		[Label("重复预警时间")]
		public static readonly Property<DateTime> AlertRepeatTimeProperty = P<Alerter>.Register( e => e.AlertRepeatTime);
		public DateTime AlertRepeatTime
		{
			get { return GetProperty(AlertRepeatTimeProperty); }
			set { SetProperty(AlertRepeatTimeProperty, value); }
		}


		/// <summary>
		/// 重复预警内容，重复预警内容
		/// </summary>
		[Label("重复预警内容")]
		public static readonly Property<string> AlertRepeatContentProperty = P<Alerter>.Register( e => e.AlertRepeatContent);
		/// <summary>
		/// No MaxLength here, and AlerterConfig sizes its column as MAX, so validation places no
		/// cap on the content length.
		/// </summary>
		public string AlertRepeatContent
		{
			get { return GetProperty(AlertRepeatContentProperty); }
			set { SetProperty(AlertRepeatContentProperty, value); }
		}

		#endregion

	}
}
