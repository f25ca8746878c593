/*
 * Holds the submit-time validation rules for ResidentBillDetail lines. Each rule is tied to one
 * managed property of the detail. Most rules only apply when the detail is enabled, belongs to a
 * bill, and that bill's InspectionStatus is Submited, so unfinished drafts can still be saved;
 * ResBillDefectQtyRule is checked every time. Quantitative lines are compared with
 * ValueConfigValue.Qty, which ConfigService reads for ResidentBill: ResBillDetailValueQtyRule
 * covers sample counts at or above that Qty, and ResBillValueQtyRule covers counts below it. A
 * broken message is built through MessageBuilder only when a rule fails. The builder reloads the
 * bill to work out the line number the user sees.
 */
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.Utils;


namespace CYVIVO.IQC.ResidentBills
{
    [DisplayName("驻厂检验单提交验证")]
    [Description("检验项目必须存在缺陷数")]
    public class IqcBillDetailDefectQtyRule : PropertyRule<ResidentBillDetail>
    {
        public IqcBillDetailDefectQtyRule()
        {
            // The builder runs only after Validate has found a break, so the bill lookup and
            // controller call below cost nothing for rows that pass.
            this.MessageBuilder = (e) =>
            {
                var detail = e as ResidentBillDetail;
                // The bill is loaded again by ResidentBillId rather than taken from
                // detail.ResidentBill, so the line number comes from the bill's stored detail
                // list.
                var bill = RF.GetById<ResidentBill>(detail.ResidentBillId);
                // The line number comes from BillBaseController.IndexOfDetails, given this detail,
                // the bill's detail list and the detail's CheckTag, so the number shown follows
                // that controller's counting.
                int lineNo = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);

                return "{0} 行号:{1},项目:{2} 缺少缺陷数".L10nFormat(detail.CheckTag.ToLabel(), lineNo, detail.InspectItemName);

            };
        }

