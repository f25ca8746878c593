/*
 * Declares WPF view layouts for two types. PrintViewModelViewConfig configures its view only when
 * the view group is ConfigPrintView. In that case it attaches four commands and sets up a detail
 * layout with three groups: an unlabeled tips and error group, a read-only work order group, and a
 * print settings group with data-source-backed pickers and a report button.
 * EvtatroPrintTemplateViewConfig shows eight print template fields and opens no group or ordering
 * scope.
 */
using System;
using CYVIVO.Wpf;
using CYVIVO.MetaModel.View;
using System.Collections.Generic;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Common.NumberRules;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using CYVIVO.Core.Items;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.Common.Organizations;
using CYVIVO.Wpf.MES.Editors;
using CYVIVO.Warehouses;
using CYVIVO.Services;
using CYVIVO.Barcodes;
using CYVIVO.Core.Prints;
using CYVIVO.Core.EvtatroTemplates;
using CYVIVO.Common.Prints;
using CYVIVO.Wpf.MES.TaskManagement.Reports;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.MES;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints
{
    public class PrintViewModelViewConfig : WPFViewConfig<PrintViewModel>
    {
        /// <summary>
        /// This is the view group name that ConfigView matches; any other group falls through the
        /// switch and leaves the view unconfigured.
        /// </summary>
        public const string ConfigPrintViewGroup = "ConfigPrintView";
        protected override void ConfigView()
        {
            switch (this.ViewGroup)
            {
                case ConfigPrintViewGroup:
                    this.ConfigPrintView();
                    break;
            }
        }

        public void ConfigPrintView()
        {
            // Authorization is taken from PrintViewModel itself, and UseDetail(6) uses the same 6
            // that the tips and error rows pass as their width below.
            base.View
                .AssignAuthorize(typeof(PrintViewModel))
                .UseCommands(typeof(Commands.StartTaskReportCommand),
                             typeof(Commands.StartJobCommand),
                             typeof(CollectRestartCommand),
                             typeof(Reports.Commands.ChangeWorkOrderCommand)
                            )
                .UseDetail(6);

            // Groups and properties are declared inside disposable scopes, and each using block
            // closes its scope when disposed, so the nesting order defines the layout.
            using (this.View.OrderProperties(1))
            {
                using (this.View.DeclareGroup(string.Empty, null, false))
                {
                    // Tips and Error both pass 0 and 6, matching the 6 given to UseDetail, and
                    // they use dedicated editors instead of default ones.
                    View.Property(p => p.Tips)
                      .UseEditor("TipsEditor")
                      .ShowInDetail(0, 6, null, true);

                    View.Property(p => p.Error)
                       .UseEditor("ErrorEditor")
                       .ShowInDetail(0, 6, null, true);
                }
                using (this.View.DeclareGroup("工单信息".L10N(), null, true))
                {
                    // All five work order fields are read through nested paths on WorkOrder and
                    // are read-only at colSpan 2, so this group only displays what the scanned
                    // order carries; only the order number uses a custom editor.
                    View.Property(p => p.WorkOrder.No)
                        .HasLabel("工单号")
                        .ShowInDetail(colSpan:2 )
                        .Readonly()
                        .UseEditor("WorkOrderEditor");
                    View.Property(p => p.WorkOrder.Product.Name)
                         .HasLabel("产品名称")
                         .ShowInDetail(colSpan:2)
                         .Readonly();
                    View.Property(p => p.WorkOrder.PlanQty)
                        .HasLabel("计划数量")
                        .ShowInDetail(colSpan:2)
                        .Readonly();
                    View.Property(p => p.WorkOrder.Product.Code)
                        .HasLabel("产品编码")
                        .ShowInDetail(colSpan:2)
                        .Readonly();
                    View.Property(p => p.WorkOrder.Product.SpecificationModel)
                       .HasLabel("产品型号")
                       .ShowInDetail(colSpan:2)
                       .Readonly();
                }

                using (this.View.DeclareGroup("打印信息".L10N(), null, false))
                {
                    // This field is shown in the detail, query, new and edit panels at colSpan 1,
                    // narrower than the two-column pickers next to it.
                    View.Property(p => p.IsMedicalDevice)
                        .ShowInDetail(colSpan: 1)
                        .Show(ShowInWhere.DetailView | ShowInWhere.QueryPanel | ShowInWhere.NewPanel | ShowInWhere.EditPanel);

                    View.Property(p => p.PrintTemplate)
                      .UseDataSource((e, p, d) =>
                      {
                          // Templates are filtered by the qualified type name of ProductPrintable,
                          // and the lambda's d and p are passed to the controller in that order, d
                          // before p.
                          var entityType = typeof(ProductPrintable).GetQualifiedName();
                          return AppRuntime.Service.Resolve<WarehouseController>()
                          .GetPrintTemplatesByType(entityType, d, p);
                      })
                        .ShowInDetail(colSpan:2);

                    View.Property(p => p.NumberRule)
                        .UseDataSource((e, p, d) =>
                        {
                            // Number rules are requested with a list holding only 1, an empty
                            // string and null as the remaining arguments.
                            var list = new List<int> { 1 };
                            return AppRuntime.Service.Resolve<NumberRuleController>()
                            .GetNumberRules(list, "", null);
                        })
                        .ShowInDetail(colSpan: 2);

                    // The click handler property is rendered as a button with an empty label, so
                    // the button text is its only caption.
                    View.Property(p => p.OnTaskReportClickHandle)
                          .UseButtonEditor(a => a.Text = "报工")
                          .HasLabel("")
                          .Show(ShowInWhere.DetailView | ShowInWhere.QueryPanel | ShowInWhere.NewPanel | ShowInWhere.EditPanel);
                }
            }
        }

    }

    public class EvtatroPrintTemplateViewConfig : WPFViewConfig<EvtatroPrintTemplate>
    {
        protected override void ConfigView()
        {
            // Each template field is shown with default settings, and unlike the print view above,
            // no group or ordering scope is opened here.
            this.View.Property(p => p.FileName)
                .Show();

            this.View.Property(p => p.Type)
                .Show();

            this.View.Property(p => p.PrintType)
                .Show();

            this.View.Property(p => p.State)
                .Show();

            this.View.Property(p => p.Size)
                .Show();

            this.View.Property(p => p.FilePath)
                .Show();

            this.View.Property(p => p.EntityName)
                .Show();

            this.View.Property(p => p.EntityType)
                .Show();
        }
    }

}
