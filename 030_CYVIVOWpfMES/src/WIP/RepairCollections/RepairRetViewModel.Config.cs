/*
 * Sets up the detail form for RepairRetViewModel. It takes its authorization from
 * RepairCollectionViewModel, lays fields out in one column, attaches RepairRetBehavoir and clears
 * the default commands. Inside the ordered block, each lookup field loads its data on demand from
 * a controller resolved through AppRuntime.Service, and most of them reload every time their popup
 * opens. Several fields are hidden but still have data sources, so their values can be set without
 * being shown.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.Common;
using CYVIVO.Common.Catalogs;
using CYVIVO.Common.Resources;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Transactions;
using CYVIVO.LES.RetreatItemManage;
using CYVIVO.Resources.WipResources;
using CYVIVO.Warehouses;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.MES.WIP.RepairCollections.Behavoirs;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Wpf.MES.WIP.RepairCollections
{
    class RepairRetViewModelViewConfig : CYVIVO.WPFViewConfig<RepairRetViewModel>
    {
        protected override void ConfigView()
        {
            // The list view is authorized against the RepairCollectionViewModel type, so access
            // follows that screen's permissions.
            this.View.AssignAuthorize<RepairRetViewModel>(typeof(RepairCollectionViewModel));
        }

        protected override void ConfigDetailsView()
        {
            this.View.AssignAuthorize<RepairRetViewModel>(typeof(RepairCollectionViewModel));
            View.HasDetailColumnsCount(1);
            View.AddBehavior(typeof(RepairRetBehavoir));
            // Only the default commands are cleared. The behavior added on the line above stays
            // attached.
            this.View.ClearCommands();
            using (View.OrderProperties(1))
            {
                // The transaction list is always filtered to OrderType.AbnormalMaterialReturn,
                // whatever the model's state.
                this.View.Property(p => p.TransactionId).UseDataSource((e, p, s) =>
                {
                    var model = e as RepairRetViewModel;

                    return AppRuntime.Service.Resolve<CYVIVO.Inventory.Transactions.TransactionController>().GetTransactions(OrderType.AbnormalMaterialReturn);
                }).UsePagingLookUpEditor(e =>
                {
                    // The data is queried again on each popup, so transactions created since the
                    // last opening appear.
                    e.ReloadDataOnPopping = true;
                }).ShowInDetail(1);

                // The lambda returns false for every model, so the warehouse field is always
                // hidden.
                this.View.Property(p => p.WarehouseId).Visibility(p => false).ShowInDetail(1);

                this.View.Property(p => p.RepItemCode).UseDataSource((e, p, s) =>
                {
                    var retItemController = AppRuntime.Service.Resolve<RetreatItemManageController>();

                    // Feed reasons are mapped to Catalog entries, so the editor below stores Code
                    // as the value and shows Name.
                    var newReasonData = retItemController.GetFeedReason().Select(t => new Catalog { Code = t.Code, Name = t.Name }).AsEntityList();

                    return newReasonData;
                }).UsePagingLookUpEditor(e =>
                {
                    e.ReloadDataOnPopping = true;
                    e.ValueMember = Catalog.CodeProperty.Name;
                    e.DisplayMember = Catalog.NameProperty.Name;
                }).Visibility(p => false)
                    .ShowInDetail(1);

                this.View.Property(p => p.RepDepart).UseDataSource((e, p, s) =>
                {
                    // Resources are filtered by the current AppRuntime.IdentityId, and the
                    // lookup's p and s arguments are passed through.
                    return AppRuntime.Service.Resolve<WipResourceController>().GetWipResources(AppRuntime.IdentityId, p, s);
                }).Visibility(p => false).ShowInDetail(1);

                this.View.Property(p => p.RepEmployee).UseDataSource((e, p, s) =>
                {
                    var model = e as RepairRetViewModel;

                    // Employees depend on the chosen department. If RepDepartId is null,
                    // GetValueOrDefault passes 0. Because data reloads on popping, changing the
                    // department refreshes this list the next time it opens.
                    return AppRuntime.Service.Resolve<WipResourceApiController>().GetEmployeeByWipResource(model.RepDepartId.GetValueOrDefault(), p, s);
                }).UsePagingLookUpEditor(e =>
                {
                    e.ReloadDataOnPopping = true;
                }).Visibility(p => false).ShowInDetail(1);

                this.View.Property(p => p.Remark).ShowInDetail(1);
            }
        }
    }
}
