/*
 * Validation rules for incoming-inspection bill details, plus rules that block deleting master
 * data that such bills reference. Each detail rule is bound to one managed property and runs a
 * chain of early-return guards, such as a disabled detail, a missing parent bill or the wrong
 * inspection status. It sets e.BrokenDescription only when its final condition fails. Its message
 * comes from a MessageBuilder set in the constructor, which reloads the parent bill by id and asks
 * BillBaseController for the detail's row index within its CheckTag. The three delete rules run in
 * delete scope only and refuse the delete when IqcBillController reports a referencing bill.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.Utils;

namespace CYVIVO.IQC.IqcBills
{
    /// <summary>
    /// 确认合格单据验证规则
    /// </summary>
    [DisplayName("确认合格单据补录报告验证")]
    [Description("确认合格单据在补录报告过程中检验项目必须合格")]
    public class ConfirmPassBillRule : PropertyRule<IqcBillDetail>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ConfirmPassBillRule()
        {
            // The builder runs only when Validate calls it with the failing detail, so the bill
            // reload and index lookup cost nothing for details that pass.
            base.MessageBuilder = e =>
                {
                    IqcBillDetail detail = e as IqcBillDetail;
                    // The bill is fetched by IqcBillId rather than through detail.IqcBill, so the
                    // row index is computed against the detail list as loaded from the repository.
                    IqcBill bill = RF.GetById<IqcBill>(detail.IqcBillId);
                    // The index is counted among details that share the same CheckTag, so the
                    // reported row number matches the row within that group.
                    var _index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail , bill.DetailList , detail.CheckTag);
                    return "该单据为确认合格单据，{0} 行号:{1},项目:{2} 必须为合格".L10nFormat(detail.CheckTag.ToLabel(), _index, detail.InspectItemName);
                };
        }

        /// <summary>
        /// 验证的属性
        /// </summary>
        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailBase.InspectionResultProperty;
            }
        }

        /// <summary>
        /// 验证函数
        /// </summary>
        protected override void Validate(IEntity entity,RuleArgs e)
        {
            // A disabled detail, a detail with no parent bill, or a bill not flagged IsConfirmPass
            // skips the check entirely.
            IqcBillDetail detail = entity as IqcBillDetail;
            if (!detail.IsEnable)
                return;

            if (detail.IqcBill == null)
                return;

            if (!detail.IqcBill.IsConfirmPass)
                return;

            // Only an explicit Fail breaks the rule; any other InspectionResult value passes for a
            // confirm-pass bill.
            if (detail.InspectionResult == InspectionResult.Fail)
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }

    /// <summary>
    /// 检验单实验数量验证
    /// 检验项为定量类型时，样本测试数量须大于配置项里默认的样本生成数量
    /// 生成的检验值里不与实体的检验值重复的数量>=配置项里默认的样本生成数量
    /// </summary>
    [DisplayName("来料检验单提交验证")]
    [Description("定量检验项目测试样本数须大于配置项里默认的样本生成数量")]
    public class IqcBillDetailValueQtyRule : PropertyRule<IqcBillDetail>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public IqcBillDetailValueQtyRule()
        {
            base.MessageBuilder = e =>
            {
                IqcBillDetail detail = e as IqcBillDetail;
                IqcBill bill = RF.GetById<IqcBill>(detail.IqcBillId);
                var _index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "定量 行号:{0},项目:{1} 样本测试数量须大于等于配置项里配置的默认“生成检验值样本数量”".L10nFormat(_index, detail.InspectItemName);
            };
        }

        /// <summary>
        /// 验证的属性
        /// </summary>
        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailCore.SamplingQtyProperty;
            }
        }

        /// <summary>
        /// 验证函数
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            IqcBillDetail detail = entity as IqcBillDetail;
            if (!detail.IsEnable)
                return;

            if (detail.IqcBill == null)
                return;

            // The check applies only while the bill is at FirstJudgement; at any other status the
            // sample count is not enforced.
            if (detail.IqcBill.InspectionStatus != InspectionStatus.FirstJudgement)
                return;

            if (detail.CheckTag == CheckTag.ChangeDate)
                return;

            // Inspection-free and factory-inspected bills need no test values, and a
            // confirm-inspection bill already confirmed as pass is exempt too.
            if (detail.IqcBill.InspectionCharacteristics == InspectionCharacteristics.InspectionFree
                || detail.IqcBill.InspectionCharacteristics == InspectionCharacteristics.FactoryInspection)
                return;

            if (detail.IqcBill.InspectionCharacteristics == InspectionCharacteristics.ConfirmInspection && detail.IqcBill.IsConfirmPass)
                return;

            var bill = detail.IqcBill;
            if (bill.InspectionCharacteristics == InspectionCharacteristics.ItemRecurringInspection)
            {
                // The exemption is looked up per supplier and item pair; if no characteristics
                // record exists, the bill is validated normally.
                var groupService = AppRuntime.Service.Resolve<ItemInspCharacteristicsController>();
                var ItemInspCharacteristics = groupService.GetInspCharacteristics(bill.SupplierId, bill.ItemId);

                // Recurring inspection is exempt while SkipBatches has not passed IntervalPeriod,
                // or while today is within IntervalPeriod days of InspectDateBegin.
                if (ItemInspCharacteristics != null && (ItemInspCharacteristics.SkipBatches <= ItemInspCharacteristics.IntervalPeriod ||
                        (ItemInspCharacteristics.InspectDateBegin != null && ItemInspCharacteristics.IntervalPeriod != null
                            && DateTime.Now <= ItemInspCharacteristics.InspectDateBegin.Value.AddDays(ItemInspCharacteristics.IntervalPeriod.Value))))
                    return;
            }

            // The configured default sample quantity for IqcBill is the threshold that this rule
            // and IqcBillValueQtyRule compare SamplingQty against.
            var valueConfig = ConfigService.GetConfig(new ValueConfig(), typeof(IqcBill)) as ValueConfigValue;

            // The stored copy of the detail is loaded so that values already saved and values only
            // in memory are counted together; for a new detail with no stored copy, the in-memory
            // list is united with itself.
            var originDetail = RF.GetById<IqcBillDetail>(detail.Id);
            // Two values count as one when their Ids match and the first is not marked Deleted.
            var unionValueList = detail.ValueList.Union(originDetail?.ValueList ?? detail.ValueList).Distinct((x, y) => x.Id == y.Id && x.PersistenceStatus != PersistenceStatus.Deleted).ToList();
            // Example: with a configured Qty of 5 and SamplingQty of 8, three distinct values
            // break the rule and five pass; a SamplingQty below 5 is left to IqcBillValueQtyRule.
            if (detail.CheckTag == CheckTag.Quantitative && detail.SamplingQty >= valueConfig.Qty && unionValueList.Count() < valueConfig.Qty)
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }

    /// <summary>
    /// 校验检验项下的实例检验结果与应校验的数量是否一致
    /// </summary>
    [DisplayName("来料检验单提交验证")]
    [Description("样本数小于配置默认数量时，则测试值录入数量须等于样本数")]
    public class IqcBillValueQtyRule : PropertyRule<IqcBillDetail>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public IqcBillValueQtyRule()
        {
            base.MessageBuilder = e =>
            {
                IqcBillDetail detail = e as IqcBillDetail;
                IqcBill bill = RF.GetById<IqcBill>(detail.IqcBillId);
                var _index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "定量 行号:{0},项目:{1} 样本数小于配置默认数量时,测试值录入数量须等于样本数".L10nFormat(_index, detail.InspectItemName);
            };
        }

        /// <summary>
        /// 验证的属性
        /// </summary>
        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailCore.SamplingQtyProperty;
            }
        }

        /// <summary>
        /// 验证函数
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            // The guards repeat those of IqcBillDetailValueQtyRule, so the two rules exempt
            // exactly the same bills and differ only in their final comparison.
            IqcBillDetail detail = entity as IqcBillDetail;
            if (!detail.IsEnable)
                return;

            if (detail.IqcBill == null)
                return;

            if (detail.IqcBill.InspectionStatus != InspectionStatus.FirstJudgement)
                return;

            if (detail.CheckTag == CheckTag.ChangeDate)
                return;

            if (detail.IqcBill.InspectionCharacteristics == InspectionCharacteristics.InspectionFree
                || detail.IqcBill.InspectionCharacteristics == InspectionCharacteristics.FactoryInspection)
                return;

            if (detail.IqcBill.InspectionCharacteristics == InspectionCharacteristics.ConfirmInspection && detail.IqcBill.IsConfirmPass)
                return;

            var bill = detail.IqcBill;
            if (bill.InspectionCharacteristics == InspectionCharacteristics.ItemRecurringInspection)
            {
                var groupService = AppRuntime.Service.Resolve<ItemInspCharacteristicsController>();
                var ItemInspCharacteristics = groupService.GetInspCharacteristics(bill.SupplierId, bill.ItemId);

                // IntervalPeriod is nullable, so when it is null the lifted comparison is false
                // and both exemption branches fail. Example: with InspectDateBegin on the 1st and
                // IntervalPeriod 30, the bill stays exempt until 30 days after that date.
                if (ItemInspCharacteristics != null && (ItemInspCharacteristics.SkipBatches <= ItemInspCharacteristics.IntervalPeriod ||
                        (ItemInspCharacteristics.InspectDateBegin != null && ItemInspCharacteristics.IntervalPeriod != null
                            && DateTime.Now <= ItemInspCharacteristics.InspectDateBegin.Value.AddDays(ItemInspCharacteristics.IntervalPeriod.Value))))
                    return;
            }

            var valueConfig = ConfigService.GetConfig(new ValueConfig(), typeof(IqcBill)) as ValueConfigValue;

            var originDetail = RF.GetById<IqcBillDetail>(detail.Id);
            var unionValueList = detail.ValueList.Union(originDetail?.ValueList ?? detail.ValueList).Distinct((x, y) => x.Id == y.Id && x.PersistenceStatus != PersistenceStatus.Deleted).ToList();
            // Example: with a configured Qty of 5 and SamplingQty of 3, two distinct values break
            // the rule and three pass; a SamplingQty of 5 or more is judged by the other rule
            // instead.
            if (detail.CheckTag == CheckTag.Quantitative && detail.SamplingQty < valueConfig.Qty && unionValueList.Count() < detail.SamplingQty)
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }

    /// <summary>
    /// 缺陷描述验证规则
    /// </summary>
    [DisplayName("来料检验单提交验证")]
    [Description("检验项目不合格必须填写缺陷描述")]
    public class IqcBillDetailDescriptionRule : PropertyRule<IqcBillDetail>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public IqcBillDetailDescriptionRule()
        {
            base.MessageBuilder = e =>
            {
                IqcBillDetail detail = e as IqcBillDetail;
                IqcBill bill = RF.GetById<IqcBill>(detail.IqcBillId);
                var _index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "{0} 行号:{1},项目:{2} 缺少缺陷描述".L10nFormat(EnumViewModel.EnumToLabel(detail.CheckTag), _index, detail.InspectItemName);
            };
        }

        /// <summary>
        /// 验证的属性
        /// </summary>
        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailBase.DefectDescriptionProperty;
            }
        }

        /// <summary>
        /// 验证函数
        /// </summary>
        protected override void Validate(IEntity entity,RuleArgs e)
        {
            IqcBillDetail detail = entity as IqcBillDetail;
            if (!detail.IsEnable)
                return;

            if (detail.IqcBill == null)
                return;

            // Any detail with a positive DefectQty at first judgement needs a non-blank
            // description; a whitespace-only description counts as missing.
            if (detail.IqcBill.InspectionStatus != InspectionStatus.FirstJudgement)
                return;

            // The trigger is DefectQty, not InspectionResult, so a detail marked as passed that
            // still records defects also needs a description.
            if (detail.DefectQty > 0
                && String.IsNullOrWhiteSpace(detail.DefectDescription))
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }

    /// <summary>
    /// 缺陷代码验证规则
    /// </summary>
    [DisplayName("来料检验单提交验证")]
    [Description("检验项目不合格必须填写缺陷代码")]
    public class PatrolInspBillDetailDefectRule : PropertyRule<IqcBillDetail>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PatrolInspBillDetailDefectRule()
        {
            base.MessageBuilder = e =>
            {
                IqcBillDetail detail = e as IqcBillDetail;
                IqcBill bill = RF.GetById<IqcBill>(detail.IqcBillId);
                var _index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);
                return "{0} 行号:{1},项目:{2} 缺少缺陷代码".L10nFormat(EnumViewModel.EnumToLabel(detail.CheckTag), _index, detail.InspectItemName);
            };
        }

        /// <summary>
        /// 验证的属性
        /// </summary>
        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailBase.DefectCodesProperty;
            }
        }

        /// <summary>
        /// 验证函数
        /// </summary>
        protected override void Validate(IEntity entity,RuleArgs e)
        {
            IqcBillDetail detail = entity as IqcBillDetail;
            // The guard order differs from the other rules, but the outcome does not: each guard
            // only returns early.
            if (detail.IqcBill == null)
                return;

            if (!detail.IsEnable)
                return;

            if (detail.IqcBill.InspectionStatus != InspectionStatus.FirstJudgement)
                return;

            // A DefectCodes value that is empty or only whitespace counts as missing whenever
            // DefectQty is above zero.
            if (detail.DefectQty > 0
                && (String.IsNullOrEmpty(detail.DefectCodes) || String.IsNullOrWhiteSpace(detail.DefectCodes)))
            {
                e.BrokenDescription = MessageBuilder(detail);
            }
        }
    }

    /// <summary>
    /// 物料验证规则
    /// </summary>
    [DisplayName("物料删除验证规则")]
    [Description("关联物料不能删除")]
    public class ItemNoReferenceIqcBillRule : EntityRule<Item>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ItemNoReferenceIqcBillRule()
        {
            // The rule is limited to deletes and flagged to connect to the data source, because
            // Validate queries existing bills.
            this.Scope = EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }

        /// <summary>
        /// 验证规则
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="e">验证参数</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            Item item = entity as Item;
            // Any nonzero count of bills that use the item blocks the delete; the message names
            // the item by Code.
            if (AppRuntime.Service.Resolve<IqcBillController>().IqcBillHasItem(item.Id).Count > 0)
                e.BrokenDescription = "物料[{0}]已经被[{1}]引用，不能删除".L10nFormat(item.Code, "来料检验单");
        }
    }

    /// <summary>
    /// 供应商验证规则
    /// </summary>
    [DisplayName("供应商删除验证规则")]
    [Description("关联供应商不能删除")]
    public class SupplierNoReferenceIqcBillRule : EntityRule<Supplier>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SupplierNoReferenceIqcBillRule()
        {
            this.Scope = EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }

        /// <summary>
        /// 验证规则
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="e">验证参数</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            Supplier supplier = entity as Supplier;
            // The supplier delete is blocked as soon as one referencing bill is found.
            if (AppRuntime.Service.Resolve<IqcBillController>().IqcBillHasSupplier(supplier.Id).Count > 0)
                e.BrokenDescription = "不能删除，供应商被来料检验单引用".L10N();
        }
    }

    /// <summary>
    /// Refuses to delete an inspection mode that any incoming-inspection bill still uses.
    /// </summary>
    [DisplayName("检验方式规则验证")]
    [Description("检验方式被引用时不允许删除验证")]
    public class UnDeleteInspetionMode : EntityRule<InspectionMode>
    {
        public UnDeleteInspetionMode()
        {
            this.Scope = EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var inspetionMode = entity as InspectionMode;
            // Unlike the item and supplier checks, this controller call returns a boolean directly
            // rather than a list to count.
            if (AppRuntime.Service.Resolve<IqcBillController>().IqcBillHasInspectionMode(inspetionMode.Id))
                e.BrokenDescription = "检验方式{0}已被来料检验单引用，不允许删除".L10nFormat(inspetionMode.Name);
        }
    }
}
