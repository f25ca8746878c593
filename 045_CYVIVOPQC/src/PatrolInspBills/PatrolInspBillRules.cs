/*
 * Validation rules for patrol inspection bills, plus guards against deleting master data that such
 * bills use. The two property rules only look at enabled detail lines whose bill is marked
 * NotQualified. On those lines, a positive defect quantity requires both a defect description and
 * defect codes. When a line fails, the message names its check tag, its line number, its process
 * and its item. The four entity rules run only on delete. Each asks PatrolInspBillController
 * whether any patrol bill refers to the work order number, process name, item id or inspection
 * mode id, and blocks the delete if one does.
 */
using CYVIVO.DataAuth;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Utils;
using System.ComponentModel;
using static CYVIVO.PQC.PatrolInspBills.PatrolInspBillDetail;

namespace CYVIVO.PQC.PatrolInspBills
{
    /// <summary>
    /// 巡检单行项目描述必须填写
    /// </summary>
    [DisplayName("巡检单提交验证")]
    [Description("检验项目不合格必须填写缺陷描述")]
    public class PatrolInspBillDetailDescriptionRule : PropertyRule<PatrolInspBillDetail>
    {
        /// <summary>
        /// Message for a missing defect description: uses the parent bill to find the line
        /// number among lines of the same check tag.
        /// </summary>
        public PatrolInspBillDetailDescriptionRule()
        {
            // Validate calls this builder with the failing detail. It reads
            // detail.PatrolInspBill.DetailList, so it depends on Validate having already returned
            // for lines with no parent bill. The line number is whatever IndexOfDetails returns
            // for the bill's detail list and this detail's CheckTag.
            this.MessageBuilder = e =>
            {
                var detail = e as PatrolInspBillDetail;
                var info = detail.PatrolInspBill;
                var lineNo = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, info.DetailList,
                    detail.CheckTag);
                return "{0} 行号:{1},工序:{2},项目:{3} 缺少缺陷描述".L10nFormat(
                        detail.CheckTag.EnumToLabel(), lineNo, detail.Process.Name, detail.InspectItemName); ;
            };
        }

        /// <summary>
        /// Binding to DefectDescriptionProperty makes the broken rule point at the description
        /// field.
        /// </summary>
        protected override IManagedProperty Property
        {
            get
            {
                return BillDetailBase.DefectDescriptionProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as PatrolInspBillDetail;
            // Disabled lines and lines not attached to a bill are skipped. The null check also
            // protects MessageBuilder, which dereferences the bill.
            if (!detail.IsEnable|| detail.PatrolInspBill== null) return;
            // The bill-level status decides the check. On a bill that is not NotQualified, a line
            // with defect quantity and no description passes.
            if (!(detail.PatrolInspBill.InspectionStatus==InspectionStatus.NotQualified)) return;

            // Example: DefectQty 2 with a description of only spaces breaks the rule. DefectQty 0
            // with an empty description passes.
            if (detail.DefectQty>decimal.Zero && detail.DefectDescription.IsNullOrWhiteSpace())
            {
                e.BrokenDescription = this.MessageBuilder(detail);
            }
        }

    }

    /// <summary>
    /// 巡检单行项目缺陷代码规则
    /// </summary>
    [DisplayName("巡检单提交验证")]
    [Description("检验项目不合格必须填写缺陷代码")]
    public class PatrolInspBillDetailDefectRule : PropertyRule<PatrolInspBillDetail>
    {
        public PatrolInspBillDetailDefectRule()
        {
            this.MessageBuilder = e =>
            {
                var detail = e as PatrolInspBillDetail;
                var info = detail.PatrolInspBill;
                var lineNo = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, info.DetailList,
                    detail.CheckTag);
                return "{0} 行号:{1},工序:{2},项目:{3} 缺少缺陷代码".L10nFormat(
                        detail.CheckTag.EnumToLabel(), lineNo, detail.Process.Name, detail.InspectItemName); ;
            };
        }

