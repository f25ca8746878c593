/*
 * Validation rules for outgoing inspection bill details, plus delete guards for items, customers
 * and inspection modes that bills still reference. Each of the four detail rules does nothing
 * unless the detail is enabled, has a head bill, and that bill's InspectionStatus is Oobing. Each
 * checks one property and, on failure, sets e.BrokenDescription from its MessageBuilder. Every
 * MessageBuilder reloads the head bill by OobInspBillId and asks BillBaseController.IndexOfDetails
 * for the detail's position in that bill's DetailList, passing its CheckTag. The three delete
 * rules run in the Delete scope and ask OobInspBillController whether any bill still points at the
 * entity.
 */
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.CSM.Customers;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.Utils;

namespace CYVIVO.OQC.OobInspBills
{
    /// <summary>
    /// 出货检验单样本数量验证
    /// </summary>
    [System.ComponentModel.DisplayName("出货检验单提交验证")]
    [System.ComponentModel.Description("样本数小于配置默认数量时，则测试值录入数量须等于样本数")]
    public class ResBillValueQtyRule : PropertyRule<OobInspBillDetail>
    {
        /// <summary>
        /// The message is only built when Validate breaks the rule. It loads the head bill through
        /// RF.GetById by OobInspBillId rather than using detail.OobInspBill.
        /// </summary>
        public ResBillValueQtyRule()
        {
            MessageBuilder = e =>
            {
                var detail = e as OobInspBillDetail;
                var headInspectionBill = RF.GetById<OobInspBill>(detail.OobInspBillId);
                var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, headInspectionBill.DetailList, detail.CheckTag);
                return "行号:{0},项目:{1} 样本数小于配置默认数量时,测试值录入数量须等于样本数".L10nFormat(index, detail.InspectItemName);
            };
        }
        /// <summary>
        /// Ties the rule to SamplingQty, so the broken rule is reported on that property even
        /// though the check also counts ValueList.
        /// </summary>
        protected override IManagedProperty Property
        {
            get { return BillDetailCore.SamplingQtyProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as OobInspBillDetail;
            if (!detail.IsEnable || detail.OobInspBill == null)//出货检验单不存在
                return;
            // GeneralParam details are skipped here, as they are in SumbitOobBillValueNotNullRule.
            if (detail.OobInspBill.InspectionStatus != InspectionStatus.Oobing || detail.CheckTag == CheckTag.GeneralParam)
                return;

            // The threshold Qty comes from a ValueConfig looked up for the OobInspBill type.
            var valueconfig = CYVIVO.Common.Configs.ConfigService.GetConfig(new QMS.Configs.ValueConfig(), typeof(OobInspBill));

            // Only Range details are checked. Example: configured Qty 5, SamplingQty 3, two values
            // entered. Since 3 < 5 and 2 < 3, the rule breaks. With three values, or with
            // SamplingQty of 5 or more, it passes. Entering more values than SamplingQty never
            // breaks it.
            if (detail.CheckTag == CheckTag.Range
                && detail.SamplingQty < valueconfig.Qty
                && detail.ValueList.Count < detail.SamplingQty)
                e.BrokenDescription = MessageBuilder(detail);
        }
    }

    /// <summary>
    /// 检验项目不合格的测试值必须填写缺陷描述
    /// </summary>
    [System.ComponentModel.DisplayName("出货检验单提交验证")]
    [System.ComponentModel.Description("检验项目不合格测试值必须填写缺陷描述")]
    public class OobBillDetailDescriptionRule : PropertyRule<OobInspBillDetail>
    {
        public OobBillDetailDescriptionRule()
        {
            MessageBuilder = e =>
            {
                var detail = e as OobInspBillDetail;
                var headInspectionBill = RF.GetById<OobInspBill>(detail.OobInspBillId);
                var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, headInspectionBill.DetailList, detail.CheckTag);
                return "{0} 行号:{1},项目:{2} 缺少缺陷描述".L10nFormat(detail.CheckTag.ToLabel(), index, detail.InspectItemName);
            };
        }
        protected override IManagedProperty Property
        {
            // Reported on DefectDescription, though the trigger is DefectQty.
            get { return BillDetailBase.DefectDescriptionProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as OobInspBillDetail;
            if (!detail.IsEnable || detail.OobInspBill == null)//出货检验单不存在
                return;

            if (!(detail.OobInspBill.InspectionStatus == InspectionStatus.Oobing))
                return;

            // Any positive DefectQty requires a description, and whitespace-only text counts as
            // missing. Example: DefectQty 1 with description "  " breaks the rule; DefectQty 0
            // never does.
            if (detail.DefectQty > 0 && string.IsNullOrWhiteSpace(detail.DefectDescription))
                e.BrokenDescription = MessageBuilder(detail);

        }
    }

