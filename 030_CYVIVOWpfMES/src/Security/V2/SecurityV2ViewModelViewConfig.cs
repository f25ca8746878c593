/*
 * Sets up the detail view of SecurityV2ViewModel: authorization, a detail layout with padding 15,
 * six command types and one behavior, then each displayed property with its editor, label, span
 * and read-only rule. Properties attach to whichever group's using block is open when they are
 * declared, so their order in the code sets their place in the layout. All groups sit inside one
 * property-ordering scope.
 */
namespace CYVIVO.Wpf.MES.Security.V2 {

    using CYVIVO.Wpf.MES.Security.V2.Behaviors;
    using CYVIVO.MetaModel.View;
    using CYVIVO.Packages;
    using CYVIVO.Wpf;
    using CYVIVO.Wpf.Editors;
    using CYVIVO.Wpf.MES;
    using CYVIVO.Wpf.MES.Editors;
    using CYVIVO.Wpf.MES.Security;
    using CYVIVO.Wpf.MES.Security.Commands;
    using CYVIVO.Wpf.MES.Security.V2;
    using CYVIVO.Wpf.MES.Security.V2.Commands;
    using CYVIVO.Wpf.MES.WIP;
    using CYVIVO.Wpf.MES.TaskManagement.Reports.Commands;
    using System.Windows;

