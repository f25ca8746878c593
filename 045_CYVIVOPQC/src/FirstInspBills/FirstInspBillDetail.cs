/*
 * Defines the detail row of a PQC first-article inspection bill, plus the save-time handlers,
 * validation rules and print conversion built around it. The detail is a managed-property child
 * entity: it holds two child lists (test values and defect pictures), references to an inspector,
 * a process and its parent bill, and a string of failed measurements that has no table column.
 * When a bill or detail is inserted or updated, submitting handlers have FirstInspBillController
 * compute results, and new test values get the next free index. Property rules check the quantity
 * and the item, and once the parent bill is Completed they also check defect quantity, result and
 * defect codes. The printable class adds column names and appends values in the same order, each
 * followed by Separator.
 */
using System;
using System.ComponentModel;

using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Services;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Core.Items;
using CYVIVO.Resources;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;

namespace CYVIVO.PQC.FirstInspBills
{
    /// <summary>
    ///  PQC首件检验单明细
    /// </summary>
    [Serializable, ChildEntity, Label("PQC首检单明细"), DisplayMember("InspectItemName")]
	public class FirstInspBillDetail : BillDetailBase
	{
        /// <summary>
        /// Child list of FirstInspVal test values, read through GetLazyList; rows added here are
        /// numbered by SubmittingEvent below.
        /// </summary>
        [Label("检验测试值")]
        public static readonly ListProperty<EntityList<FirstInspVal>> ValueListProperty = P<FirstInspBillDetail>.RegisterList(e => e.ValueList);
        public EntityList<FirstInspVal> ValueList
        {
            get { return GetLazyList(ValueListProperty); }
        }
        /// <summary>
        /// Exposes ValueList through the base-class CheckValueList, so base code that works on
        /// generic check values reaches these FirstInspVal rows.
        /// </summary>
        public override EntityList CheckValueList
        {
            get { return ValueList; }
        }


