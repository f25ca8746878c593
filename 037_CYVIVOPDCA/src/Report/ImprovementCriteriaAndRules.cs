/*
 * Supports improvement bills: it defines a container for a bill with its corrective measures, a
 * paged query criteria object, a printable export, and a set of property validation rules. The
 * criteria object holds filter values in registered managed properties, and its Fetch passes the
 * whole object and its paging info to ImprovementController. The printable extends the base list
 * of field names and the base data string in the same order, so names and values stay aligned.
 * Each validation rule combines state, submission, manual-build and source conditions with AND,
 * and reports a broken description only when every condition holds.
 */
#pragma warning disable

namespace CYVIVO.PDCA.Report
{
	using CYVIVO.Common.Prints;
	using System;
	using System.Collections.Generic;
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.Domain.Validation;
	using CYVIVO.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using Items;
	using CYVIVO.MetaModel;
    using CYVIVO.Core.Inspections;

	/// <summary>
	/// 改善单: 改善清单整改和效果验证时使用的信息
	/// </summary>
	[Serializable]
	public class ImproveMeasuresInfo
	{
		/// <summary>
		/// 改善单
		/// </summary>
		public Improvement Improvement { get; set; }

		/// <summary>
		/// 整改措施
		/// </summary>
		public EntityList<ImproveMeasures> ImproveMeasuresList { get; set; }

		/// <summary>
		/// 是否本人全部确认
		/// </summary>
        public bool IsAllConfirmSelf { get; set; }
	}