    /// <summary>
    /// 不合格的检验项目必须填写缺陷代码
    /// </summary>
    [System.ComponentModel.DisplayName("出货检验单提交验证")]
    [System.ComponentModel.Description("不合格的检验项目必须填写缺陷代码")]
    public class OobBillDetailDefectRule : PropertyRule<OobInspBillDetail>
    {
        public OobBillDetailDefectRule()
        {
            MessageBuilder = e =>
            {
                var detail = e as OobInspBillDetail;
                var headInspectionBill = RF.GetById<OobInspBill>(detail.OobInspBillId);
                var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, headInspectionBill.DetailList, detail.CheckTag);
                return "{0} 行号:{1},项目:{2} 缺少缺陷代码".L10nFormat(detail.CheckTag.EnumToLabel(), index, detail.InspectItemName);
            };
        }
        protected override IManagedProperty Property
        {
            // Reported on DefectCodes, the same way the description rule reports on its own field.
            get { return BillDetailBase.DefectCodesProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as OobInspBillDetail;

            if (!detail.IsEnable || detail.OobInspBill == null)//出货检验单不存在
                return;

            if (!(detail.OobInspBill.InspectionStatus == InspectionStatus.Oobing))
                return;
            // DefectCodes that are null, empty or whitespace all count as missing once DefectQty
            // is above zero.
            if (detail.DefectQty > 0M && (detail.DefectCodes.IsNullOrEmpty() || detail.DefectCodes.IsNullOrWhiteSpace()))
                e.BrokenDescription = MessageBuilder(detail);

        }
    }


    /// <summary>
    /// 出货检验单的检验值是否已经填写
    /// </summary>
    [System.ComponentModel.DisplayName("出货检验单提交验证")]
    [System.ComponentModel.Description("出货检验单提交验证所有检验值是否已经填写")]
    public class SumbitOobBillValueNotNullRule : PropertyRule<OobInspBillDetail>
    {
        public SumbitOobBillValueNotNullRule()
        {
            MessageBuilder = e =>
            {
                var detail = e as OobInspBillDetail;
                var headInspectionBill = RF.GetById<OobInspBill>(detail.OobInspBillId);
                var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, headInspectionBill.DetailList, detail.CheckTag);
                return "行号:{0},项目:{1} 缺少检验值".L10nFormat(index, detail.InspectItemName);
            };
        }
        protected override IManagedProperty Property
        {
            get { return OobInspBillDetail.ValueListProperty; }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as OobInspBillDetail;

            // GeneralParam details hold a judgement rather than test values, so there is nothing
            // to check.
            if (!detail.IsEnable || detail.OobInspBill == null || detail.CheckTag == CheckTag.GeneralParam)//不合格判定无需验证测试值是否为空
                return;

            if (!(detail.OobInspBill.InspectionStatus == InspectionStatus.Oobing))
            {
                return;
            }
            // Sorting by Index makes the first SamplingQty entries the first samples, whatever
            // order ValueList is stored in.
            var vals = detail.ValueList.OrderBy(p => p.Index).ToList();

            // The loop is bounded by both SamplingQty and vals.Count, so a short list is never
            // indexed past its end. A shortfall in the count is not reported here. Example:
            // SamplingQty 3 with values Index 1, 2, 3, where Index 2 has a null CheckValue: the
            // loop breaks at i = 1.
            for (int i = 0; i < detail.SamplingQty && i < vals.Count; i++)
            {
                OobInspVal val = vals[i];
                // A null entry and a null CheckValue both break the rule. The loop stops at the
                // first hit because one message covers the whole detail.
                if (val?.CheckValue == null)
                {
                    e.BrokenDescription = MessageBuilder(detail);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 检验产品是否关联出货检验单不能删除
    /// </summary>
    [System.ComponentModel.DisplayName("产品删除验证规则")]
    [System.ComponentModel.Description("关联出货检验单不能删除")]
    public class ItemNoReferenceOobBillRule : EntityRule<Item>
    {
        public ItemNoReferenceOobBillRule()
        {
            // Runs only when an Item is being deleted.
            Scope = EntityStatusScopes.Delete;
            ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as Item;
            // The second argument is true here and false in the customer rule, which is the only
            // difference between the two lookups. Any count above zero blocks the delete.
            if (AppRuntime.Service.Resolve<OobInspBillController>().GetOobInspBills(item.Id, true).Count >0)
                e.BrokenDescription = "物料[{0}]已经被[{1}]引用，不能删除".L10nFormat(item.Code, "出货检验单");
        }
    }

    /// <summary>
    /// 验证客户是否关联出货检验单
    /// </summary>
    [System.ComponentModel.DisplayName("客户删除验证规则")]
    [System.ComponentModel.Description("关联出货检验单的客户不能删除")]
    public class CustomerNoReferenceOobBillRule : EntityRule<Customer>
    {
        public CustomerNoReferenceOobBillRule()
        {
            Scope = EntityStatusScopes.Delete;
            ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var customer = entity as Customer;
            // Same lookup as the item rule, but passing the customer id with false.
            if (AppRuntime.Service.Resolve<OobInspBillController>().GetOobInspBills(customer.Id, false).Count > 0)
                e.BrokenDescription = "不能删除，客户被出货检验单引用".L10N();
        }
    }

    /// <summary>
    /// 检验方式删除规则
    /// </summary>
    [System.ComponentModel.DisplayName("检验方式规则验证")]
    [System.ComponentModel.Description("检验方式被引用时不允许删除验证")]
    public class UnDeleteInspetionMode : EntityRule<InspectionMode>
    {
        public UnDeleteInspetionMode()
        {
            Scope = EntityStatusScopes.Delete;
            ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var inspectionMode = entity as InspectionMode;
            // OobBillHasInspectionMode answers yes or no directly; the mode's Name goes into the
            // message.
            if (AppRuntime.Service.Resolve<OobInspBillController>().OobBillHasInspectionMode(inspectionMode.Id))
                e.BrokenDescription = "检验方式{0}已被出货检验单引用，不允许删除".L10nFormat(inspectionMode.Name);
        }
    }
}