        protected override IManagedProperty Property
        {
            get
            {
                // Binding to DefectCodesProperty makes the broken rule point at the defect code
                // field.
                return BillDetailBase.DefectCodesProperty;
            }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as PatrolInspBillDetail;
            // The checks are ordered differently from the description rule, but the outcome is the
            // same: no parent bill, a disabled line, or a bill that is not NotQualified all pass.
            if (detail.PatrolInspBill == null) return;

            if (detail.IsEnable && detail.PatrolInspBill.InspectionStatus==InspectionStatus.NotQualified)
            {
                // DefectCodes is checked as a string, so a null, empty or whitespace-only value
                // counts as missing whenever DefectQty is above zero.
                if (detail.DefectQty > decimal.Zero && (
                    detail.DefectCodes.IsNullOrEmpty() || detail.DefectCodes.IsNullOrWhiteSpace()))
                {
                    e.BrokenDescription = this.MessageBuilder(detail);
                }
            }
        }
    }

    /// <summary>
    /// 工单删除验证
    /// </summary>
    [DisplayName("工单删除验证规则")]
    [Description("关联工单不能删除")]
    public class WorkorderNoReferencePatrolInspRule : EntityRule<WorkOrder>
    {
        public WorkorderNoReferencePatrolInspRule()
        {
            // The Delete scope limits this rule to deleting a work order. ConnectToDataSource is
            // set because Validate queries stored bills.
            this.Scope = EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
             var wo=entity as WorkOrder ;
            
           

            // The lookup uses the work order number, not its id. Any non-empty result blocks the
            // delete.
            var patrolInspWoNo =
                AppRuntime.Service.Resolve<PatrolInspBillController>().PatrolInspBillHasWO(wo.No);
            if (patrolInspWoNo.Count > 0)
                e.BrokenDescription = "不能删除，工单被来PQC抽检单引用".L10N();

        }
    }

    /// <summary>
    /// 工序删除验证
    /// </summary>
    [DisplayName("工序删除验证规则")]
    [Description("关联工序不能删除")]
    public class ProcessNoReferencePatrolInspRule : EntityRule<Process>
    {
        public ProcessNoReferencePatrolInspRule()
        {
            this.Scope = EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var process = entity as Process;
         
            // Processes are matched by Name, so any bill that holds a process with this name
            // blocks the delete.
            var patrolIsnProc =
                AppRuntime.Service.Resolve<PatrolInspBillController>().PatrolInspBillHasProcess(process.Name);
            if (patrolIsnProc.Count > 0)
                e.BrokenDescription = "不能删除，工序被PQC巡检单引用".L10N();

        }
    }

    /// <summary>
    /// 物料删除验证规则
    /// </summary>
    [DisplayName("物料删除验证规则")]
    [Description("关联物料不能删除")]
    public class ItemNoReferencePatrolInspBillRule : EntityRule<Item>
    {
        public ItemNoReferencePatrolInspBillRule()
        {
            this.Scope = EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as Item;

            // Items are matched by Id. The message shows the item's Code and names the referring
            // bill type.
            var patrolInspectBtem =
                AppRuntime.Service.Resolve<PatrolInspBillController>().PatrolInspBillHasItem(item.Id);
            if (patrolInspectBtem.Count > 0)
                e.BrokenDescription =
                    "物料[{0}]已经被[{1}]引用，不能删除".L10nFormat(item.Code, "PQC巡检单");
        }
    }

    /// <summary>
    /// 检验方式删除验证规则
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

            // This controller call returns a bool rather than a list. True blocks the delete and
            // names the mode in the message.
            var inspectModePQC =
                AppRuntime.Service.Resolve<PatrolInspBillController>().PatrolInspBillHasInspectionMode(inspetionMode.Id);
            if (inspectModePQC)
                e.BrokenDescription = "检验方式{0}已被PQC巡检单引用，不允许删除".L10nFormat(inspetionMode.Name);

        }
    }
}