        /// <summary>
        /// Names the property this rule is registered against; the break is reported for DefectQty.
        /// </summary>
        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailBase.DefectQtyProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as ResidentBillDetail;
            // Rows that are disabled or not attached to a bill are never checked, and neither are
            // bills not yet submitted, so a draft may leave DefectQty empty.
            if (!detail.IsEnable || detail.ResidentBill == null) return;
            if (detail.ResidentBill.InspectionStatus != InspectionStatus.Submited) return ;
            // Only a missing value breaks the rule; a DefectQty of 0 passes.
            if (detail.DefectQty == null)
                e.BrokenDescription = MessageBuilder.Invoke(detail);
        }
    }

    [DisplayName("驻厂检验单提交验证")]
    [Description("检验项目必须存在测试结果")]
    public class ResidentBillDetailResultRule : PropertyRule<ResidentBillDetail>
    {
        public ResidentBillDetailResultRule()
        {
            this.MessageBuilder = (e) =>
            {
                var detail = e as ResidentBillDetail;
                var bill = RF.GetById<ResidentBill>(detail.ResidentBillId);
                int lineNo = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);

                return "{0} 行号:{1},项目:{2} 无检验结果".L10nFormat(detail.CheckTag.ToLabel(), lineNo, detail.InspectItemName);

            };
        }

        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailBase.InspectionResultProperty;

            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {

            var detail = entity as ResidentBillDetail;
            if (!detail.IsEnable || detail.ResidentBill == null) return;
            if (detail.ResidentBill.InspectionStatus != InspectionStatus.Submited) return ;
            // The rule breaks only when InspectionResult is null, whatever the result value is.
            if (detail.InspectionResult == null)
            {
                e.BrokenDescription = MessageBuilder.Invoke(detail);
            }
        }
    }

    [DisplayName("驻厂检验单提交验证")]
    [Description("定量检验项目测试样本数须大于配置项里默认的样本生成数量")]
    public class ResBillDetailValueQtyRule : PropertyRule<ResidentBillDetail>
    {
        public ResBillDetailValueQtyRule()
        {
            this.MessageBuilder = (e) =>
            {
                var detail = e as ResidentBillDetail;
                var bill = RF.GetById<ResidentBill>(detail.ResidentBillId);
                int lineNo = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);

                return "定量 行号:{0},项目:{1} 样本测试数量须大于等于配置项里配置的默认“生成检验值样本数量”".L10nFormat(lineNo, detail.InspectItemName);

            };
        }

        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailCore.SamplingQtyProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {

            var detail = entity as ResidentBillDetail;
            if (!detail.IsEnable || detail.ResidentBill == null) return;
            // Qualitative lines carry no test values, so only quantitative lines go on to the
            // sample-count check.
            if (detail.ResidentBill.InspectionStatus != InspectionStatus.Submited || detail.CheckTag == CheckTag.Qualitative)
                return;
            // The configured default sample quantity is read again on every validation, so a
            // change to the config applies to the next check.
            var config = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(ResidentBill));

            decimal samplingQty = detail.SamplingQty;
            // Example with config.Qty 5: SamplingQty 8 with 3 values breaks, because at least 5
            // values are needed; SamplingQty 8 with 5 values passes. Below 5 samples this rule
            // never fires, and ResBillValueQtyRule takes over.
            if (samplingQty >= config.Qty && detail.ValueList.Count() < config.Qty)
            {
                e.BrokenDescription = MessageBuilder.Invoke(detail);
            }
        }
    }


    [DisplayName("驻厂检验单提交验证")]
    [Description("样本数小于配置默认数量时，则测试值录入数量须等于样本数")]
    public class ResBillValueQtyRule : PropertyRule<ResidentBillDetail>
    {
        public ResBillValueQtyRule()
        {
            this.MessageBuilder = (e) =>
            {
                var detail = e as ResidentBillDetail;
                var bill = RF.GetById<ResidentBill>(detail.ResidentBillId);
                int lineNo = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);

                return "定量 行号:{0},项目:{1} 样本数小于配置默认数量时,测试值录入数量须等于样本数".L10nFormat(lineNo, detail.InspectItemName);

            };
        }

        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailCore.SamplingQtyProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {

            var detail = entity as ResidentBillDetail;
            if (!detail.IsEnable || detail.ResidentBill == null) return;
            if (detail.ResidentBill.InspectionStatus != InspectionStatus.Submited || detail.CheckTag == CheckTag.Qualitative) return;

            var config = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(ResidentBill));
            decimal samplingQty = detail.SamplingQty;
            // Example with config.Qty 5: SamplingQty 3 with 2 values breaks and SamplingQty 3 with
            // 3 values passes. Together with ResBillDetailValueQtyRule, the number of values
            // required is min(SamplingQty, config.Qty).
            if (samplingQty < config.Qty && detail.ValueList.Count < detail.SamplingQty)
            {

                e.BrokenDescription = MessageBuilder.Invoke(detail);
            }

        }
    }

    [DisplayName("驻厂检验单缺陷数验证验证")]
    [Description("缺陷数不能大于样本数")]
    public class ResBillDefectQtyRule : PropertyRule<ResidentBillDetail>
    {
        public ResBillDefectQtyRule()
        {
            this.MessageBuilder = (e) =>
            {
                // This message has no line number or item name, so it is the same text for every
                // row.
                return "缺陷数不能大于样本数".L10N();
            };
        }

        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailBase.DefectQtyProperty;
            }
        }

        /// <summary>
        /// Unlike the submit rules, this check skips neither disabled rows nor unsubmitted bills,
        /// so it applies while the row is being edited.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as ResidentBillDetail;
            decimal? defectQty = detail.DefectQty;
            decimal samplingQty = detail.SamplingQty;
            // The comparison is lifted over a nullable value: a null DefectQty gives false and
            // passes, and a DefectQty equal to SamplingQty also passes.
            if (defectQty > samplingQty)
                e.BrokenDescription = MessageBuilder.Invoke(detail);
        }
    }

    [DisplayName("驻厂检验单提交验证")]
    [Description("定性项目缺陷数大于0时，必须填写缺陷描述")]
    public class ResBillDetailDescriptionRule : PropertyRule<ResidentBillDetail>
    {
        public ResBillDetailDescriptionRule()
        {
            this.MessageBuilder = (e) =>
            {
                var detail = e as ResidentBillDetail;
                var bill = RF.GetById<ResidentBill>(detail.ResidentBillId);
                int lineNo = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);

                return "{0} 行号:{1},项目:{2} 缺少缺陷描述".L10nFormat(detail.CheckTag.ToLabel(), lineNo, detail.InspectItemName);

            };
        }

        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailBase.DefectDescriptionProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {

            var detail = entity as ResidentBillDetail;
            if (!detail.IsEnable || detail.ResidentBill == null) return;
            if (detail.ResidentBill.InspectionStatus != InspectionStatus.Submited) return ;
            // A null DefectQty makes the comparison false, so only a positive defect count needs a
            // description; whitespace-only text counts as missing.
            if (detail.DefectQty > 0 && detail.DefectDescription.IsNullOrWhiteSpace())
            {
                e.BrokenDescription = MessageBuilder.Invoke(detail);
            }
        }
    }

    [DisplayName("驻厂检验单提交验证")]
    [Description("检验项目不合格必须填写缺陷代码")]
    public class PatrolInspBillDetailDefectRule : PropertyRule<ResidentBillDetail>
    {
        public PatrolInspBillDetailDefectRule()
        {
            this.MessageBuilder = (e) =>
            {
                var detail = e as ResidentBillDetail;
                var bill = RF.GetById<ResidentBill>(detail.ResidentBillId);
                int lineNo = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);

                // The tag label here comes from EnumViewModel.EnumToLabel, whereas the other rules
                // in this file call CheckTag.ToLabel().
                return "{0} 行号:{1},项目:{2} 缺少缺陷代码".L10nFormat(EnumViewModel.EnumToLabel(detail.CheckTag), lineNo, detail.InspectItemName);

            };
        }

        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailBase.DefectCodesProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as ResidentBillDetail;
            // The bill is checked for null before its InspectionStatus is read on the next line.
            if(detail.ResidentBill==null) return;
            if (!detail.IsEnable || detail.ResidentBill.InspectionStatus != InspectionStatus.Submited) return;
            // The rule breaks when the defect count is above zero and either string check reports
            // DefectCodes as empty; a null or zero DefectQty never breaks it.
            if (detail.DefectQty > 0 && (detail.DefectCodes.IsNullOrEmpty() || detail.DefectCodes.IsNullOrWhiteSpace()))
            {
                e.BrokenDescription = MessageBuilder.Invoke(detail);
            }
        }
    }
}
