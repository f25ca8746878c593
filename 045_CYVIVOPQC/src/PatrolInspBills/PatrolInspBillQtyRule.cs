/*
 * Holds the validation rules for patrol inspection bills and their detail rows. The two bill-level
 * rules check that quantity is positive and that the chosen item is not in the Unused state. The
 * detail-level rules only act on an enabled detail whose parent bill is set and has reached
 * InspectionStatus.Completed, so drafts can be saved with gaps; they then require an inspection
 * result, at least one sample value, a defect quantity, and a defect quantity no larger than the
 * bill quantity. Each failure message locates the row through BillBaseController.IndexOfDetails,
 * which numbers it among details with the same check tag.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Enterprises;
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.QMS.Common;
using CYVIVO.Utils;
using PQC = CYVIVO.PQC.PatrolInspBills.PatrolInspBillConfig;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Core.Items;

namespace CYVIVO.PQC.PatrolInspBills
{
    [DisplayName("PQC巡检单数量验证")]
    [Description("PQC巡检单数量限制不能为0")]
    public class PatrolInspBillQtyRule : PropertyRule<PatrolInspBill>
    {
        public PatrolInspBillQtyRule() : base()
        {
            // Both zero and negative quantities fail, e.g. Qty = 0 sets the broken description.
            MessageBuilder = e => "单据数量必须大于0".L10N();
        }

        protected override ManagedProperty.IManagedProperty Property { get { return BillBase.QtyProperty; } }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            PatrolInspBill me = entity as PatrolInspBill;
            if (me.Qty <= 0) e.BrokenDescription = this.MessageBuilder(me);
        }
    }

    [DisplayName("PQC巡检单物料状态验证")]
    [Description("PQC巡检单物料状态必须为可用")]
    public class PatrolInspBillItemRule : PropertyRule<PatrolInspBill>
    {
        public PatrolInspBillItemRule() : base()
        {
            // Scope limits this rule to the Modify status scope of the entity.
            Scope = CYVIVO.MetaModel.EntityStatusScopes.Modify;
            MessageBuilder = e => "物料状态必须为可用".L10N();
        }

        protected override ManagedProperty.IManagedProperty Property { get { return BillBase.ItemProperty; } }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            PatrolInspBill me = entity as PatrolInspBill;
            // A bill without an item is left to other rules.
            if (me.Item != null && me.Item.State == CYVIVO.Domain.State.Unused)
                e.BrokenDescription = this.MessageBuilder(me);
        }
    }

    [DisplayName("PQC巡检单提交验证")]
    [Description("检验项目必须存在检验结果")]
    public class PatrolInspBillDetailResultRule : PropertyRule<PatrolInspBillDetail>
    {
        public PatrolInspBillDetailResultRule() : base()
        {
            MessageBuilder = e =>
            {
                var detail = e as PatrolInspBillDetail;
                // The message uses the parent bill to number the row among details with the same
                // check tag.
                PatrolInspBill bill = detail.PatrolInspBill;
                int index = AppRuntime.Service.Resolve<QMS.Common.BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "{0} 行号:{1},项目:{2} 无检验结果".L10nFormat(EnumViewModel.EnumToLabel(detail.CheckTag), index, detail.InspectItemName);
            };
        }

        protected override ManagedProperty.IManagedProperty Property
        {
            get { return BillDetailBase.InspectionResultProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as PatrolInspBillDetail;

            // Disabled details and details not attached to a bill are skipped.
            if (!detail.IsEnable || detail.PatrolInspBill == null) return;

            // A result is only demanded once the bill is Completed, so an in-progress bill can be
            // saved with empty results.
            if (!detail.PatrolInspBill.InspectionStatus.Equals(InspectionStatus.Completed)) return;

            if (detail.InspectionResult == null)
            {
                e.BrokenDescription = this.MessageBuilder(detail);
            }
        }

    }


    [DisplayName("巡检单提交验证")]
    [Description("巡检单提交验证所有必检项目是否至少存在一个样本值")]
    public class SumbitPatrolBillValueNotNullRule : PropertyRule<PatrolInspBillDetail>
    {
        public SumbitPatrolBillValueNotNullRule() : base()
        {
            MessageBuilder = e =>
            {
                var detail = e as PatrolInspBillDetail;
                PatrolInspBill bill = detail.PatrolInspBill;
                int index = AppRuntime.Service.Resolve<QMS.Common.BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "{0} 行号:{1},项目:{2} 至少录入一个样本值".L10nFormat(EnumViewModel.EnumToLabel(detail.CheckTag), index, detail.InspectItemName);
            };
        }

        protected override ManagedProperty.IManagedProperty Property
        {
            get { return PatrolInspBillDetail.ValueListProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as PatrolInspBillDetail;

            //验证重工项不验证
            if (detail == null || detail.IsEnable == false
                || detail.CheckTag == Defects.InspectionItems.CheckTag.CheckReMedial) return;
            // Without a parent bill there is no status to check, so the rule does not apply.
            if (detail.PatrolInspBill == null) return;
            if (!detail.PatrolInspBill.InspectionStatus.Equals(InspectionStatus.Completed)) return;

            //获取源数据，判断是否存在检验值不全时，至少存在一个检验值
            PatrolInspBillDetail source = RF.GetById<PatrolInspBillDetail>(detail.Id);
            // When a stored copy exists, its saved sample values are combined with the edited
            // ones, so a value already saved but not present in the edited list still counts.
            if (source != null)
            {
                // Entries are treated as duplicates when their Ids match and the first is not New.
                // Example: the edited list holds only a new row with no CheckValue while the
                // stored list has a row with CheckValue 3.2; the merged list contains the 3.2
                // entry, so no error is raised.
                var items = detail.ValueList.Union(source.ValueList).Distinct(
                    (x, y) => x.Id == y.Id && x.PersistenceStatus != PersistenceStatus.New).ToList();
                if (!items.Any(p => p.CheckValue.HasValue))
                {
                    e.BrokenDescription = this.MessageBuilder(detail);
                }
            }
            else
            {
                // A detail not yet saved has no stored copy, so only its in-memory values are
                // checked.
                if (!detail.ValueList.Any(p => p.CheckValue.HasValue))
                    e.BrokenDescription = this.MessageBuilder(detail);
            }
        }
    }

    [DisplayName("巡检单提交验证")]
    [Description("巡检单提交验证缺陷数不能大于报检数量")]
    public class SumbitSamplingQtyRule : PropertyRule<PatrolInspBillDetail>
    {
        public SumbitSamplingQtyRule() : base()
        {
            MessageBuilder = e =>
            {
                var detail = e as PatrolInspBillDetail;
                PatrolInspBill bill = detail.PatrolInspBill;
                int index = AppRuntime.Service.Resolve<QMS.Common.BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "{0} 行号:{1},项目:{2} 缺陷数不能大于报检数量".L10nFormat(EnumViewModel.EnumToLabel(detail.CheckTag), index, detail.InspectItemName);
            };
        }

        protected override ManagedProperty.IManagedProperty Property
        {
            get { return PatrolInspBillDetail.SamplingQtyProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as PatrolInspBillDetail;

            if (detail == null || detail.IsEnable == false) return;
            if (detail.PatrolInspBill == null) return;
            if (!detail.PatrolInspBill.InspectionStatus.Equals(InspectionStatus.Completed)) return;

            // Example: bill Qty 50 and DefectQty 60 breaks the rule, while DefectQty 50 passes. A
            // null DefectQty compares false here and is left to PatrolInspBillDetailDefectQtyRule.
            if (detail.DefectQty > detail.PatrolInspBill.Qty)
            {
                e.BrokenDescription = this.MessageBuilder(detail);
            }
        }
    }

    [DisplayName("巡检单提交验证")]
    [Description("检验项目必须存在缺陷数")]
    public class PatrolInspBillDetailDefectQtyRule : PropertyRule<PatrolInspBillDetail>
    {
        public PatrolInspBillDetailDefectQtyRule() : base()
        {
            MessageBuilder = e =>
            {
                var detail = e as PatrolInspBillDetail;
                PatrolInspBill bill = detail.PatrolInspBill;
                int index = AppRuntime.Service.Resolve<QMS.Common.BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "{0} 行号:{1},工序:{2},项目:{3} 缺少缺陷数".L10nFormat(detail.CheckTag.ToLabel(), index, detail.Process.Name, detail.InspectItemName);
            };
        }

        protected override CYVIVO.ManagedProperty.IManagedProperty Property
        {
            get { return BillDetailBase.DefectQtyProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as PatrolInspBillDetail;
            if (!detail.IsEnable || detail.PatrolInspBill == null)
                return;
            if (!detail.PatrolInspBill.InspectionStatus.Equals(InspectionStatus.Completed)) return;

            // Only a missing value fails; a DefectQty of 0 is accepted.
            if (detail.DefectQty == null)
                e.BrokenDescription = this.MessageBuilder(detail);
        }
    }
}