        /// <summary>
        /// InspectorProperty is registered over InspectorIdProperty, so the Employee and its
        /// nullable Double id are two views of one reference.
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<FirstInspBillDetail>.RegisterRefId<Double>(e => e.InspectorId);
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<FirstInspBillDetail>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        public System.Nullable<Double> InspectorId
        {
            get { return GetRefNullableId<Double>(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }
        public Employee Inspector
        {
            get { return GetRefEntity<Employee>(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }


        /// <summary>
        /// Same id-plus-entity pair as the inspector, pointing at a Process; the id may be null.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<FirstInspBillDetail>.RegisterRefId<Double>(e => e.ProcessId);
        public static readonly RefEntityProperty<Process> ProcessProperty = P<FirstInspBillDetail>.RegisterRef(e => e.Process, ProcessIdProperty);
        public System.Nullable<Double> ProcessId
        {
            get { return GetRefNullableId<Double>(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public Process Process
        {
            get { return GetRefEntity<Process>(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }


        /// <summary>
        /// Registered with ReferenceType.Parent, making FirstInspBill the owner of this row; unlike
        /// the other references the id is a non-nullable Double. The validation messages below read
        /// the bill through this id.
        /// </summary>
        [Label("首检单")]
        public static readonly IRefIdProperty FirstInspBillIdProperty = P<FirstInspBillDetail>.RegisterRefId<Double>(e => e.FirstInspBillId, ReferenceType.Parent);
        public static readonly RefEntityProperty<FirstInspBill> FirstInspBillProperty = P<FirstInspBillDetail>.RegisterRef(e => e.FirstInspBill, FirstInspBillIdProperty);
        public Double FirstInspBillId
        {
            get { return GetRefId<Double>(FirstInspBillIdProperty); }
            set { SetRefId(FirstInspBillIdProperty, value); }
        }
        public FirstInspBill FirstInspBill
        {
            get { return GetRefEntity<FirstInspBill>(FirstInspBillProperty); }
            set { SetRefEntity(FirstInspBillProperty, value); }
        }


        /// <summary>
        /// Child list of defect pictures for this row, read the same way as ValueList.
        /// </summary>
        public static readonly ListProperty<EntityList<FirstInspDefectPic>> DefectPicListProperty = P<FirstInspBillDetail>.RegisterList(e => e.DefectPicList);
        public EntityList<FirstInspDefectPic> DefectPicList
        {
            get { return GetLazyList(DefectPicListProperty); }
        }

        /// <summary>
        /// Excluded from table mapping in ConfigMeta, so this value has no column of its own.
        /// </summary>
        [Label("不合格测量值")]
        public static readonly Property<string> JoinCheckValuessProperty = P<FirstInspBillDetail>.Register(e => e.JoinCheckValues);
        public string JoinCheckValues
        {
            get { return GetProperty(JoinCheckValuessProperty); }
            set { this.SetProperty(JoinCheckValuessProperty, value); }
        }


    }

    #region Meta
    /// <summary>
    ///  PQC首件检验单明细配置信息
    /// </summary>
    internal class FirstInspBillDetailConfig : EntityConfig<FirstInspBillDetail>
    {
        /// <summary>
        /// Rules on SamplingStepId are cleared before the base rules are declared; with IsRequired
        /// set to false in ConfigMeta, a detail can be saved without a sampling step.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.ClearRules(BillDetailCore.SamplingStepIdProperty);
            base.AddValidations(rules);
        }

        protected override void ConfigMeta()
        {
            // Every property is mapped except the two joined defect strings from BillDetailBase
            // and JoinCheckValues, which have no column in PQC_FIRST_INSP_BILL_DTL.
            Meta.MapTable("PQC_FIRST_INSP_BILL_DTL").MapAllPropertiesExcept(BillDetailBase.JoinDefectCodesProperty, BillDetailBase.JoinDefectCodeDescriptionsProperty, FirstInspBillDetail.JoinCheckValuessProperty);
            Meta.Property(BillDetailCore.SamplingStepIdProperty).ColumnMeta.IsRequired = false;
            // Column length limits: 2000 for defect description, inspection basis and technical
            // requirements, 400 for remark, 4000 for defect codes.
            Meta.Property(BillDetailBase.DefectDescriptionProperty).HasLength(2000);
            Meta.Property(BillDetailBase.RemarkProperty).HasLength(400);
            Meta.Property(BillDetailBase.InspectionBasisProperty).HasLength(2000);
            Meta.Property(BillDetailBase.TechnicalRequirementsProperty).HasLength(2000);
            Meta.Property(BillDetailBase.DefectCodesProperty).HasLength(4000);
            Meta.DisablePhantoms();
        }
    }
    #endregion

    #region Rule
    /// <summary>
    ///  保存单据时计算单据结果
    /// </summary>
    [DisplayName("保存单据时计算单据结果")]
    [Description("保存单据时计算单据结果")]
    public class FirstInspBillMatchResult : OnSubmitting<FirstInspBill>
    {
        /// <summary>
        /// Runs on insert and update only; deletes are ignored. A Completed bill has its result
        /// computed by the controller, and any other status clears InspectionResult, so an
        /// unfinished bill keeps no result.
        /// </summary>
        protected override void Invoke(FirstInspBill entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                if (entity.InspectionStatus == InspectionStatus.Completed)
                {
                    AppRuntime.Service.Resolve<FirstInspBillController>().MatchBillResult(entity);
                }
                else
                {
                    entity.InspectionResult = null;
                }
            }
        }
    }
    /// <summary>
    ///  保存检验项目时计算结果
    /// </summary>
    [DisplayName("保存检验项目时计算结果")]
    [Description("保存检验项目时计算结果")]
    public class FirstInspBillDetailMatchResult : OnSubmitting<FirstInspBillDetail>
    {
        /// <summary>
        /// Only inserts trigger MatchInspectionResult; updating an existing detail leaves its
        /// result as it is here.
        /// </summary>
        protected override void Invoke(FirstInspBillDetail entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Insert)
            {
                AppRuntime.Service.Resolve<FirstInspBillController>().MatchInspectionResult(entity);
            }
        }
    }
    /// <summary>
    ///  新增测试值时更新索引值
    /// </summary>
    [DisplayName("新增测试值时更新索引值")]
    [Description("新增测试值时更新索引值")]
    public class SubmittingEvent : OnSubmitting<FirstInspVal>
    {
        /// <summary>
        /// Only a new value whose Index is still 0 is numbered. It gets the highest nonzero Index
        /// in the parent's ValueList plus 1. For indexes 1, 2 and 5 it gets 6. With no nonzero
        /// index, or when the maximum is not positive, it gets 1.
        /// </summary>
        protected override void Invoke(FirstInspVal entity, EntitySubmittingEventArgs e)
        {
            if (entity.PersistenceStatus == PersistenceStatus.New)
            {
                if (entity.Index == 0)
                {
                    // Rows with Index 0, this new entity included, are filtered out so they don't
                    // count toward the maximum.
                    var lists = entity.FirstInspBillDetail.ValueList.Where(p => p.Index != 0).ToList();
                    if (lists.Count > 0)
                    {
                        var index = lists.Max(p => p.Index);
                        if (index > 0) entity.Index = index + 1;
                        else entity.Index = 1;
                    }
                    else
                        entity.Index = 1;
                }
            }
        }
    }
    /// <summary>
    /// 首检单数量必须大于零且不能大于工单计划数
    /// </summary>
    [DisplayName("PQC首检单数量验证")]
    [Description("PQC首检单数量限制必须大于0以及不能大于工单计划数")]
    public class FirstInspBillQtyRule : PropertyRule<FirstInspBill>
    {
        protected override IManagedProperty Property
        {
            get { return BillBase.QtyProperty; }
        }

        /// <summary>
        /// Both checks run in turn, and a later message replaces an earlier one. Qty 0 breaks with
        /// "must be greater than zero". Qty 120 against a PlanQty of 100 breaks with "cannot exceed
        /// the plan quantity". Without a WorkOrder only positivity is checked.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var bill = entity as FirstInspBill;
            if (bill.Qty <= 0)
            {
                e.BrokenDescription = StringExtension.L10N("数量必须大于零");
            }
            if (bill.WorkOrder != null && bill.Qty > bill.WorkOrder.PlanQty)
            {
                e.BrokenDescription = StringExtension.L10N("数量不能大于工单计划数");
            }
        }
    }
    /// <summary>
    /// 首检单物料状态必须为可用
    /// </summary>
    [DisplayName("PQC首检单物料状态验证")]
    [Description("PQC首检单物料状态必须为可用")]
    public class FirstInspBillItemRule : PropertyRule<FirstInspBill>
    {
        /// <summary>
        /// Scope is set to EntityStatusScopes.Add, so the item-state check applies to bills being
        /// added. The message is fixed, so the builder ignores its argument.
        /// </summary>
        public FirstInspBillItemRule()
        {
            this.Scope = EntityStatusScopes.Add;
            this.MessageBuilder = e => StringExtension.L10N("物料状态必须为可用");
        }

        protected override IManagedProperty Property
        {
            get { return BillBase.ItemProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var bill = entity as FirstInspBill;
            // A missing Item passes; only an item whose State is Disable breaks the rule.
            if (bill.Item != null && bill.Item.State == State.Disable)
                e.BrokenDescription = this.MessageBuilder(bill);
        }
    }
    /// <summary>
    ///产品首检检验项目需至少存在一个缺陷数
    /// </summary>
    [DisplayName("PQC首检单提交验证")]
    [Description("产品首检检验项目必须存在缺陷数")]
    public class FirstInspBillDetailDefectQtyRule : PropertyRule<FirstInspBillDetail>
    {
        public FirstInspBillDetailDefectQtyRule()
        {
            // The message gives the row number among details sharing this CheckTag. It passes
            // FirstInspBillId to RF.GetById, then gives that bill's FirstInspBillDetailList to
            // IndexOfDetails. The two rules below build their messages the same way.
            this.MessageBuilder = e =>
            {
                var entity = e as FirstInspBillDetail;
                var bill = RF.GetById<FirstInspBill>(entity.FirstInspBillId);
                int index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(entity, bill.FirstInspBillDetailList, entity.CheckTag);
                return "{0} 行号:{1},项目:{2} 缺少缺陷数".L10nFormat(entity.CheckTag.ToLabel(), index, entity.InspectItemName);
            };
        }

        protected override IManagedProperty Property
        {
            get { return BillDetailBase.DefectQtyProperty; }
        }

        /// <summary>
        /// Disabled rows, rows without a parent bill and bills not yet Completed are skipped. Only
        /// a null DefectQty breaks the rule, so zero counts as filled in.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as FirstInspBillDetail;
            if (!detail.IsEnable || detail.FirstInspBill == null)
                return;
            if (detail.FirstInspBill.InspectionStatus != InspectionStatus.Completed)
                return;

            if (detail.DefectQty == null)
            {
                e.BrokenDescription = this.MessageBuilder(detail);
            }
        }
    }
    /// <summary>
    /// 检验项目需至少存在一个测试值
    /// </summary>
    [DisplayName("PQC首检单提交验证")]
    [Description("检验项目必须存在测试结果")]
    public class FirstInspBillDetailResultRule : PropertyRule<FirstInspBillDetail>
    {
        public FirstInspBillDetailResultRule()
        {
            this.MessageBuilder = e =>
            {
                var entity = e as FirstInspBillDetail;
                var bill = RF.GetById<FirstInspBill>(entity.FirstInspBillId);
                int index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(entity, bill.FirstInspBillDetailList, entity.CheckTag);
                return "{0} 行号:{1},项目:{2} 无检验结果".L10nFormat(entity.CheckTag.ToLabel(), index, entity.InspectItemName);
            };
        }

        protected override IManagedProperty Property
        {
            get { return BillDetailBase.InspectionResultProperty; }
        }

        /// <summary>
        /// Same guards as the defect-quantity rule; a Completed bill needs every enabled detail to
        /// carry an InspectionResult.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as FirstInspBillDetail;
            if (!detail.IsEnable || detail.FirstInspBill == null)
                return;
            if (detail.FirstInspBill.InspectionStatus != InspectionStatus.Completed)
                return;

            if (detail.InspectionResult == null)
            {
                e.BrokenDescription = this.MessageBuilder(detail);
            }
        }
    }
    /// <summary>
    /// 检验项目不合格必须填写缺陷代码
    /// </summary>
    [DisplayName("PQC首检单提交验证")]
    [Description("检验项目不合格必须填写缺陷代码")]
    public class PatrolInspBillDetailDefectRule : PropertyRule<FirstInspBillDetail>
    {
        public PatrolInspBillDetailDefectRule()
        {
            this.MessageBuilder = e =>
            {
                var entity = e as FirstInspBillDetail;
                var bill = RF.GetById<FirstInspBill>(entity.FirstInspBillId);
                int index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(entity, bill.FirstInspBillDetailList, entity.CheckTag);
                return "{0} 行号:{1}，项目:{2} 缺少缺陷代码".L10nFormat(entity.CheckTag.ToLabel(), index, entity.InspectItemName);
            };
        }

        protected override IManagedProperty Property
        {
            get { return BillDetailBase.DefectCodesProperty; }
        }

        /// <summary>
        /// Unlike the two rules above there is no IsEnable guard. It breaks only when DefectQty is
        /// above zero and DefectCodes is empty or whitespace. A null DefectQty makes the comparison
        /// false, so it passes.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as FirstInspBillDetail;
            if (detail.FirstInspBill == null)
                return;
            if (detail.FirstInspBill.InspectionStatus != InspectionStatus.Completed)
                return;

            if (detail.DefectQty > 0 && (detail.DefectCodes.IsNullOrEmpty() || detail.DefectCodes.IsNullOrWhiteSpace()))
            {
                e.BrokenDescription = this.MessageBuilder(detail);
            }
        }
    }

    #endregion

    #region Printable
    /// <summary>
    /// 产品首检单打印数据转换
    /// </summary>
    [DisplayName("首件检验单")]
    class FirstInspBillPrintable : BillPrintable<FirstInspBill>
    {
        /// <summary>
        /// The names added here are printed columns, and ConverterData must append values in this
        /// exact order. For both types the raw InspectionResult is removed and
        /// InspectionResultDisplay is added in its place, after the other additions.
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var propertys = base.GetPropertys(type).ToList();
            if (type == typeof(FirstInspBill))
            {
                propertys.Add("ItemCode");
                propertys.Add("ItemName");
                propertys.Add("ItemDescription");
                propertys.Add("Inspector");
                propertys.Add("WorkOrderNo");
                propertys.Add("ShopName");
                propertys.Add("LineName");
                propertys.Add("WorkGroupName");
                propertys.Add("InspModeName");
                propertys.Remove("InspectionResult");
                propertys.Add("InspectionResultDisplay");
            }
            if (type == typeof(FirstInspBillDetail))
            {
                propertys.Remove("InspectionResult");
                propertys.Add("InspectionResultDisplay");
                // Detail columns: sampling plan, the first five test values one per column, then
                // Valuen for all remaining values joined together.
                propertys.Add("SamplingPlan");
                propertys.Add("Value1");
                propertys.Add("Value2");
                propertys.Add("Value3");
                propertys.Add("Value4");
                propertys.Add("Value5");
                propertys.Add("Valuen");
            }
            return propertys;
        }


        /// <summary>
        /// Starts from the base conversion and appends this type's extra values, each followed by
        /// Separator, in the order GetPropertys lists them.
        /// </summary>
        public override string ConverterData(object data)
        {
            string str = base.ConverterData(data);
            var sb = new StringBuilder(str);

            if (data is FirstInspBill)
            {
                var firstInsBill = data as FirstInspBill;
                // Any result other than Qualified maps to the "不合格" text. A bill with no result
                // appends null, which concatenates as an empty field.
                string inspectionResult = firstInsBill.InspectionResult == InspectionResult.Qualified ? StringExtension.L10N("合格") : StringExtension.L10N("不合格");
                sb.Append(firstInsBill.Item?.Code + Separator +
                    firstInsBill.Item?.Name + Separator +
                    firstInsBill.Item?.Description + Separator +
                    firstInsBill.Inspector?.Name + Separator +
                    firstInsBill.WorkOrder?.No + Separator +
                    firstInsBill.WorkShop?.Name + Separator +
                    firstInsBill.Line?.Name + Separator +
                    firstInsBill.WorkGroup?.Name + Separator +
                    firstInsBill.InspectionMode?.Name+Separator +
                    (!firstInsBill.InspectionResult.HasValue ? null : inspectionResult) + Separator
                );
            }

            if (data is FirstInspBillDetail)
            {
                var firstInsBillDetail = data as FirstInspBillDetail;
                string inspectionResult = firstInsBillDetail.InspectionResult == InspectionResult.Qualified ? StringExtension.L10N("合格") : StringExtension.L10N("不合格");

                sb.Append((!firstInsBillDetail.InspectionResult.HasValue ? null : inspectionResult) + Separator);

                // Only InspectionItem rows get a separator after the sampling plan code; other
                // check tags append the code with no trailing separator.
                if (firstInsBillDetail.CheckTag == CheckTag.InspectionItem)
                    sb.Append(firstInsBillDetail.SamplingStep?.SamplingPlan?.Code + Separator);
                else
                    sb.Append(firstInsBillDetail.SamplingStep?.SamplingPlan?.Code);

                var sbvalue = new StringBuilder();
                // If ValueList is null the lifted comparison is false and the loop does not run.
                // The first five values are appended with Separator, and later non-null values are
                // joined with ";" in sbvalue. For seven values a to g the output is "a|b|c|d|e|"
                // followed by "f;g;", where | stands for Separator.
                for (int i = 0; i < firstInsBillDetail.ValueList?.Count; i++)
                {

                    if (i < 5)
                    {
                        sb.Append(firstInsBillDetail.ValueList[i].CheckValue.ToString() + Separator);
                    }
                    else
                    {
                        if (firstInsBillDetail.ValueList[i].CheckValue != null)
                        {
                            sbvalue.Append(firstInsBillDetail.ValueList[i].CheckValue.ToString() + ";");
                        }
                        else
                        {
                            // Appending a null value after the fifth adds nothing.
                            sbvalue.Append(firstInsBillDetail.ValueList[i].CheckValue);
                        }
                    }

                    // The collected overflow values are appended once, on the last iteration; with
                    // five or fewer values sbvalue is empty.
                    if (i == firstInsBillDetail.ValueList.Count - 1)
                    {
                        sb.Append(sbvalue);
                    }
                }
            }

            return sb.ToString();
        }
    }
    #endregion
}
