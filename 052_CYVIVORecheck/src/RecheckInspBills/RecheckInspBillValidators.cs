/*
 * Validation rules for overdue recheck bills and their detail lines. Two rules check the bill: a
 * non-zero quantity and an available item. The detail rules, apart from the defect-versus-sample
 * check, only take effect when the line is enabled, attached to a bill, and the bill is Confirmed.
 * Rules that name a line build their message from the line's position among its bill's details.
 * BillBaseController.IndexOfDetails works out that position, using the line's CheckTag.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.QMS.Common;
using CYVIVO.Core;
using CYVIVO.ManagedProperty;
using CYVIVO.Defects.InspectionItems;

namespace CYVIVO.Recheck.RecheckInspBills
{
    #region 超期复检单-物料状态必须可用

    /// <summary>
    /// 超期复检单物料状态验证
    /// </summary>
    [DisplayName("超期复检单物料状态验证")]
    [Description("超期复检单物料状态必须为可用")]
    public class ResidentBillItemRule : PropertyRule<RecheckInspBill>
    {
        public ResidentBillItemRule()
        {
            // Limits this rule to the entity statuses that EntityStatusScopes.ValidStatus covers.
            this.Scope = EntityStatusScopes.ValidStatus;
            this.MessageBuilder = e => "物料状态必须为可用".L10N();
        }

        protected override IManagedProperty Property
        {
            get { return RecheckInspBill.ItemProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            RecheckInspBill billEntity = entity as RecheckInspBill;
            // A bill with no item passes this rule.
            if (billEntity.Item == null) return;
            if (billEntity.Item.State == State.Unavailable)
                e.BrokenDescription = this.MessageBuilder(billEntity);
        }
    }

    #endregion 超期复检单-物料状态必须可用

    #region 超期复检单-数量必须大于零

    /// <summary>
    /// 超期复检单数量验证
    /// </summary>
    [DisplayName("超期复检单数量验证")]
    [Description("超期复检单数量必须大于0")]
    public class RecheckBillQtyRule : PropertyRule<RecheckInspBill>
    {
        public RecheckBillQtyRule()
        {
            this.MessageBuilder = e => "超期复检单数量必须大于0".L10N();
        }

        protected override IManagedProperty Property
        {
            get { return RecheckInspBill.QtyProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            RecheckInspBill billEntity = entity as RecheckInspBill;
            // Zero fails as well as negatives; for example, Qty 0 breaks the rule.
            if (billEntity.Qty <= 0)
                e.BrokenDescription = this.MessageBuilder(billEntity);
        }
    }  
    #endregion

    #region 超期复检单-检验单提交验证

    /// <summary>
    /// 超期复检单检验项目验证
    /// </summary>
    [DisplayName("超期复检单提交验证")]
    [Description("检验项目必须存在缺陷数")]
    public class RecheckBillDetailDefectQtyRule : PropertyRule<RecheckInspBillDetail>
    {
        public RecheckBillDetailDefectQtyRule()
        {
            // The message reads the parent bill directly. It is only built after Validate has
            // returned early for detached lines, so the bill is present here.
            this.MessageBuilder = e =>
            {
                var detail = e as RecheckInspBillDetail;
                // The message uses the parent bill to work out the line number.
                var bill = detail.RecheckInspBill;
                var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return string.Format("行号:{0},项目:{1} 缺少缺陷数".L10N(), index, detail.InspectItemName);
            };
        }

        protected override IManagedProperty Property
        {
            get { return RecheckInspBillDetail.DefectQtyProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            RecheckInspBillDetail detail = entity as RecheckInspBillDetail;
            // Disabled lines and lines with no parent bill are never checked.
            if (!detail.IsEnable || detail.RecheckInspBill == null) return;
            // Before confirmation a missing defect count is allowed, so drafts can be saved
            // unfinished.
            if (detail.RecheckInspBill.InspectionStatus != CYVIVO.QMS.Common.InspectionStatus.Confirmed) return;
            if (!detail.DefectQty.HasValue)
            {
                e.BrokenDescription = this.MessageBuilder(detail);
            }
        }
    }
    #endregion

    #region 超期复检单提交、确认时验证

    /// <summary>
    /// 超期复检单检验项目验证
    /// </summary>
    [DisplayName("超期复检单提交验证")]
    [Description("检验项目必须存在测试结果")]
    public class RecheckBillDetailResultRule : PropertyRule<RecheckInspBillDetail>
    {
        public RecheckBillDetailResultRule()
        {
            this.MessageBuilder = e =>
            {
                var detail = e as RecheckInspBillDetail;
                var bill = detail.RecheckInspBill;
                var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return string.Format("行号:{0},项目:{1} 无检验结果".L10N(), index, detail.InspectItemName);
            };
        }

        protected override IManagedProperty Property
        {
            get { return RecheckInspBillDetail.InspectionResultProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            RecheckInspBillDetail detail = entity as RecheckInspBillDetail;
            if (!detail.IsEnable || detail.RecheckInspBill == null) return;
            if (detail.RecheckInspBill.InspectionStatus != InspectionStatus.Confirmed) return;
            // Same gate as the defect-count rule: the result is only required once the bill is
            // Confirmed.
            if (!detail.InspectionResult.HasValue)
            {
                e.BrokenDescription = this.MessageBuilder(detail);
            }
        }
    }
    #endregion

    #region 明细-缺陷数不能大于样本数

    /// <summary>
    /// 缺陷数验证
    /// </summary>
    [DisplayName("缺陷数验证")]
    [Description("缺陷数不能大于样本数")]
    public class RecheckDetailDefectQtyRule : PropertyRule<RecheckInspBillDetail>
    {
        public RecheckDetailDefectQtyRule()
        {
            this.MessageBuilder = e => "缺陷数不能大于样本数".L10N();
        }

        protected override IManagedProperty Property
        {
            get { return RecheckInspBillDetail.DefectQtyProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            RecheckInspBillDetail detail = entity as RecheckInspBillDetail;
            // Example: DefectQty 3 with SamplingQty 2 breaks the rule. A null DefectQty makes the
            // lifted comparison false, so it passes.
            if (detail.DefectQty > detail.SamplingQty)
            {
                e.BrokenDescription = this.MessageBuilder(detail);
            }
        }
    }
    #endregion

    #region 明细-定量检验项目样本数需大于配置里默认的样本数

    ///<summary>
    /// 生成检验值的定量检验项目，检验样本数量需大于配置项中的默认样本数量
    /// </summary>
    [DisplayName("超期复检单提交验证")]
    [Description("定量检验项目测试样本数须大于配置项里默认的样本生成数量")]
    public class ResBillDetailValueQtyRule : PropertyRule<RecheckInspBillDetail>
    {
        public ResBillDetailValueQtyRule()
        {
            this.MessageBuilder = e =>
            {
                var detail = e as RecheckInspBillDetail;
                var bill = detail.RecheckInspBill;
                var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return string.Format("行号:{0},项目:{1} 样本测试数量须大于等于配置项里配置的默认“生成检验值样本数量”".L10N(), index, detail.InspectItemName);
            };
        }

        protected override IManagedProperty Property
        {
            get { return RecheckInspBillDetail.SamplingQtyProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            RecheckInspBillDetail detail = entity as RecheckInspBillDetail;
            if (!detail.IsEnable || detail.RecheckInspBill == null) return;
            // Attributes lines need no generated values, so only other check tags go on.
            if (detail.RecheckInspBill.InspectionStatus != InspectionStatus.Confirmed || detail.CheckTag == CheckTag.Attributes) return;
            // The configured default sample count is read for the RecheckInspBill type each time
            // the rule runs.
            var Setting = ConfigService.GetConfig<QMS.Configs.ValueConfigValue>(new QMS.Configs.ValueConfig(), typeof(RecheckInspBill));
            // All three conditions must hold. Example: with a configured Qty of 5, a Variables
            // line with SamplingQty 10 and three values breaks the rule. With SamplingQty 5 it
            // passes, because 5 is not greater than 5.
            if (detail.CheckTag == CheckTag.Variables && detail.SamplingQty > Setting.Qty && detail.ValueList.Count < Setting.Qty)
            {
                e.BrokenDescription = this.MessageBuilder(detail);
            }
        }
    }
    #endregion
}
