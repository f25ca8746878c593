/*
 * Builds the detail form for SecurityViewModel: it ties authorization to that view-model type,
 * attaches six commands and one behavior, and then lays out the properties in three groups inside
 * one ordering scope. The first group holds Tips and Error, the second holds barcode entry and its
 * input-direction switch, and the third holds work-order and product fields read through the
 * WorkOrder navigation chain, followed by editable print and labelling settings.
 */
using CYVIVO.MES.Securitys;
using System.Linq.Expressions;
using CYVIVO.Services;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.MES.Security;

namespace CYVIVO.Wpf.MES.Security
{
    public class SecurityViewModelViewConfig : WPFViewConfig<SecurityViewModel>
    {
        protected override void ConfigView()
        {
            View.AssignAuthorize(typeof(SecurityViewModel));

            View.UseDetail(15);
            
            View.UseCommands(
                typeof(CYVIVO.Wpf.MES.WIP.CollectRestartCommand),
                typeof(CYVIVO.Wpf.MES.TaskManagement.Reports.Commands.ChangeWorkOrderCommand),
                typeof(Commands.InputInfoCommand),
                typeof(Commands.SubmitSecurityCommand),
                typeof(Commands.ReprintByScanCommand),
                typeof(Commands.BatchPrintCommand)
            );

            View.AddBehavior(typeof(Behaviors.SecurityBehavior));

            // Every Property call below sits inside this ordering scope and one DeclareGroup
            // scope, so the using block a line is declared in decides its group; moving a line
            // across a closing brace moves the field to another group.
            using (View.OrderProperties(1))
            {
                // The group name is an empty string, so Tips and Error sit in an unlabeled block;
                // both span 15 rows and stay focusable.
                using (View.DeclareGroup(string.Empty))
                {
                    View.Property(p => p.Tips)
                        .UseEditor("TipsEditor")
                        .ShowInDetail(0, rowSpan: 15, focusable: true);
                    View.Property(p => p.Error)
                        .UseEditor("ErrorEditor")
                        .ShowInDetail(0, rowSpan: 15, focusable: true);
                }

                // The group title goes through L10N for localization; the barcode editor spans 12
                // rows and the switch spans 3, and both are focusable, unlike the work-order
                // fields.
                using (View.DeclareGroup("扫描信息".L10N()))
                {
                    View.Property(p => p.Barcode)
                        .UseEditor("BarcodeEditor")
                        .ShowInDetail(0, rowSpan: 12, focusable: true);

                    View.Property(p => p.IsVerticalInput)
                        .UseBoolSwitchEditor(e => e.DisplayName = new[] { "竖向输入", "横向输入" })
                        .ShowInDetail(0, rowSpan: 3, focusable: true);
                }


                // Most fields here are read through p.WorkOrder and its Product, Model and
                // Resource navigations, and they are set to focusable: false and read-only, so
                // they only show what the loaded work order carries.
                using (View.DeclareGroup("工单信息".L10N(), true))
                {
                    View.Property(p => p.WorkOrder.No)
                        .UseEditor("WorkOrderEditor")
                        .HasLabel("工单号")
                        .ShowInDetail(rowSpan: 3, focusable: false)
                        .Readonly();

                    View.Property(p => p.WorkOrder.Product.Code)
                        .HasLabel("产品编码")
                        .ShowInDetail(rowSpan: 3, focusable: false)
                        .Readonly();

                    View.Property(p => p.WorkOrder.Product.Name)
                        .HasLabel("产品名称")
                        .ShowInDetail(rowSpan: 3, focusable: false)
                        .Readonly();

                    View.Property(p => p.WorkOrder.Product.EnName)
                        .HasLabel("英文名称")
                        .ShowInDetail(rowSpan: 3, focusable: false)
                        .Readonly();

                    View.Property(p => p.ManufactureSelectionDate)
                        .HasLabel("生产日期")
                        .ShowInDetail(rowSpan: 3, focusable: false)
                        .Readonly(e => e.ManufactureSelectionDate != null);

                    View.Property(p => p.WorkOrder.Product.Model.Name)
                        .HasLabel("产品机型")
                        .ShowInDetail(rowSpan: 3, focusable: false)
                        .Readonly();

                    View.Property(p => p.UdiModel)
                        .HasLabel("机器型号")
                        .ShowInDetail(rowSpan: 3, focusable: false)
                        .Readonly();

                    View.Property(p => p.WorkOrder.Resource.SecurityDepartment)
                        .HasLabel("生产部门")
                        .ShowInDetail(rowSpan: 3, focusable: false)
                        .Readonly();

                    View.Property(p => p.WorkOrder.PlanQty)
                        .HasLabel("计划数量")
                        .ShowInDetail(rowSpan: 3, focusable: false)
                        .Readonly();

                    View.Property(p => p.ReportQty)
                        .HasLabel("累计报工数")
                        .ShowInDetail(rowSpan: 3, focusable: false)
                        .Readonly();

                    View.Property(p => p.ProductDIViewModel)
                        .UseDataSource((e, p, s) =>
                        {
                            var entity = e as SecurityViewModel;
                            return ((IServiceResolver)AppRuntime.Service).Resolve<CYVIVO.Packages.PackageController>().GetProductDIViewModels(entity.WorkOrder.ProductId);
                        })
                        .UsePagingLookUpEditor(p =>
                        {
                            // Reloading each time the popup opens keeps the list in step with the
                            // current work order's product after the order changes.
                            p.ReloadDataOnPopping = true;
                            // The editor binds the selected row by its Id member.
                            p.ValueMember = "Id";
                        })
                        .ShowInDetail(rowSpan: 3, focusable: false);
                        
                    View.Property(p => p.BatchNo)
                        .ShowInDetail(rowSpan: 3, focusable: false)
                        .Readonly(p => p.BatchNo != null && p.BatchNo != string.Empty);

                    View.Property(p => p.ManufactureDate)
                        .ShowInDetail(rowSpan: 3, focusable: false)
                        .Readonly(); ;

                    View.Property(p => p.ExpiringDate)
                        .ShowInDetail(rowSpan: 3, focusable: false)
                        .Readonly();

                    // MachineConfig, LangType, InspectorNo and QualifiedDate have no Readonly
                    // call, so they stay editable in the detail form.
                    View.Property(p => p.MachineConfig)
                        .ShowInDetail(rowSpan: 3);

                    View.Property(p => p.LangType)
                        .ShowInDetail(rowSpan: 3);

                    View.Property(p => p.InspectorNo)
                        .ShowInDetail(rowSpan: 3);

                    View.Property(p => p.QualifiedDate)
                        .ShowInDetail(rowSpan: 3);

                    View.Property(p => p.IsPrintRepairCard)
                        .ShowInDetail(rowSpan: 3)
                        .UseCompactCheckBox(16.0, true, true);

                    View.Property(p => p.WorkMode)
                       .ShowInDetail(rowSpan: 3)
                       .UseCompactCheckBox(16.0, true, true);

                    View.Property(p => p.BatchPrintModel)
                       .ShowInDetail(rowSpan: 3)
                       .UseCompactCheckBox(16.0, true, true)
                       .HasLabel("批量打印模式");

                    View.Property(p => p.MadeInChina)
                       .ShowInDetail(rowSpan: 3)
                       .UseCompactCheckBox(16.0, true, true)
                       .HasLabel("Made in China（底座）");

                    View.Property(p => p.MadeInChinaForBox)
                       .ShowInDetail(rowSpan: 3)
                       .UseCompactCheckBox(16.0, true, true)
                       .HasLabel("Made in China（彩盒）");

                    View.Property(p => p.MadeInChinaForQualified)
                       .ShowInDetail(rowSpan: 3)
                       .UseCompactCheckBox(16.0, true, true)
                       .HasLabel("Made in China（合格证）");

                    View.Property(p => p.WOSecurityHandleRule)
                    .ShowInDetail(rowSpan: 3);

                    View.Property(p => p.CustomerRemark)
                    .ShowInDetail(rowSpan: 15);
                }
            }
        }
    }
}