	/// <summary>
	/// 改善清单查询实体
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("改善清单查询实体")]
	public class ImprovementCriteria : Criteria
	{
		/// <summary>
		/// 改善单号
		/// </summary>
		[Label("改善单号")]
		public static readonly Property<string> CorrectionNoProperty = P<ImprovementCriteria>.Register(e => e.CorrectionNo);

		/// <summary>
		/// 检验单号
		/// </summary>
		[Label("检验单号")]
		public static readonly Property<string> InspectionNoProperty = P<ImprovementCriteria>.Register(e => e.InspectionNo);

		/// <summary>
		/// 产品编码
		/// </summary>
		[Label("产品编码")]
		public static readonly IRefIdProperty ProductIdProperty = P<ImprovementCriteria>.RegisterRefId(e => e.ProductId, ReferenceType.Strong);
		/// <summary>
		/// 产品编码
		/// </summary>
		public static readonly RefEntityProperty<Item> ProductProperty = P<ImprovementCriteria>.RegisterRef(e => e.Product, ProductIdProperty);

		/// <summary>
		/// 产品名称
		/// </summary>
		[Label("产品名称")]
		public static readonly Property<string> ProductNameProperty = P<ImprovementCriteria>.Register(e => e.ProductName);

		/// <summary>
		/// 质量分类编码
		/// </summary>
		[Label("质量分类编码")]
		public static readonly IRefIdProperty QualityCategoryIdProperty = P<ImprovementCriteria>.RegisterRefId(e => e.QualityCategoryId, ReferenceType.Strong);
		/// <summary>
		/// 质量分类编码
		/// </summary>
		public static readonly RefEntityProperty<QualityCategory> QualityCategoryProperty = P<ImprovementCriteria>.RegisterRef(e => e.QualityCategory, QualityCategoryIdProperty);

		/// <summary>
		/// 质量分类名称
		/// </summary>
		[Label("质量分类名称")]
		public static readonly Property<string> QualityCategoryNameProperty = P<ImprovementCriteria>.Register(e => e.QualityCategoryName);

		/// <summary>
		/// 问题描述
		/// </summary>
		[Label("问题描述")]
		public static readonly Property<string> DefectDescriptionProperty = P<ImprovementCriteria>.Register(e => e.DefectDescription);

		/// <summary>
		/// 缺陷代码描述
		/// </summary>
		[Label("缺陷代码描述")]
		public static readonly Property<string> DefectDescription1Property = P<ImprovementCriteria>.Register(e => e.DefectDescription1);

		/// <summary>
		/// 问题等级
		/// </summary>
		[Label("问题等级")]
		public static readonly Property<string> DefectLevelProperty = P<ImprovementCriteria>.Register(e => e.DefectLevel);

		/// <summary>
		/// 改善状态
		/// </summary>
		[Label("改善状态")]
		public static readonly Property<Common.BillState?> StateProperty = P<ImprovementCriteria>.Register(e => e.State);

		/// <summary>
		/// 问题来源
		/// </summary>
		[Label("问题来源")]
		public static readonly Property<Common.ProblemSource?> SourceProperty = P<ImprovementCriteria>.Register(e => e.Source);

		/// <summary>
		/// 问题发起人
		/// </summary>
		[Label("发起人")]
		public static readonly Property<string> InitiatorNameProperty = P<ImprovementCriteria>.Register(e => e.InitiatorName);

		/// <summary>
		/// 问题整改验证人
		/// </summary>
		[Label("执行验证人")]
		public static readonly Property<string> MeasureVerifiersProperty = P<ImprovementCriteria>.Register(e => e.MeasureVerifiers);

		/// <summary>
		/// 问题效果验证人
		/// </summary>
		[Label("效果验证人")]
		public static readonly Property<string> EffectVerifierNameProperty = P<ImprovementCriteria>.Register(e => e.EffectVerifierName);

		/// <summary>
		/// 制单时间
		/// </summary>
		[Label("制单时间")]
		public static readonly Property<DateRange> MakingDateProperty = P<ImprovementCriteria>.Register(e => e.MakingDate);

		/// <summary>
		/// A new query object starts with a making-date filter already set, so a caller that
		/// changes no fields still gets a date-bounded query rather than an open one.
		/// </summary>
		public ImprovementCriteria()
		{
			// The filter covers the current month and compares only the date part, so time-of-day
			// is ignored at both ends of the range.
			this.MakingDate = new DateRange
			{
				DateTimePart = DateTimePart.Date,
				DateRangeType = DateRangeType.CurrentMonth,
			};
		}

		/// <summary>
		/// 改善单号
		/// </summary>
		public string CorrectionNo
		{
			get { return GetProperty(CorrectionNoProperty); }
			set { this.SetProperty(CorrectionNoProperty, value); }
		}
		/// <summary>
		/// 检验单号
		/// </summary>
		public string InspectionNo
		{
			get { return GetProperty(InspectionNoProperty); }
			set { this.SetProperty(InspectionNoProperty, value); }
		}
		/// <summary>
		/// 产品编码
		/// </summary>
		public double? ProductId
		{
			// The reference id is read through ProductIdProperty and cast to double?, so null
			// means no product is selected.
			get { return (double?)GetRefNullableId(ProductIdProperty); }
			set { this.SetRefNullableId(ProductIdProperty, value); }
		}
		/// <summary>
		/// 产品编码
		/// </summary>
		public Item Product
		{
			get { return this.GetRefEntity(ProductProperty); }
			set { this.SetRefEntity(ProductProperty, value); }
		}

		/// <summary>
		/// 产品名称
		/// </summary>
		public string ProductName
		{
			get { return GetProperty(ProductNameProperty); }
			set { this.SetProperty(ProductNameProperty, value); }
		}
		/// <summary>
		/// 质量分类编码
		/// </summary>
		public double? QualityCategoryId
		{
			// Uses the same pattern as ProductId: the reference id is read through its registered
			// id property, and null means no quality category is selected.
			get { return (double?)GetRefNullableId(QualityCategoryIdProperty); }
			set { this.SetRefNullableId(QualityCategoryIdProperty, value); }
		}
		/// <summary>
		/// 质量分类编码
		/// </summary>
		public QualityCategory QualityCategory
		{
			get { return this.GetRefEntity(QualityCategoryProperty); }
			set { this.SetRefEntity(QualityCategoryProperty, value); }
		}

		/// <summary>
		/// 质量分类名称
		/// </summary>
		public string QualityCategoryName
		{
			get { return GetProperty(QualityCategoryNameProperty); }
			set { this.SetProperty(QualityCategoryNameProperty, value); }
		}

		/// <summary>
		/// 问题描述
		/// </summary>
		public string DefectDescription
		{
			get { return GetProperty(DefectDescriptionProperty); }
			set { this.SetProperty(DefectDescriptionProperty, value); }
		}

		/// <summary>
		/// 缺陷代码描述
		/// </summary>
		public string DefectDescription1
		{
			get { return GetProperty(DefectDescription1Property); }
			set { this.SetProperty(DefectDescription1Property, value); }
		}

		/// <summary>
		/// 问题等级
		/// </summary>
		public string DefectLevel
		{
			get { return GetProperty(DefectLevelProperty); }
			set { this.SetProperty(DefectLevelProperty, value); }
		}

		/// <summary>
		/// 改善状态
		/// </summary>
		public Common.BillState? State
		{
			get { return GetProperty(StateProperty); }
			set { this.SetProperty(StateProperty, value); }
		}

		/// <summary>
		/// 问题来源
		/// </summary>
		public Common.ProblemSource? Source
		{
			get { return GetProperty(SourceProperty); }
			set { this.SetProperty(SourceProperty, value); }
		}

		/// <summary>
		/// 问题发起人
		/// </summary>
		public string InitiatorName
		{
			get { return GetProperty(InitiatorNameProperty); }
			set { this.SetProperty(InitiatorNameProperty, value); }
		}

		/// <summary>
		/// 问题整改验证人
		/// </summary>
		public string MeasureVerifiers
		{
			get { return GetProperty(MeasureVerifiersProperty); }
			set { this.SetProperty(MeasureVerifiersProperty, value); }
		}

		/// <summary>
		/// 问题效果验证人
		/// </summary>
		public string EffectVerifierName
		{
			get { return GetProperty(EffectVerifierNameProperty); }
			set { this.SetProperty(EffectVerifierNameProperty, value); }
		}

		/// <summary>
		/// 制单时间
		/// </summary>
		public DateRange MakingDate
		{
			get { return GetProperty(MakingDateProperty); }
			set { this.SetProperty(MakingDateProperty, value); }
		}

		/// <summary>
		/// 获取改善清单
		/// </summary>
		/// <returns></returns>
		protected override EntityList Fetch()
		{
			// The controller is resolved from the service container on every fetch. The criteria
			// object itself is passed as the filter together with its PagingInfo, so paging is
			// applied by GetImprovementList, not here.
			return AppRuntime.Service.Resolve<ImprovementController>().GetImprovementList(this, this.PagingInfo);
		}
	}

	/// <summary>
	/// 改善清单打印
	/// </summary>
	[DisplayName("改善清单打印")]
	public class ImprovementPrintable : BillPrintable<Improvement>
	{
		/// <summary>
		/// 获取属性
		/// </summary>
		/// <param name="type">类型</param>
		/// <returns>属性集</returns>
		public override IEnumerable<string> GetPropertys(Type type = null)
		{
			// The base list is copied into a List so extra column names can be appended for the
			// specific type being printed.
			var result = base.GetPropertys(type).ToList();
			if (type == typeof(Improvement))
			{
				// The order of these eight names must match the order of the eight values
				// ConverterData appends for an Improvement. For example, ProductCode pairs with
				// Product?.Code and ShopName with WorkShop?.Name. Reordering or adding a name on
				// only one side shifts every later column.
				result.Add("ProductCode");
				result.Add("ProductName");
				result.Add("ShopName");
				result.Add("LineName");
				result.Add("WorkGroupName");
				result.Add("CustomerName");
				result.Add("VendorName");
                result.Add("EffectVerifierName");
			}

			// A type is matched by exact equality, so a subclass of Problem or of the other types
			// gets only the base columns.
			if (type == typeof(Problem))
			{
				result.Add("DefectName");
			}

            if (type == typeof(SignatureInfo))
            {
                result.Add("SignerName");
            }

            if (type == typeof(ReasonAnalysis))
            {
                result.Add("AnalysitName");
            }

            return result;
		}

		/// <summary>
		/// 把数据转换成字符串
		/// </summary>
		/// <param name="data">数据</param>
		/// <returns>字符串</returns>
		public override string ConverterData(object data)
		{
			// Each branch below appends values after the base string, each followed by Separator,
			// to mirror the names that GetPropertys adds for the same type.
			string result = base.ConverterData(data);
			if (data is Improvement)
			{
				var improvement = data as Improvement;
				// The null-conditional reads turn a missing reference into an empty field:
				// string.Concat treats null as empty. So an Improvement with no Supplier still
				// emits its separator and keeps the columns aligned.
				result += string.Concat(improvement.Product?.Code, this.Separator, improvement.Product?.Name, this.Separator, improvement.WorkShop?.Name,
					this.Separator, improvement.Line?.Name, this.Separator, improvement.WorkGroup?.Name, this.Separator, improvement.Customer?.Name,
					this.Separator, improvement.Supplier?.Name, this.Separator, improvement.EffectVerifier?.Name, this.Separator);
			}

			if (data is Problem)
			{
				var problem = data as Problem;
				// Adding null to a string yields the string, so a Problem without a Defect
				// contributes only the separator.
				result += problem.Defect?.Description + this.Separator;
			}

			if (data is SignatureInfo)
			{
				var signature = data as SignatureInfo;
				// A SignatureInfo without a Signer contributes only the separator, keeping the
				// single signer column in place.
				result += signature.Signer?.Name + this.Separator;
			}

			if (data is ReasonAnalysis)
			{
				var reasonAnalysis = data as ReasonAnalysis;
				// A ReasonAnalysis without an Analysit contributes only the separator, matching
				// the AnalysitName column.
				result += reasonAnalysis.Analysit?.Name + this.Separator;
			}

			return result;
		}
	}

	/// <summary>
	/// 改善清单产品编码非空验证
	/// </summary>
	[DisplayName("改善清单产品编码非空验证")]
	[Description("产品编码 不能为空")]
	public class ImprovementProduct : PropertyRule<Improvement>
	{
		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => Improvement.ProductIdProperty;

		/// <summary>
		/// 验证
		/// </summary>
		/// <param name="entity">实体</param>
		/// <param name="e">事件</param>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			// The rule attaches to ProductIdProperty. Its message is set only when every condition
			// below is true, so failing any one leaves the entity valid for this rule.
			var improvement = entity as Improvement;
			// Only bills in the Submit or ReasonAnalysis state are checked.
			var right = improvement.State == Common.BillState.Submit
			            || improvement.State == Common.BillState.ReasonAnalysis;
			right = right && improvement.IsManuallyBuild;
			right = right && improvement.IsSubmit;
			// Management-sourced bills and bills whose source bill is a vendor inspection are
			// exempt. For example, a manually built, submitted bill in Submit state from source
			// IQC with no ProductId is reported as invalid.
			right = right && improvement.Source != Common.ProblemSource.Management;
			right = right && improvement.SourceBillType != InspectionType.Vendor;
			// This is the final test: the product id must be missing for the rule to fire.
			right = right && !improvement.ProductId.HasValue;
			
			if (right)
			{
				// The message text is passed through L10N, so the reported description can be
				// localized.
				e.BrokenDescription = "产品编码 不能为空".L10N();
			}
		}
	}
	
	/// <summary>
	/// 改善清单供应商非空验证
	/// </summary>
	[DisplayName("改善清单供应商非空验证")]
	[Description("供应商 不能为空")]
	public class ImprovementSupplier : PropertyRule<Improvement>
	{
		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => Improvement.SupplierIdProperty;

		/// <summary>
		/// 验证
		/// </summary>
		/// <param name="entity">实体</param>
		/// <param name="e">事件</param>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			// A supplier is required only for IQC-sourced bills that are manually built,
			// submitted, and in the Submit or ReasonAnalysis state.
			var improvement = entity as Improvement;
			var right = improvement.State == Common.BillState.Submit
										|| improvement.State == Common.BillState.ReasonAnalysis;
			right = right && improvement.IsManuallyBuild;
			right = right && improvement.IsSubmit;
			// Every other source leaves this rule silent, even when SupplierId is empty.
			right = right && improvement.Source == Common.ProblemSource.IQC;
			right = right && !improvement.SupplierId.HasValue;

			if (right)
			{
				e.BrokenDescription = "供应商 不能为空".L10N();
			}
		}
	}

	/// <summary>
	/// 改善清单车间非空验证
	/// </summary>
	[DisplayName("改善清单车间非空验证")]
	[Description("车间 不能为空")]
	public class ImprovementWorkShop : PropertyRule<Improvement>
	{
		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => Improvement.WorkShopIdProperty;

		/// <summary>
		/// 验证
		/// </summary>
		/// <param name="entity">实体</param>
		/// <param name="e">事件</param>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			// This rule and the line rule below use the same condition set: OQC or PQC source,
			// manually built, submitted, Submit or ReasonAnalysis state. They differ only in which
			// id must be present.
			var improvement = entity as Improvement;
			var right = improvement.State == Common.BillState.Submit
									|| improvement.State == Common.BillState.ReasonAnalysis;
			right = right && improvement.IsManuallyBuild;
			right = right && improvement.IsSubmit;
			// The parentheses matter: without them, && would bind tighter than || and PQC bills
			// would skip the state and submission checks.
			right = right && (improvement.Source == Common.ProblemSource.OQC
					|| improvement.Source == Common.ProblemSource.PQC);
			right = right && !improvement.WorkShopId.HasValue;

			if (right)
			{
				e.BrokenDescription = "车间 不能为空".L10N();
			}
		}
	}

	/// <summary>
	/// 改善清单产线非空验证
	/// </summary>
	[DisplayName("改善清单产线非空验证")]
	[Description("产线 不能为空")]
	public class ImprovementLine : PropertyRule<Improvement>
	{
		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => Improvement.LineIdProperty;

		/// <summary>
		/// 验证
		/// </summary>
		/// <param name="entity">实体</param>
		/// <param name="e">事件</param>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			// This rule attaches to LineIdProperty, so its message is reported against the line
			// field.
			var improvement = entity as Improvement;
			var right = improvement.State == Common.BillState.Submit
									|| improvement.State == Common.BillState.ReasonAnalysis;
			right = right && improvement.IsManuallyBuild;
			right = right && improvement.IsSubmit;
			right = right && (improvement.Source == Common.ProblemSource.OQC
					|| improvement.Source == Common.ProblemSource.PQC);
			// With the conditions above, an OQC bill in ReasonAnalysis state that is manually
			// built and submitted but has no LineId is reported as invalid.
			right = right && !improvement.LineId.HasValue;

			if (right)
			{
				e.BrokenDescription = "产线 不能为空".L10N();
			}
		}
	}

	/// <summary>
	/// 改善清单发生时间非空验证
	/// </summary>
	[DisplayName("改善清单发生时间非空验证")]
	[Description("发生时间 不能为空")]
	public class ImprovementInitiateDate : PropertyRule<Improvement>
	{
		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => Improvement.InitiateDateProperty;

		/// <summary>
		/// 验证
		/// </summary>
		/// <param name="entity">实体</param>
		/// <param name="e">事件</param>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			// The occurrence date is required for all three inspection sources (IQC, OQC and PQC),
			// which is a wider source set than the location rules above.
			var improvement = entity as Improvement;
			var right = improvement.State == Common.BillState.Submit
									|| improvement.State == Common.BillState.ReasonAnalysis;
			right = right && improvement.IsManuallyBuild;
			right = right && improvement.IsSubmit;
			// For any source other than these three, the date may stay empty.
			right = right && (improvement.Source == Common.ProblemSource.IQC
					|| improvement.Source == Common.ProblemSource.OQC
					|| improvement.Source == Common.ProblemSource.PQC);
			// InitiateDate is nullable; HasValue being false is the failing case.
			right = right && !improvement.InitiateDate.HasValue;

			if (right)
			{
				e.BrokenDescription = "发生时间 不能为空".L10N();
			}
		}
	}

	/// <summary>
	/// 改善清单班组非空验证
	/// </summary>
	[DisplayName("改善清单班组非空验证")]
	[Description("班组 不能为空")]
	public class ImprovementWorkGroup : PropertyRule<Improvement>
	{
		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => Improvement.WorkGroupIdProperty;

		/// <summary>
		/// 验证
		/// </summary>
		/// <param name="entity">实体</param>
		/// <param name="e">事件</param>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			// This rule reads IsSubmit before IsManuallyBuild, unlike its siblings. Both are plain
			// property reads combined with &&, so the order does not change the result.
			var improvement = entity as Improvement;
			var right = improvement.State == Common.BillState.Submit
									|| improvement.State == Common.BillState.ReasonAnalysis;
			right = right && improvement.IsSubmit;
			right = right && improvement.IsManuallyBuild;
			// As in the workshop and line rules, only OQC and PQC bills need a work group.
			right = right && (improvement.Source == Common.ProblemSource.OQC || improvement.Source == Common.ProblemSource.PQC);
			right = right && !improvement.WorkGroupId.HasValue;

			if (right)
			{
				e.BrokenDescription = "班组 不能为空".L10N();
			}
		}
	}

	/// <summary>
	/// 改善清单原因分析提交时验证
	/// </summary>
	[DisplayName("改善清单原因分析提交时验证")]
	[Description("问题列表中必须要有一条缺陷进行整改")]
	public class ProblemIsRectifyedRule : PropertyRule<Improvement>
	{
		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => Improvement.ProblemListProperty;

		/// <summary>
		/// 验证
		/// </summary>
		/// <param name="entity">实体</param>
		/// <param name="e">事件</param>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			// The rule looks at the state the bill would move to next, not its current one. The
			// next state comes from ImprovementController based on the current state and source.
			var improvement = entity as Improvement;
			var nextState = AppRuntime.Service.Resolve<ImprovementController>().GetNextState(improvement.State, improvement.Source);
			// The >= test depends on the declared order of BillState values: any next state at or
			// after Measures triggers the check.
			var right = nextState >= Common.BillState.Measures;
			right = right && improvement.IsSubmit;
			// All returns true for an empty list, so a submitted bill with no problems at all
			// fails the rule the same way as one where every problem is marked No.
			right = right && improvement.ProblemList.All(p => p.IsRectifyed == YesNo.No);

			if (right)
			{
				e.BrokenDescription = "问题列表中必须要有一条缺陷进行整改".L10N();
			}
		}
	}

	/// <summary>
	/// 改善清单效果验证验证规则
	/// </summary>
	[DisplayName("改善清单效果验证验证规则")]
	[Description("改善清单效果验证验证,验证时间不能为空，批次数与单号数量相符。")]
	public class ImprovementEffectRule : PropertyRule<Improvement>
	{
		/// <summary>
		/// 属性
		/// </summary>
		protected override IManagedProperty Property => Improvement.PresetBatchProperty;

		/// <summary>
		/// 验证
		/// </summary>
		/// <param name="entity">实体</param>
		/// <param name="e">事件</param>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			// Effect verification is checked only when the bill is in the Closed state and
			// IsSubmit is true.
			var improve = entity as Improvement;
			var right = improve.State == Common.BillState.Closed;
			right = right && improve.IsSubmit;

			// The checks form an else-if chain: only the first failing condition among date,
			// number and batch is reported, and the count and empty-entry checks run only when
			// those three pass.
			if(right)
			{
				if(!improve.VerifyDate.HasValue)
				{
					e.BrokenDescription = "验证时间不能为空".L10N();
				}
				else if(improve.VerifyNo.IsNullOrWhiteSpace())
				{
					e.BrokenDescription = "验证单号不能为空".L10N();
				}
				else if (improve.Batch != null && improve.Batch < improve.PresetBatch)
				{
					e.BrokenDescription = "验证批次不能少于预设效果验证批次".L10N();
				}
				else if(!improve.VerifyNo.IsNullOrEmpty())
				{
					// The count is the number of entries after splitting on the detected
					// separator. For example, "V1,V2" gives 2; with Batch 3, 2 < 3 and the count
					// message is set.
					var verifyNoCount = GetVerifyBillsCount(improve.VerifyNo);
					if(verifyNoCount < improve.Batch)
					{
						e.BrokenDescription = "效果验证单号录入数量不能小于验证批次".L10N();
					}

					// This runs even after the count message was set, so an empty entry replaces
					// the count message with the empty-value message.
					var verifyNoArray = GetVerifyNoArray(improve.VerifyNo);
					// The comparison with true handles a null array. An input such as "V1,,V2"
					// splits to "V1", "", "V2" and is reported as containing an empty value.
					if(verifyNoArray?.Any(p => p.IsNullOrWhiteSpace()) == true)
					{
						e.BrokenDescription = "效果验证单号不能包括空值。".L10N();
					}
				}
			}
		}

		/// <summary>
		/// 获取验证单数量
		/// </summary>
		/// <param name="verifyNo">验证单号</param>
		/// <returns>验证单数量</returns>
		private int GetVerifyBillsCount(string verifyNo)
		{
			// Returning 0 here keeps GetVerifyNoArray from being called with a null string, which
			// would fail at Contains.
			if (verifyNo.IsNullOrEmpty())
			{
				return 0;
			}
			var verifyNoArray = GetVerifyNoArray(verifyNo);
			// A null array, produced for whitespace-only input, is counted as zero.
			return (verifyNoArray == null) ? 0 : verifyNoArray.Length;
		}

		/// <summary>
		/// 获取验证单号数组
		/// </summary>
		/// <param name="verifyNo">验证单号</param>
		/// <returns>验证单号数组</returns>
		private string[] GetVerifyNoArray(string verifyNo)
		{
			// The array stays null only when no separator is found and the string is blank.
			string[] verifyNoArray = null;
			// Only the first separator type found, in this priority order, is used: ASCII comma,
			// ASCII semicolon, full-width comma, then full-width semicolon. Mixed input such as
			// "A,B;C" splits only on the comma, giving "A" and "B;C", which counts as 2.
			if (verifyNo.Contains(','))
			{
				// Outer whitespace and leading or trailing separators are trimmed before
				// splitting, so "A,B," gives two entries instead of ending with an empty one.
				// Inner whitespace is kept, so "A, ,B" still produces a blank middle entry.
				verifyNoArray = verifyNo.Trim().Trim(',').Split(',');
			}
			else if (verifyNo.Contains(';'))
			{
				verifyNoArray = verifyNo.Trim().Trim(';').Split(';');
			}
			else if (verifyNo.Contains('，'))
			{
				verifyNoArray = verifyNo.Trim().Trim('，').Split('，');
			}
			else if (verifyNo.Contains('；'))
			{
				verifyNoArray = verifyNo.Trim().Trim('；').Split('；');
			}
			else if (!verifyNo.IsNullOrWhiteSpace())
			{
				// A non-blank value with no separator is treated as a single verification number,
				// so its count is 1.
				verifyNoArray = new string[] { verifyNo };
			}
			return verifyNoArray;
		}
	}
}