    public class SecurityV2ViewModelViewConfig : WPFViewConfig<SecurityV2ViewModel> {
        protected override void ConfigView() {
            View.AssignAuthorize<SecurityV2ViewModel>();
            View.UseDetail<SecurityV2ViewModel>(detailPadding: 15);
            // Each command type is listed once; a command that is not named here is not attached
            // to this view.
            View.UseCommands(typeof(CollectRestartCommand), typeof(ChangeWorkOrderCommand), typeof(InputInfoV2Command), typeof(SubmitSecurityCommand), typeof(ReprintByScanCommand), typeof(BatchPrintV2Command));
            View.AddBehavior(typeof(SecurityV2Behavior));
            // The groups and properties below are declared while this scope is open, and the scope
            // ends when the using block disposes it.
            using (View.OrderProperties(1)) {
                using (View.DeclareGroup(string.Empty, null, false)){
                    // Tips and Error each span 15, the same width as the full-width rows below, so
                    // each takes a row of its own above the scan group.
                    View.Property(p => p.Tips).UseEditor("TipsEditor").ShowInDetail(0, 15, null, true);
                    View.Property(p => p.Error).UseEditor("ErrorEditor").ShowInDetail(0, 15, null, true);
                }
                using (View.DeclareGroup("扫描信息", null, false)) {
                    // The barcode span of 12 plus the switch span of 3 add up to 15, so the
                    // barcode box and the input-direction switch share a single row.
                    View.Property(p => p.Barcode).UseEditor("BarcodeEditor").ShowInDetail(0, 12, null, true);
                    View.Property(p => p.IsVerticalInput).UseBoolSwitchEditor(config => config.DisplayName = new string[] { "竖向输入", "横向输入" }).ShowInDetail(0, 3, null, true);
                }
                using (View.DeclareGroup("工单信息", null, true)) {
                    // The work-order and product fields are fixed read-only at span 3, so they are
                    // display-only and are filled from the loaded work order.
                    View.Property(p => p.WorkOrder.No).UseEditor("WorkOrderEditor").HasLabel("工单号").ShowInDetail(detailColSpan: 3).Readonly(true);
                    View.Property(p => p.WorkOrder.Product.Code).HasLabel("产品编码").ShowInDetail(detailColSpan: 3).Readonly(true);
                    View.Property(p => p.WorkOrder.Product.Name).HasLabel("产品名称").ShowInDetail(detailColSpan: 3).Readonly(true);
                     View.Property(p => p.WorkOrder.Product.EnName).HasLabel("英文名称").ShowInDetail(detailColSpan: 3).Readonly(true);
                    // The production date is editable only while it is null; once a value is set,
                    // the field locks.
                    View.Property(p => p.ManufactureSelectionDate).HasLabel("生产日期").ShowInDetail(detailColSpan: 3).Readonly(p => p.ManufactureSelectionDate != null);
                    View.Property(p => p.WorkOrder.Product.Model.Name).HasLabel("产品机型").ShowInDetail(detailColSpan: 3).Readonly(true);
                    View.Property(p => p.UdiModel).HasLabel("机器型号").ShowInDetail(detailColSpan: 3).Readonly(true);
                    View.Property(p => p.WorkOrder.Resource.SecurityDepartment).HasLabel("生产部门").ShowInDetail(detailColSpan: 3).Readonly(true);
                    View.Property(p => p.WorkOrder.PlanQty).HasLabel("计划数量").ShowInDetail(detailColSpan: 3).Readonly(true);
                    View.Property(p => p.ReportQty).HasLabel("累计报工数").ShowInDetail(detailColSpan: 3).Readonly(true);

                    // The lookup's items come from the data source below rather than from a fixed
                    // list.
                    View.Property(p => p.ProductDIViewModel)
                        .UseDataSource((e, p, s) => {
                            // The edited object arrives untyped, so it is cast back to
                            // SecurityV2ViewModel in order to reach the current work order.
                            var model = e as SecurityV2ViewModel;
                            // The PackageController is resolved from the runtime service
                            // container, and the current work order's ProductId limits the lookup
                            // to that product's DI view models.
                            return AppRuntime.Service.Resolve<PackageController>().GetProductDIViewModels(model.WorkOrder.ProductId);
                        })
                        .UsePagingLookUpEditor(p => {
                            p.ReloadDataOnPopping = true;
                            // The editor uses each item's Id as the value it stores.
                            p.ValueMember = "Id";
                        })
                        .ShowInDetail(detailColSpan: 3);
                    // The batch number can be typed while it is null or empty, and it becomes
                    // read-only as soon as it holds any text.
                    View.Property(p => p.BatchNo).ShowInDetail(detailColSpan: 3).Readonly(p => p.BatchNo != null && p.BatchNo != string.Empty);
                    View.Property(p => p.ManufactureDate).ShowInDetail(detailColSpan: 3).Readonly(true);
                    View.Property(p => p.ExpiringDate).ShowInDetail(detailColSpan: 3).Readonly(true);
                    // None of these properties calls Readonly, so they stay editable on every
                    // record.
                    View.Property(p => p.MachineConfig).ShowInDetail(detailColSpan: 3);
                    View.Property(p => p.LangType).ShowInDetail(detailColSpan: 3);
                    View.Property(p => p.InspectorNo).ShowInDetail(detailColSpan: 3);
                    View.Property(p => p.QualifiedDate).ShowInDetail(detailColSpan: 3);
                    // Each boolean option uses a compact check box in a span-3 cell.
                    View.Property(p => p.IsPrintRepairCard).ShowInDetail(detailColSpan: 3).UseCompactCheckBox();
                    View.Property(p => p.WorkMode).ShowInDetail(detailColSpan: 3).UseCompactCheckBox();
                    View.Property(p => p.BatchPrintModel).ShowInDetail(detailColSpan: 3).UseCompactCheckBox().HasLabel("批量打印模式");
                    View.Property(p => p.MadeInChina).ShowInDetail(detailColSpan: 3).UseCompactCheckBox().HasLabel("Made in China（底座）");
                    View.Property(p => p.MadeInChinaForBox).ShowInDetail(detailColSpan: 3).UseCompactCheckBox().HasLabel("Made in China（彩盒）");
                    View.Property(p => p.MadeInChinaForQualified).ShowInDetail(detailColSpan: 3).UseCompactCheckBox().HasLabel("Made in China（合格证）");
                    View.Property(p => p.WOSecurityHandleRule).ShowInDetail(detailColSpan: 3);
                    // The customer remark takes a span of 15, so it fills the last row by itself.
                    View.Property(p => p.CustomerRemark).ShowInDetail(detailColSpan: 15);
                }
            }
        }
    }
}
