/*
 * Validates adjustment bills and the quantity on their detail lines. OnhandAdjustValidateRule
 * checks the whole bill: it needs a non-empty detail list and no two lines on the same on-hand
 * record. Lines with an LPN must still match their on-hand record. For the bill's OrderType, the
 * line must have a new value that differs from the old one. AdjustQtyRule checks one detail's
 * AdjustQty against zero and against the available quantity. Each failed check reports by
 * assigning e.BrokenDescription.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.CSM.Customers;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 明细验证规则
    /// </summary>
    [DisplayName("库存属性变更验证规则")]
    [Description("库存属性变更验证规则")]
    public class OnhandAdjustValidateRule : EntityRule<OnhandAdjust>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public OnhandAdjustValidateRule()
        {
            // Flags the rule to connect to the data source; Validate follows references to on-hand
            // records and looks up customers.
            this.ConnectToDataSource = true;
        }

        /// <summary>
        /// Validate
        /// </summary>
        /// <param name="entity">实体类</param>
        /// <param name="e">输入实体</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var bill = entity as OnhandAdjust;
            // An empty detail list is reported, and the next check then ends validation, so no
            // line checks run.
            if (bill.Detail.Count == 0)
            {
                e.BrokenDescription = "明细不能为空".L10N();
            }

            if (bill.Detail.Count <= 0)
            {
                return;
            }


            // Lines that share one LotLpnOnhandId point at the same on-hand record; for example,
            // two lines with id 501 form a group of two and fail.
            var istrue = bill.Detail.GroupBy(p => p.LotLpnOnhandId).Any(p => p.Count() > 1);
            if (istrue)
            {
                e.BrokenDescription = "不允许存在物料编码、批次、库位、LPN、货主、项目都相同的两行明细行".L10N();
            }

            // Lines are checked in list order, and each failure assigns BrokenDescription again,
            // so a later failure assigns after an earlier one.
            bill.Detail.ForEach(p =>
            {
                // An LPN of "*" or an empty LPN skips the on-hand comparisons; otherwise the
                // record must still be in the bill's warehouse and at the line's location, with
                // the line's storer and state.
                if (p.Lpn != "*" && !p.Lpn.IsNullOrEmpty())
                {
                    if (p.LotLpnOnhand.WarehouseId != bill.WarehouseId) e.BrokenDescription = "行【{0}】的LPN不存在仓库【{1}】".L10nFormat(p.LineNo, p.OnhandAdjust.Warehouse.Name);
                    if (p.LotLpnOnhand.StorageLocationId != p.StorageLocationId) e.BrokenDescription = "行【{0}】的LPN不存在库位【{1}】".L10nFormat(p.LineNo, p.StorageLocation.Name);
                    if (p.LotLpnOnhand.StorerCode != p.StorerCode) e.BrokenDescription = "行【{0}】的货主已变更".L10nFormat(p.LineNo);
                    if (p.LotLpnOnhand.State != p.OnhandState) e.BrokenDescription = "行【{0}】的库存状态已变更".L10nFormat(p.LineNo);
                }
                if (bill.OrderType == OrderType.货主变更 && p.NewStorerCode.IsNullOrEmpty()) e.BrokenDescription = "行【{0}】新货主不能为空".FormatArgs(p.LineNo);
                if (bill.OrderType == OrderType.库存状态变更 && !p.NewOnhandState.HasValue) e.BrokenDescription = "行【{0}】新库存状态不能为空".FormatArgs(p.LineNo);
                // If both the old and the new storer are empty, this check fires as well as the
                // empty check above.
                if (bill.OrderType == OrderType.货主变更 && p.StorerCode == p.NewStorerCode) e.BrokenDescription = "行【{0}】原货主和新货主不能一致".FormatArgs(p.LineNo);
                // A "*" new storer passes the empty and equality checks but skips the customer
                // lookup; any other new code must resolve to an enabled customer.
                if (bill.OrderType == OrderType.货主变更 && !p.NewStorerCode.IsNullOrEmpty() && p.StorerCode != p.NewStorerCode && p.NewStorerCode != "*")
                {
                    var customer = ((IServiceResolver)AppRuntime.Service).Resolve<CustomerController>().GetEnableCustomer(p.NewStorerCode);
                    if (customer == null) e.BrokenDescription = "行【{0}】新货主不存在客户表中".FormatArgs(p.LineNo);
                }

                // Project and task changes follow the same pattern: the new value is required and
                // must differ from the original.
                if (bill.OrderType == OrderType.项目号变更 && p.NewProjectNo.IsNullOrEmpty()) e.BrokenDescription = "行【{0}】新项目不能为空".FormatArgs(p.LineNo);
                if (bill.OrderType == OrderType.项目号变更 && p.ProjectNo == p.NewProjectNo) e.BrokenDescription = "行【{0}】原项目和新项目不能一致".FormatArgs(p.LineNo);
                if (bill.OrderType == OrderType.任务号变更 && p.NewTaskNo.IsNullOrEmpty()) e.BrokenDescription = "行【{0}】新任务号不能为空".FormatArgs(p.LineNo);
                if (bill.OrderType == OrderType.任务号变更 && p.TaskNo == p.NewTaskNo) e.BrokenDescription = "行【{0}】原任务号和新任务号不能一致".FormatArgs(p.LineNo);
            });
        }
    }

    /// <summary>
    /// 明细验证规则
    /// </summary>
    [DisplayName("变更数验证规则")]
    [Description("变更数必须大于0")]
    public class AdjustQtyRule : PropertyRule<OnhandAdjustDetail>
    {
        /// <summary>
        /// Attaches this rule to AdjustQtyProperty of the detail line.
        /// </summary>
        protected override IManagedProperty Property
        {
            get { return OnhandAdjustDetail.AdjustQtyProperty; }
        }

        /// <summary>
        /// Validate
        /// </summary>
        /// <param name="entity">实体类</param>
        /// <param name="e">输入实体</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as OnhandAdjustDetail;
            if (item != null)
            {
                // AdjustQty is nullable, and null <= 0 is false, hence the explicit null test.
                // With AvailableQty 10, an AdjustQty of 0 fails the first branch, 12 fails the
                // second, and 10 passes.
                if (item.AdjustQty == null || item.AdjustQty <= 0)
                    e.BrokenDescription = "行【{0}】变更数【{1}】必须大于0".L10nFormat(item.LineNo, item.AdjustQty);
                else if (item.AdjustQty > item.AvailableQty)
                    e.BrokenDescription = "行【{0}】变更数【{1}】不可大于可用量【{2}】".L10nFormat(item.LineNo, item.AdjustQty, item.AvailableQty);
            }
        }
    }
}
