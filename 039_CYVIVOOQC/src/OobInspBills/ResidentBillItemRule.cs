/*
 * Defines the validation rules for outbound inspection bills and their details. Each rule names
 * the property it checks and sets BrokenDescription when the check fails, with its message built
 * by MessageBuilder. The item-state and quantity rules apply to the bill. The detail rules only
 * apply to enabled details whose bill is finished, except the defect-versus-sample rule, which
 * always runs. The messages for failing detail rows use the controller to work out the row number
 * among the bill's details with the same check tag.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.Defects.InspectionItems;
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.OQC;
using CYVIVO.Resources;

namespace CYVIVO.OQC.OobInspBills
{
    /// <summary>
    /// 出货检验单，验证物料状态
    /// </summary>
    [DisplayName("出货检验单物料状态验证")]
    [Description("出货检验单物料状态必须为可用")]
    public class ResidentBillItemRule : PropertyRule<OobInspBill>
    {
        /// <inheritdoc />
        public ResidentBillItemRule()
        {
            // Scope is set to Run for this rule only; the other rules here keep the default scope.
            this.Scope = EntityStatusScopes.Run;
            // The message ignores the entity and is always the same localized text.
            this.MessageBuilder = (e) => "物料状态必须为可用".L10N();
        }

        /// <inheritdoc />
        protected override IManagedProperty Property
        {
            get
            {
                return BillBase.ItemProperty;
            }
        }
        /// <inheritdoc />
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var bill = entity as OobInspBill;
            if (bill.Item.State == State.Disable)
                e.BrokenDescription = this.MessageBuilder(bill);
        }
    }

    /// <summary>
    /// 出货检验单单数量规则
    /// </summary>
    [DisplayName("出货检验单数量验证")]
    [Description("出货检验单数量必须大于0")]
    public class OobBillQtyRule : PropertyRule<OobInspBill>
    {
        /// <inheritdoc />
        public OobBillQtyRule()
        {
            this.MessageBuilder = (e) => "出货检验单数量必须大于0".L10N();
        }

        /// <inheritdoc />
        protected override IManagedProperty Property
        {
            get
            {
                return BillBase.QtyProperty;
            }
        }
        /// <inheritdoc />
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var bill = entity as OobInspBill;
            // Zero is rejected as well as negative values.
            if (bill.Qty <= 0)
                e.BrokenDescription = this.MessageBuilder(bill);
        }
    }

    /// <summary>
    /// 出货检验单单缺陷数量规则
    /// </summary>
    [DisplayName("出货检验单提交验证")]
    [Description("检验项目必须存在缺陷数")]
    public class OobBillDetailDefectQtyRule : PropertyRule<OobInspBillDetail>
    {
        /// <inheritdoc />
        public OobBillDetailDefectQtyRule()
        {
            this.MessageBuilder = (e) =>
            {
                var detail = e as OobInspBillDetail;
                // The message uses the detail's owning bill to find the row position among its details
                // for this check type.
                var bill = detail.OobInspBill;
                // IndexOfDetails counts the row among details with the same CheckTag, so the
                // number shown matches the position within that check type's list.
                var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "行号:{0},项目:{1} 缺少缺陷数".L10nFormat(index, detail.InspectItemName);
            };
        }

        /// <inheritdoc />
        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailBase.DefectQtyProperty;
            }
        }
        /// <inheritdoc />
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as OobInspBillDetail;
            // Disabled details and details without a bill are never flagged.
            if (!detail.IsEnable || detail.OobInspBill == null) return;
            // Defect quantity is only required once the bill is finished, so draft bills can still
            // be saved while it is blank.
            if (detail.OobInspBill.InspectionStatus != InspectionStatus.Finished) return;

            // Any value, zero included, passes; only a missing value fails.
            if (!detail.DefectQty.HasValue)
            {
                e.BrokenDescription = this.MessageBuilder(detail);
            }
        }
    }

    /// <summary>
    /// 检验结果验证
    /// </summary>
    [DisplayName("出货检验单提交验证")]
    [Description("检验项目必须存在测试结果")]
    public class OobBillDetailResultRule : PropertyRule<OobInspBillDetail>
    {
        /// <inheritdoc />
        public OobBillDetailResultRule()
        {
            this.MessageBuilder = (e) =>
            {
                var detail = e as OobInspBillDetail;
                var bill = detail.OobInspBill;
                // The row number is found the same way as in OobBillDetailDefectQtyRule, among
                // details with the same CheckTag.
                var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "行号:{0},项目:{1} 无检验结果".L10nFormat(index, detail.InspectItemName);
            };
        }

        /// <inheritdoc />
        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailBase.InspectionResultProperty;
            }
        }
        /// <inheritdoc />
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as OobInspBillDetail;
            if (!detail.IsEnable || detail.OobInspBill == null) return;
            if (detail.OobInspBill.InspectionStatus != InspectionStatus.Finished) return;

            // A missing result fails; either Pass or Fail counts as present.
            if (!detail.InspectionResult.HasValue)
            {
                e.BrokenDescription = this.MessageBuilder(detail);
            }
        }
    }

    /// <summary>
    /// 缺陷数验证
    /// </summary>
    [DisplayName("缺陷数验证")]
    [Description("缺陷数不能大于样本数")]
    public class OObDetailDefectQtyRule : PropertyRule<OobInspBillDetail>
    {
        /// <inheritdoc />
        public OObDetailDefectQtyRule()
        {
            this.MessageBuilder = (e) => "缺陷数不能大于样本数".L10N();
        }

        /// <inheritdoc />
        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailBase.DefectQtyProperty;
            }
        }
        /// <inheritdoc />
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as OobInspBillDetail;
            // This runs for every detail whatever its status, and if DefectQty is null the lifted
            // comparison is false, so no error is raised.
            if (detail.DefectQty > detail.SamplingQty)
            {
                e.BrokenDescription = this.MessageBuilder(detail);
            }
        }
    }

    /// <summary>
    /// 单据审核结果规则验证
    /// </summary>
    [DisplayName("出货检验单提交验证")]
    [Description("定量检验项目测试样本数须大于配置项里默认的样本生成数量")]
    public class ResBillDetailValueQtyRule : PropertyRule<OobInspBillDetail>
    {
        /// <summary>
        /// 构造
        /// </summary>
        public ResBillDetailValueQtyRule()
        {
            this.MessageBuilder = (e) =>
            {
                var detail = e as OobInspBillDetail;
                var bill = detail.OobInspBill;
                var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "行号:{0},项目:{1} 样本测试数量须大于等于配置项里配置的默认“生成检验值样本数量”".L10nFormat(index, detail.InspectItemName);
            };
        }

        /// <inheritdoc />
        protected override IManagedProperty Property
        {
            get { return BillDetailCore.SamplingQtyProperty; }
        }

        /// <inheritdoc />
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as OobInspBillDetail;
            if (!detail.IsEnable || detail.OobInspBill == null) return;
            // Only quantitative items on finished bills are checked.
            if (detail.OobInspBill.InspectionStatus != InspectionStatus.Finished || detail.CheckTag != CheckTag.Quantitative) return;

            // The configured default sample count is read for the OobInspBill type.
            var configValue = CYVIVO.Common.Configs.ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(OobInspBill));

            // Example: with a configured Qty of 5, SamplingQty 8 and 3 test values, the rule
            // fails; with SamplingQty 5 it passes, because the sampling quantity must be greater
            // than the configured count.
            if (detail.CheckTag == CheckTag.Quantitative && 
                detail.SamplingQty > configValue.Qty && 
                detail.ValueList.Count < configValue.Qty)
            {
                e.BrokenDescription = this.MessageBuilder(detail);
            }
        }
    }
}
