/*
 * Validates supplier shipment inspection bill detail rows. Each class is a PropertyRule on
 * SupplierShipBillDetail that is bound to one managed property, so a broken rule is reported
 * against that field. Most rules act only when the detail is enabled, has a parent bill, and that
 * bill's InspectionStatus is Passed. The quantity and value rules also skip 记数 rows, which leaves
 * them judging the rows their messages label 定量. The messages reload the bill by
 * SupplierShipBillId and ask BillBaseController.IndexOfDetails for the row number within the
 * bill's DetailList for the detail's CheckTag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.ManagedProperty;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using static CYVIVO.Domain.RF;
using CYVIVO.QMS.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Utils;
using System.Data;

namespace CYVIVO.IQC.IqcSupplierShipBills
{

    [DisplayName("供应商出货检验单提交验证")]
    [Description("检验项目必须存在缺陷数")]
    public class SupShipBillDetailDefectQtyRule : PropertyRule<SupplierShipBillDetail>
    {
        public SupShipBillDetailDefectQtyRule()
        {
            // Validate calls this builder only in its broken branch, so the extra bill load and
            // row lookup happen only for failing rows. The same pattern is repeated in every rule
            // below except DefectQtyRule.
            MessageBuilder = e =>
            {
                var detail = e as SupplierShipBillDetail;
                var bill = GetById<SupplierShipBill>(detail.SupplierShipBillId);
                int row = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "{0} 行号:{1},项目:{2} 缺少缺陷数".L10nFormat(detail.CheckTag.ToLabel(), row, detail.InspectItemName);
            };
        }
        protected override IManagedProperty Property
        {
            get { return CYVIVO.QMS.Common.BillDetailBase.DefectQtyProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as SupplierShipBillDetail;
            // Disabled rows and rows not attached to a bill are skipped before the bill's status
            // is read. This also keeps the next line from dereferencing a null bill.
            if (!detail.IsEnable || detail.SupplierShipBill == null) return;
            if (detail.SupplierShipBill.InspectionStatus != InspectionStatus.Passed) return;
            // A null DefectQty breaks the rule, while zero is accepted as an entered value.
            if (!detail.DefectQty.HasValue)
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }
    [DisplayName("缺陷数验证")]
    [Description("缺陷数不能大于样本数")]
    public class DefectQtyRule : PropertyRule<SupplierShipBillDetail>
    {
        public DefectQtyRule()
        {
            MessageBuilder = e =>
            {
                return "缺陷数不能大于样本数".L10N();
            };
        }
        protected override IManagedProperty Property
        {
            get { return CYVIVO.QMS.Common.BillDetailBase.DefectQtyProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as SupplierShipBillDetail;
            var defectQty = detail.DefectQty;
            // The comparison is lifted, so a null DefectQty compares false and an empty value
            // never breaks this rule. For example, DefectQty 3 with SamplingQty 2 breaks it, while
            // 2 with 2 passes. This rule has no enable or status gate, so it also applies to rows
            // whose bill has not passed.
            if (defectQty > detail.SamplingQty && defectQty.HasValue)
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }


    [DisplayName("供应商出货检验单提交验证")]
    [Description("检验项目必须存在测试结果")]
    public class SupShipBillDetailResultRule : PropertyRule<SupplierShipBillDetail>
    {
        public SupShipBillDetailResultRule()
        {
            MessageBuilder = e =>
            {
                var detail = e as SupplierShipBillDetail;
                var bill = GetById<SupplierShipBill>(detail.SupplierShipBillId);
                int row = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "{0} 行号:{1},项目:{2} 无检验结果".L10nFormat(detail.CheckTag.ToLabel(), row, detail.InspectItemName);
            };
        }
        protected override IManagedProperty Property
        {
            get { return CYVIVO.QMS.Common.BillDetailBase.InspectionResultProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as SupplierShipBillDetail;
            if (!detail.IsEnable || detail.SupplierShipBill == null) return;
            if (detail.SupplierShipBill.InspectionStatus != InspectionStatus.Passed) return;
            // This uses the same gate as the defect-count rule; here a missing InspectionResult is
            // what breaks it.
            if (!detail.InspectionResult.HasValue)
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }


    [DisplayName("供应商出货检验单提交验证")]
    [Description("定量检验项目测试样本数须大于等于配置项里默认的样本生成数量")]
    public class SupplierShipBillDetailTestQtyRule : PropertyRule<SupplierShipBillDetail>
    {
        public SupplierShipBillDetailTestQtyRule()
        {
            MessageBuilder = e =>
            {
                var detail = e as SupplierShipBillDetail;
                var bill = GetById<SupplierShipBill>(detail.SupplierShipBillId);
                int row = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "定量 行号:{0},项目:{1} 样本测试数量须大于等于配置项里配置的默认“生成检验值样本数量”".L10nFormat(row, detail.InspectItemName);
            };
        }
        protected override IManagedProperty Property
        {
            get { return CYVIVO.QMS.Common.BillDetailCore.SamplingQtyProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as SupplierShipBillDetail;
            if (!detail.IsEnable || detail.SupplierShipBill == null) return;
            // 记数 rows are left out here, so this rule and the next one judge only quantitative
            // rows.
            if (detail.SupplierShipBill.InspectionStatus != InspectionStatus.Passed || detail.CheckTag == CheckTag.记数) return;

            // The threshold comes from the ValueConfig stored for SupplierShipBill. Its Qty may be
            // null, in which case the lifted comparison is false and the rule passes.
            var config = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(SupplierShipBill));
            decimal ruleValueQty = detail.SamplingQty;
            // This applies when the sample size reaches the configured count. With config Qty 5,
            // SamplingQty 8 and 3 entered values, it breaks; 5 values pass, because only Qty
            // values are required rather than SamplingQty.
            if (ruleValueQty >= config.Qty && config.Qty != null && detail.ValueList.Count() < config.Qty)
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }

    [DisplayName("供应商出货检验单提交验证")]
    [Description("样本数小于配置默认数量时，则测试值录入数量须等于样本数")]
    public class SupplierShipBillDetailQtyRule : PropertyRule<SupplierShipBillDetail>
    {
        public SupplierShipBillDetailQtyRule()
        {
            MessageBuilder = e =>
            {
                var detail = e as SupplierShipBillDetail;
                var bill = GetById<SupplierShipBill>(detail.SupplierShipBillId);
                int row = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "定量 行号:{0},项目:{1} 样本数小于配置默认数量时,测试值录入数量须等于样本数".L10nFormat(row, detail.InspectItemName);
            };
        }
        protected override IManagedProperty Property
        {
            get { return CYVIVO.QMS.Common.BillDetailCore.SamplingQtyProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as SupplierShipBillDetail;
            if (!detail.IsEnable || detail.SupplierShipBill == null) return;
            if (detail.SupplierShipBill.InspectionStatus != InspectionStatus.Passed || detail.CheckTag == CheckTag.记数) return;
   
            var config = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(SupplierShipBill));
            decimal ruleValueQty = detail.SamplingQty;
            // This complements the previous rule for small samples. With config Qty 5 and
            // SamplingQty 3, entering 2 values breaks it and 3 values pass. A SamplingQty of 5 or
            // more falls to the previous rule instead.
            if (ruleValueQty < config.Qty && config.Qty != null && detail.ValueList.Count() < detail.SamplingQty)
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }

    [DisplayName("供应商出货检验单提交验证")]
    [Description("项目缺陷数大于0时，必须填写缺陷描述")]
    public class SupShipBillDetailDescriptionRule : PropertyRule<SupplierShipBillDetail>
    {
        public SupShipBillDetailDescriptionRule()
        {
            MessageBuilder = e =>
            {
                var detail = e as SupplierShipBillDetail;
                var bill = GetById<SupplierShipBill>(detail.SupplierShipBillId);
                int row = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "{0} 行号:{1},项目:{2} 缺少缺陷描述".L10nFormat(detail.CheckTag.ToLabel(), row, detail.InspectItemName);
            };
        }
        protected override IManagedProperty Property
        {
            get { return CYVIVO.QMS.Common.BillDetailBase.DefectDescriptionProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as SupplierShipBillDetail;
            if (!detail.IsEnable || detail.SupplierShipBill == null) return;
            if (detail.SupplierShipBill.InspectionStatus != InspectionStatus.Passed) return;
            // A null DefectQty compares false with 0, so only a positive count demands a
            // description. Whitespace-only text counts as missing.
            if (detail.DefectQty > 0 && detail.DefectDescription.IsNullOrWhiteSpace())
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }

    [DisplayName("供应商出货检验单提交验证")]
    [Description("检验项目不合格必须填写缺陷代码")]
    public class SupShipBillDetailDefectRule : PropertyRule<SupplierShipBillDetail>
    {
        public SupShipBillDetailDefectRule()
        {
            MessageBuilder = e =>
            {
                var detail = e as SupplierShipBillDetail;
                var bill = GetById<SupplierShipBill>(detail.SupplierShipBillId);
                int row = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "{0} 行号:{1},项目:{2} 缺少缺陷代码".L10nFormat(detail.CheckTag.EnumToLabel(), row, detail.InspectItemName);
            };
        }
        protected override IManagedProperty Property
        {
            get { return CYVIVO.QMS.Common.BillDetailBase.DefectCodesProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as SupplierShipBillDetail;
            // The null check comes first so that the status read on the next line cannot fail for
            // an unattached row.
            if (detail.SupplierShipBill == null)
                return;
            if (!detail.IsEnable || detail.SupplierShipBill.InspectionStatus != InspectionStatus.Passed) return;
            // Once DefectQty is above zero, both null-or-empty and whitespace-only DefectCodes are
            // treated as missing. The label here comes from EnumToLabel rather than ToLabel.
            if (detail.DefectQty > 0 && (detail.DefectCodes.IsNullOrEmpty() || detail.DefectCodes.IsNullOrWhiteSpace()))
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }


    [DisplayName("供应商出货检验单提交验证")]
    [Description("供应商出货检验单提交验证所有检验值是否已经填写")]
    public class SumbitSupShipValueNotNullRule : PropertyRule<SupplierShipBillDetail>
    {
        public SumbitSupShipValueNotNullRule()
        {
            MessageBuilder = e =>
            {
                var detail = e as SupplierShipBillDetail;
                var bill = GetById<SupplierShipBill>(detail.SupplierShipBillId);
                int row = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "定量 行号:{0},项目:{1} 缺少检验值".L10nFormat(row, detail.InspectItemName);
            };
        }
        protected override IManagedProperty Property
        {
            get { return SupplierShipBillDetail.ValueListProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as SupplierShipBillDetail;
            if (!detail.IsEnable || detail.SupplierShipBill == null || detail.CheckTag == CheckTag.记数) return;
            if (detail.SupplierShipBill.InspectionStatus != InspectionStatus.Passed) return;

            // Values are sorted by Index so that position in the list matches sample order before
            // it is walked.
            List<SupplierShipValue> valueList = detail.ValueList.OrderBy(p => p.Index).ToList();
            // Only the first SamplingQty samples are checked, and the loop stops early when fewer
            // values exist, so a short list alone does not break this rule. For example,
            // SamplingQty 3 with values at Index 0, 1 and 2, where Index 1 has a null CheckValue,
            // breaks it. Each further empty sample sets the same message again.
            for (var index = 0; index < detail.SamplingQty; index++)
            {
                if (index >= valueList.Count) break;
                var sample = valueList[index];
                if (sample == null || sample.CheckValue == null)
                {
                    e.BrokenDescription = MessageBuilder(detail);
                }
            }
        }
    }
}
