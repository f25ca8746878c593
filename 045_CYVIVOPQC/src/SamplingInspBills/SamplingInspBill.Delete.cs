/*
 * Delete guards for master data that PQC sampling bills can point to: work orders, processes,
 * stations, items and inspection modes. Each rule is scoped to deleted entities with
 * ConnectToDataSource set, resolves SamplingInspBillController, and asks it whether any sampling
 * bill uses the entity's Id. A match sets a broken description, which blocks the delete. The four
 * list-returning lookups test for a Count above zero, while the inspection-mode lookup returns a
 * flag.
 */
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.MetaModel;
using CYVIVO.QMS.WorkOrders;
using System.ComponentModel;

namespace CYVIVO.PQC.SamplingInspBills {
    /// <summary>
    /// 工单删除验证规则
    /// </summary>
    [DisplayName("工单删除验证规则")]
    [Description("关联工单不能删除")]
    public class WorkorderNoReferenceSamplinInspRule : Domain.Validation.EntityRule<WorkOrder> {
        public WorkorderNoReferenceSamplinInspRule() {
            // Deleted scope limits the rule to removals; inserts and updates of work orders are
            // not checked here.
            Scope = EntityStatusScopes.Deleted;
            // The check has to query stored sampling bills, so the rule needs a live data-source
            // connection.
            ConnectToDataSource = true;
        }
        protected override void Validate(Domain.IEntity entity, RuleArgs e) {
            var woNo = entity as WorkOrder;
            var controller = AppRuntime.Service.Resolve<SamplingInspBillController>();
            // Any single referencing bill is enough to refuse the delete.
            if (controller.SamplingInspBillHasWO(woNo.Id).Count > 0) e.BrokenDescription = "不能删除，工单被来PQC抽检单引用".L10N();
        }
    }

    /// <summary>
    /// 工序删除验证规则
    /// </summary>
    [DisplayName("工序删除验证规则")]
    [Description("关联工序不能删除")]
    public class ProcessNoReferenceSamplingInspRule : Domain.Validation.EntityRule<Tech.Processs.Process> {
        public ProcessNoReferenceSamplingInspRule() {
            Scope = EntityStatusScopes.Deleted;
            ConnectToDataSource = true;
        }
        protected override void Validate(Domain.IEntity entity, RuleArgs e) {
            var wo = entity as Tech.Processs.Process;
            var controller = AppRuntime.Service.Resolve<SamplingInspBillController>();
            // The local is named wo but holds the process being deleted.
            if (controller.SamplingInspBillHasProcess(wo.Id).Count > 0) e.BrokenDescription = "不能删除，工序被来PQC抽检单引用".L10N();
        }
    }

    /// <summary>
    /// 工位删除验证规则
    /// </summary>
    [DisplayName("工位删除验证规则")]
    [Description("关联工位不能删除")]
    public class StationReferenceSamplingInspRule : Domain.Validation.EntityRule<Tech.Stations.Station> {
        public StationReferenceSamplingInspRule() {
            Scope = EntityStatusScopes.Deleted;
            ConnectToDataSource = true;
        }
        protected override void Validate(Domain.IEntity entity, RuleArgs e) {
            var station = entity as Tech.Stations.Station;
            var controller = AppRuntime.Service.Resolve<SamplingInspBillController>();
            // This message is assigned as a plain string, without the L10N() localisation call the
            // other rules make.
            if (controller.SamplingInspBillHasStation(station.Id).Count > 0) e.BrokenDescription = "不能删除，工位被来PQC抽检单引用";
        }
    }

    /// <summary>
    /// 物料删除验证规则
    /// </summary>
    [DisplayName("物料删除验证规则")]
    [Description("关联物料不能删除")]
    public class ItemNoReferenceIqcBillRule : Domain.Validation.EntityRule<Items.Item> {
        public ItemNoReferenceIqcBillRule() {
            Scope = EntityStatusScopes.Deleted;
            ConnectToDataSource = true;
        }
        protected override void Validate(Domain.IEntity entity, RuleArgs e) {
            var wo = entity as Items.Item;
            var controller = AppRuntime.Service.Resolve<SamplingInspBillController>();
            // The item's Code fills the first placeholder and the fixed bill-type name fills the
            // second.
            if (controller.SamplInspBillHasItem(wo.Id).Count > 0) e.BrokenDescription = "物料[{0}]已经被[{1}]引用，不能删除".L10nFormat(wo.Code, "PQC抽检单");
        }
    }

    /// <summary>
    /// 检验方式规则验证
    /// </summary>
    [DisplayName("检验方式规则验证")]
    [Description("检验方式被引用时不允许删除验证")]
    public class UnDeleteInspetionMode : Domain.Validation.EntityRule<InspectionMode> {
        public UnDeleteInspetionMode() {
            Scope = EntityStatusScopes.Deleted;
            ConnectToDataSource = true;
        }
        protected override void Validate(Domain.IEntity entity, RuleArgs e) {
            var inspectionMode = entity as InspectionMode;
            var controller = AppRuntime.Service.Resolve<SamplingInspBillController>();
            // The inspection mode's Name, not its Id, appears in the message.
            if (controller.SamplInspBillHasInspectionMode(inspectionMode.Id)) e.BrokenDescription = "检验方式{0}已被PQC抽检单引用，不允许删除".L10nFormat(inspectionMode.Name);
        }
    }
}
