/*
 * Defines property validation rules for sampling inspection bills and their detail rows. Each rule
 * binds to one managed property through Property and records a failure by setting
 * e.BrokenDescription from its MessageBuilder. Most detail rules act only when the row is enabled,
 * belongs to a bill, and that bill's InspectionStatus is 已提交. Their messages find the row number
 * through BillBaseController.IndexOfDetails, after loading the parent bill by id or navigating to
 * it. Two of the rules split 定量 rows by comparing SamplingQty with the configured default sample
 * count.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.PQC.Configs;
using CYVIVO.QMS.Common;
using System;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.PQC.SamplingInspBills
{
    /// <summary>
    /// 抽检检验单数量验证
    /// </summary>
    [DisplayName("PQC抽检单数量验证")]
    [Description("PQC抽检单数量限制不能为0")]
    public class SamplingInspBillQtyRule : PropertyRule<SamplingInspBill>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SamplingInspBillQtyRule()
        {
            // The message is fixed and does not use the entity.
            this.MessageBuilder = e => "单据数量必须大于0".L10N();
        }

        /// <summary>
        /// 属性
        /// </summary>
        protected override IManagedProperty Property
        {
            get { return BillBase.QtyProperty; }
        }
        /// <summary>
        /// 验证逻辑
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var bb = entity as SamplingInspBill;
            // Both zero and negative quantities break the rule.
            if (bb.Qty <= 0) e.BrokenDescription = MessageBuilder(bb);
        }
    }

    /// <summary>
    /// 抽检检验单物料状态验证
    /// </summary>
    [DisplayName("PQC抽检单物料状态验证")]
    [Description("PQC抽检单物料状态必须为可用")]
    public class SamplingInspBillItemRule : PropertyRule<SamplingInspBill>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SamplingInspBillItemRule()
        {
            // Restricts this rule to the Save scope, unlike the other rules here, which keep the
            // default scope.
            this.Scope = EntityStatusScopes.Save;
            this.MessageBuilder = e => "物料状态必须为可用".L10N();
        }

        /// <summary>
        /// 属性
        /// </summary>
        protected override IManagedProperty Property
        {
            get { return BillBase.ItemProperty; }
        }
        /// <summary>
        /// 验证逻辑
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var spl = entity as SamplingInspBill;
            // Only the Deactive state breaks the rule. Every other item state passes.
            if (spl.Item.State == State.Deactive) e.BrokenDescription = MessageBuilder(spl);
        }
    }

    /// <summary>
    /// 抽检检验单提交验证
    /// </summary>
    [DisplayName("PQC抽检单提交验证")]
    [Description("PQC抽检单提交验证所有检验值是否已经填写")]
    public class SumbitSamplingInspValNotNullRule : PropertyRule<SamplingInspBillDetail>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SumbitSamplingInspValNotNullRule()
        {
            this.MessageBuilder = e =>
            {
                var spl = e as SamplingInspBillDetail;
                // The parent bill is reloaded from the repository by SamplingInspBillId, and its
                // DetailList gives the row's position. CheckTag is passed so IndexOfDetails can
                // number the row using that tag.
                var bill = Domain.RF.GetById<SamplingInspBill>(spl.SamplingInspBillId);
                var idx = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(spl, bill.DetailList, spl.CheckTag);

                return "定量 行号:{0},项目:{1} 缺少检验值".L10nFormat(idx, spl.InspectItemName);
                
            };
        }

        protected override IManagedProperty Property
        {
            get { return SamplingInspBillDetail.ValueListProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var spl = entity as SamplingInspBillDetail;
            // 定性 rows have no numeric values to check, and disabled or orphaned rows are skipped.
            if (spl.IsEnable && spl.SamplingInspBill != null && spl.CheckTag != CheckTag.定性) //判断当前检验项目是否不为定性的判定是否需要验证
            {
                if (spl.SamplingInspBill.InspectionStatus == InspectionStatus.已提交)
                {
                    //查询检验值
                    var valueList = spl.ValueList.OrderBy(p => p.Index).ToList();

                    // Only the entered values are checked, up to SamplingQty. For example, with
                    // SamplingQty 5 and three values where the second is null, the rule breaks.
                    // With three filled values it passes here, and the count rules below judge
                    // whether three is enough.
                    for (int i = 0; i < spl.SamplingQty; i++)
                    {
                        if (i >= valueList.Count)
                            break;
                        var value = valueList[i];
                        if (value == null || value.CheckValue == null)
                        {
                            // The loop keeps going after a hit, but it writes the same message
                            // each time, so the outcome is the same as stopping at the first gap.
                            e.BrokenDescription = MessageBuilder(spl);
                        }
                    }
                 }
            }
        }
        
    }

    /// <summary>
    /// 缺陷数验证
    /// </summary>
    [DisplayName("缺陷数验证")]
    [Description("缺陷数不能大于样本数")]
    public class DefectQtyRule : PropertyRule<SamplingInspBillDetail>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DefectQtyRule()
        {
            this.MessageBuilder = e => "缺陷数不能大于样本数".L10N();
        }

        protected override IManagedProperty Property
        {
            get { return BillDetailBase.DefectQtyProperty; }
        }
        /// <summary>
        /// 验证逻辑
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var spl = entity as SamplingInspBillDetail;
            if (spl.DefectQty > spl.SamplingQty)
            {
                e.BrokenDescription = MessageBuilder(spl);
            }
        }
    }

    /// <summary>
    /// 抽检检验单明细缺陷数是否录入验证
    /// </summary>
    [DisplayName("PQC抽检单提交验证")]
    [Description("检验项目必须存在缺陷数")]
    public class SamplingInspBillDetailDefectQtyRule : PropertyRule<SamplingInspBillDetail>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SamplingInspBillDetailDefectQtyRule()
        {
            this.MessageBuilder = e =>
            {
                var spl = e as SamplingInspBillDetail;
                var bill = Domain.RF.GetById<SamplingInspBill>(spl.SamplingInspBillId);
                var idx = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(spl, bill.DetailList, spl.CheckTag);

                return "行号:{0},项目:{1} 缺少缺陷数".L10nFormat(idx, spl.InspectItemName);
            };
        }

        protected override IManagedProperty Property
        {
            get { return BillDetailBase.DefectQtyProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var spl = entity as SamplingInspBillDetail;
            if (spl.IsEnable && spl.SamplingInspBill != null)
            {
                // Bills that are not yet submitted may leave the defect count empty.
                if (spl.SamplingInspBill.InspectionStatus != InspectionStatus.已提交) return;
                if (spl.DefectQty == null)
                {
                    e.BrokenDescription = MessageBuilder(spl);
                }
            }

        }
    }

    /// <summary>
    /// 抽检检验单明细测试结果是否录入验证
    /// </summary>
    [DisplayName("PQC抽检单提交验证")]
    [Description("检验项目必须存在测试结果")]
    public class SamplingInspBillDetailResultRule : PropertyRule<SamplingInspBillDetail>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SamplingInspBillDetailResultRule()
        {
            this.MessageBuilder = e =>
            {
                var spl = e as SamplingInspBillDetail;
                var bill = Domain.RF.GetById<SamplingInspBill>(spl.SamplingInspBillId);
                var idx = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(spl, bill.DetailList, spl.CheckTag);

                return "行号:{0},项目:{1} 无检验结果".L10nFormat(idx, spl.InspectItemName);
            };
        }

        protected override IManagedProperty Property
        {
            get { return BillDetailBase.InspectionResultProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var spl = entity as SamplingInspBillDetail;
            if (spl.IsEnable && spl.SamplingInspBill != null)
            {
                if (spl.SamplingInspBill.InspectionStatus != InspectionStatus.已提交) return;
                // On submit, every enabled row needs a result, whether 定量 or 定性.
                if (spl.InspectionResult == null)
                {
                    e.BrokenDescription = MessageBuilder(spl);
                }
            }

        }
    }

    /// <summary>
    /// 抽检检验单提交验证
    /// </summary>
    [DisplayName("抽检检验单提交验证")]
    [Description("定量检验项目测试样本数须大于配置项里默认的样本生成数量")]
    public class ResBillDetailValueQtyRule : PropertyRule<SamplingInspBillDetail>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ResBillDetailValueQtyRule()
        {
            this.MessageBuilder = e =>
            {
                var spl = e as SamplingInspBillDetail;
                var bill = Domain.RF.GetById<SamplingInspBill>(spl.SamplingInspBillId);
                var idx = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(spl, bill.DetailList, spl.CheckTag);

                return "定量 行号:{0},项目:{1} 样本测试数量须大于等于配置项里配置的默认“生成检验值样本数量”".L10nFormat(idx, spl.InspectItemName);
            };
        }

        protected override IManagedProperty Property
        {
            get { return BillDetailCore.SamplingQtyProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            
            var spl = entity as SamplingInspBillDetail;
            if (spl.IsEnable && spl.SamplingInspBill != null)
            {
                if (spl.SamplingInspBill.InspectionStatus != InspectionStatus.已提交
                    || spl.CheckTag == CheckTag.定性) return;

                // The configured default sample count is read from ConfigService on every
                // validation, keyed to SamplingInspBill.
                var cfg = ConfigService.GetConfig<SamplingInspValueConfigValue>(new SamplingInspValueConfig(), typeof(SamplingInspBill));
                // This applies only when the sample count is at least the configured default. For
                // example, with cfg.Qty 5 and SamplingQty 20, three entered values break the rule
                // and five pass. When SamplingQty equals cfg.Qty, this rule applies and
                // ResBillValueQtyRule does not.
                if (spl.CheckTag == CheckTag.定量 && spl.SamplingQty >= cfg.Qty && spl.ValueList.Count < cfg.Qty)
                {
                    e.BrokenDescription = MessageBuilder(spl);
                }
            }

        }
    }

    /// <summary>
    /// 抽检检验单提交验证
    /// </summary>
    [DisplayName("抽检检验单提交验证")]
    [Description("样本数小于配置默认数量时，则测试值录入数量须等于样本数")]
    public class ResBillValueQtyRule : PropertyRule<SamplingInspBillDetail>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ResBillValueQtyRule()
        {
            this.MessageBuilder = e =>
            {
                var spl = e as SamplingInspBillDetail;
                // Unlike the other detail messages, this builder uses the SamplingInspBill
                // navigation property instead of reloading the bill by id, and it passes no
                // CheckTag to IndexOfDetails.
                var idx = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(spl, spl.SamplingInspBill.DetailList);

                return "定量 行号:{0},项目:{1} 样本数小于配置默认数量时,测试值录入数量须等于样本数".L10nFormat(idx, spl.InspectItemName);
            };
        }

        protected override IManagedProperty Property
        {
            get { return BillDetailCore.SamplingQtyProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {

            var spl = entity as SamplingInspBillDetail;
            if (spl.IsEnable && spl.SamplingInspBill != null)
            {
                if (spl.SamplingInspBill.InspectionStatus != InspectionStatus.已提交
                    || spl.CheckTag == CheckTag.定性) return;

                var cfg = ConfigService.GetConfig<SamplingInspValueConfigValue>(new SamplingInspValueConfig(), typeof(SamplingInspBill));
                // When fewer samples than the default are required, every sample needs a value.
                // For example, with cfg.Qty 5 and SamplingQty 3, two values break the rule and
                // three pass.
                if (spl.CheckTag == CheckTag.定量 && spl.SamplingQty < cfg.Qty && spl.ValueList.Count < spl.SamplingQty)
                {
                    e.BrokenDescription = MessageBuilder(spl);
                }
            }

        }
    }
}
