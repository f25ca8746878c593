/*
 * Defines the two rule kinds that hang off a scheme project detail: a sort rule (sequence,
 * property name, ascending flag) and a filter rule (sequence, property name, target value, logical
 * type and operator). Both are child entities with a parent reference to SchemeProjectDetail
 * through a double id. Each has a config class that maps it to its own table with all properties
 * and turns on phantoms. SchemeProjectModel copies these rules into editable models, ordered by
 * Seq, and builds new ones from those models.
 */
using CYVIVO.APS.Common.Expressions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.SchemeProjects
{
	/// <summary>排序规则
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("排序规则")]
	public class ProjectSortRule : DataEntity
	{
		/// <summary>
		/// Orders the sort rules within one detail; SchemeProjectModel sorts by this value when it
		/// builds the editable model.
		/// </summary>
		[Label("序号")]
		public static readonly Property<int> SeqProperty = P<ProjectSortRule>.Register(e => e.Seq);
		public int Seq
		{
			get { return GetProperty(SeqProperty); }
			set { SetProperty(SeqProperty, value); }
		}

		/// <summary>
		/// Name of the field to sort by, held as a plain string.
		/// </summary>
		[Label("属性名")]
		public static readonly Property<string> PropertyProperty = P<ProjectSortRule>.Register(e => e.Property);
		public string Property
		{
			get { return GetProperty(PropertyProperty); }
			set { SetProperty(PropertyProperty, value); }
		}

		/// <summary>
		/// True sorts ascending, false descending.
		/// </summary>
		[Label("升序")]
		public static readonly Property<bool> IsAscProperty = P<ProjectSortRule>.Register(e => e.IsAsc);
		public bool IsAsc
		{
			get { return GetProperty(IsAscProperty); }
			set { SetProperty(IsAscProperty, value); }
		}

		/// <summary>
		/// ReferenceType.Parent makes the owning detail the parent of this rule; the id is
		/// non-nullable and is cast from the stored value to double.
		/// </summary>
		public static readonly IRefIdProperty SchemeProjectDetailIdProperty = P<ProjectSortRule>.RegisterRefId(e => e.SchemeProjectDetailId, ReferenceType.Parent);
		public double SchemeProjectDetailId { get { return (Double)GetRefId(SchemeProjectDetailIdProperty); } set { SetRefId(SchemeProjectDetailIdProperty, value); } }

		/// <summary>
		/// Entity view of the same parent link, sharing SchemeProjectDetailIdProperty with the id
		/// above.
		/// </summary>
		public static readonly RefEntityProperty<SchemeProjectDetail> SchemeProjectDetailProperty = P<ProjectSortRule>.RegisterRef(e => e.SchemeProjectDetail, SchemeProjectDetailIdProperty);
		public SchemeProjectDetail SchemeProjectDetail { get { return GetRefEntity(SchemeProjectDetailProperty); } set { SetRefEntity(SchemeProjectDetailProperty, value); } }
	}

	/// <summary>
	/// Maps sort rules to table APS_PROJECT_SORT_RULE with every registered property as a column,
	/// and enables phantom support for the entity.
	/// </summary>
	internal class ProjectSortRuleConfig : EntityConfig<ProjectSortRule>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("APS_PROJECT_SORT_RULE").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}

	/// <summary>过滤规则
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("过滤规则")]
	public class ProjectWhereRule : DataEntity
	{
		/// <summary>
		/// Orders the filter conditions within one detail, in the same way Seq orders sort rules.
		/// </summary>
		[Label("序号")]
		public static readonly Property<int> SeqProperty = P<ProjectWhereRule>.Register(e => e.Seq);
		public int Seq
		{
			get { return GetProperty(SeqProperty); }
			set { SetProperty(SeqProperty, value); }
		}

		[Label("属性名")]
		public static readonly Property<string> PropertyProperty = P<ProjectWhereRule>.Register(e => e.Property);
		public string Property
		{
			get { return GetProperty(PropertyProperty); }
			set { SetProperty(PropertyProperty, value); }
		}

		/// <summary>
		/// Value the named property is compared against, stored as text whatever the property's
		/// type.
		/// </summary>
		[Label("目标值")]
		public static readonly Property<string> TargetValueProperty = P<ProjectWhereRule>.Register(e => e.TargetValue);
		public string TargetValue
		{
			get { return GetProperty(TargetValueProperty); }
			set { SetProperty(TargetValueProperty, value); }
		}

		[Label("逻辑")]
		public static readonly Property<LogicalType> LogicalTypeProperty = P<ProjectWhereRule>.Register(e => e.LogicalType);
		public LogicalType LogicalType
		{
			get { return GetProperty(LogicalTypeProperty); }
			set { SetProperty(LogicalTypeProperty, value); }
		}

		/// <summary>
		/// Comparison applied between the property and TargetValue, with LogicalType carried
		/// alongside it for each condition.
		/// </summary>
		[Label("运算符")]
		public static readonly Property<OperatorType> OperatorTypeProperty = P<ProjectWhereRule>.Register(e => e.OperatorType);
		public OperatorType OperatorType
		{
			get { return GetProperty(OperatorTypeProperty); }
			set { SetProperty(OperatorTypeProperty, value); }
		}

		/// <summary>
		/// Same parent link as on the sort rule, so both rule kinds belong to a single
		/// SchemeProjectDetail.
		/// </summary>
		public static readonly IRefIdProperty SchemeProjectDetailIdProperty = P<ProjectWhereRule>.RegisterRefId(e => e.SchemeProjectDetailId, ReferenceType.Parent);
		public double SchemeProjectDetailId { get { return (Double)GetRefId(SchemeProjectDetailIdProperty); } set { SetRefId(SchemeProjectDetailIdProperty, value); } }

		public static readonly RefEntityProperty<SchemeProjectDetail> SchemeProjectDetailProperty = P<ProjectWhereRule>.RegisterRef(e => e.SchemeProjectDetail, SchemeProjectDetailIdProperty);
		public SchemeProjectDetail SchemeProjectDetail { get { return GetRefEntity(SchemeProjectDetailProperty); } set { SetRefEntity(SchemeProjectDetailProperty, value); } }
	}

	/// <summary>
	/// Same mapping pattern as the sort rule, to table APS_PROJECT_WHERE_RULE with phantoms
	/// enabled.
	/// </summary>
	internal class ProjectWhereRuleConfig : EntityConfig<ProjectWhereRule>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("APS_PROJECT_WHERE_RULE").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
