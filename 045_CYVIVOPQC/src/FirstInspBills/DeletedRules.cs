/*
 * Three delete-time rules refuse to delete a work order, an item or an inspection mode while a PQC
 * first inspection bill still refers to it. Each rule limits its scope to deleted entities and
 * turns on data-source access so it can query stored bills. Each then asks the resolved
 * FirstInspBillController about references by the entity's Id, and a hit sets a localized
 * BrokenDescription.
 */
using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.MetaModel;

namespace CYVIVO.PQC.FirstInspBills
{
    /// <summary>
    /// 工单删除验证规则
    /// </summary>
    [DisplayName("工单删除验证规则")]
    [Description("关联工单不能删除")]
    public class WorkorderNoReferenceSamplinInspRule : EntityRule<WorkOrder>
    {
        public WorkorderNoReferenceSamplinInspRule()
        {
            // Scope limits this rule to work orders being deleted, so inserts and edits are not
            // checked here.
            this.Scope = EntityStatusScopes.Deleted;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var eWorkOrder = entity as WorkOrder;
            // A single bill returned for this work order Id is enough to block the deletion.
            if (AppRuntime.Service.Resolve<FirstInspBillController>().FirstInspBillHasWO(eWorkOrder.Id).Count > 0)
                e.BrokenDescription = "不能删除，工单被来PQC首检单引用".L10N();

        }
    }

    /// <summary>
    /// 物料删除验证规则
    /// </summary>
    [DisplayName("物料删除验证规则")]
    [Description("关联物料不能删除")]
    public class ItemNoReferenceIqcBillRule : EntityRule<Item>
    {
        public ItemNoReferenceIqcBillRule()
        {
            this.Scope = EntityStatusScopes.Deleted;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var eItem = entity as Item;

            // The message shows the item's Code, not its Id, so the user can tell which item is
            // blocked.
            if (AppRuntime.Service.Resolve<FirstInspBillController>().FirstInspBillHasItem(eItem.Id).Count > 0)   //是否被引用
                e.BrokenDescription = "物料[{0}]已经被[{1}]引用，不能删除".L10nFormat(eItem.Code, "PQC首检单");
        }
    }

    /// <summary>
    /// 检验方式规则验证
    /// </summary>
    [DisplayName("检验方式规则验证")]
    [Description("检验方式被引用时不允许删除验证")]
    public class UnDeleteInspetionMode : EntityRule<InspectionMode>
    {
        public UnDeleteInspetionMode()
        {
            this.Scope = EntityStatusScopes.Deleted;
            ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var species = entity as InspectionMode;
            // Unlike the two rules above, this controller call gives a yes/no answer rather than a
            // list to count.
            if (AppRuntime.Service.Resolve<FirstInspBillController>().FirstInspBillHasInspectionMode(species.Id))   //是否被引用
                e.BrokenDescription = "检验方式{0}已被PQC首检单引用，不允许删除".L10nFormat(species.Name);
        }
    }

} 
