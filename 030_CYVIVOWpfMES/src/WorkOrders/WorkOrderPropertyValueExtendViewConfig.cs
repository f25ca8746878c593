/*
 * Configures how PropertyValueViewModel rows are shown in two extra view groups and adds a
 * computed read-only text property to them. DisplayValues2 joins every entry of Values with a
 * trailing semicolon. The editable group uses inline editing, the work order add command, and list
 * edit and delete. It shows a definition editor and an editable value editor on DisplayValues2.
 * The read-only group shows the definition name and the values text, with no commands configured
 * here.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Command;
using CYVIVO.Items;
using CYVIVO.MES.WorkOrders;
using System.Windows;
using CYVIVO.Wpf.MES.WorkOrders.Commands;


namespace CYVIVO.Wpf.MES.WorkOrders
{
    [ManagedProperty.CompiledPropertyDeclarer]
    internal class WorkOrderPropertyValueExtendViewConfig : WPFViewConfig<Items.ViewModels.PropertyValueViewModel>
    {
        public const string WorkOrderPropertyValueExtendView = "WorkOrderPropertyValueExtendView";
        public const string WorkerReadOnlyView = "WorkerReadOnlyConfigView";
        
        /// <summary>
        /// This registers DisplayValues2 as a read-only extension property whose value comes from
        /// GetDisplayValues2, with DefinitionIdProperty passed to the registration.
        /// </summary>
        public static readonly Domain.Property<String> DisplayValues2Property = Domain.P<Items.ViewModels.PropertyValueViewModel>.RegisterExtensionReadOnly<String>("DisplayValues2", typeof(WorkOrderPropertyValueExtendViewConfig), (Func<Items.ViewModels.PropertyValueViewModel, String>)GetDisplayValues2, Items.ViewModels.PropertyValueViewModel.DefinitionIdProperty);

        /// <summary>
        /// Each value is followed by ";", so values "A" and "B" give "A;B;", and an empty Values
        /// gives an empty string.
        /// </summary>
        public static string GetDisplayValues2(Items.ViewModels.PropertyValueViewModel me)
        {
            var b = new StringBuilder();
            foreach(var item in me.Values)
            {
                b.Append(item + ";");
            }
            return b.ToString();
        }

        protected override void ConfigView()
        {
            // Both group names are declared on every call, and this class configures nothing
            // further for any other ViewGroup.
            View.DeclareExtendViewGroup(new[] { WorkOrderPropertyValueExtendView, WorkerReadOnlyView });

            if(this.ViewGroup == WorkOrderPropertyValueExtendView)
            {
                WorkOrderPropertyValueExtendConfigView();
            }
            else if(this.ViewGroup == WorkerReadOnlyView)
            {
                WorkerReadOnlyConfigView();
            }
        }

        void WorkOrderPropertyValueExtendConfigView()
        {
            View.InlineEdit();
            // AddWoPropertyValueCommand supplies the parent work order's type, id and product id
            // for new rows.
            View.UseCommands(typeof(AddWoPropertyValueCommand), WPFCommandNames.ListEdit, WPFCommandNames.ListDelete);

            using (View.OrderProperties(1))
            {
                View.Property(p => p.Definition).UseItemPropertyDefinitionEditor().Show(ShowInWhere.BothListAndView);
                // The value editor appears only in the detail view, and Readonly(false) is applied
                // even though the property is registered read-only.
                View.Property(DisplayValues2Property).UsePropertyValueEditor().HasLabel("值").Show(ShowInWhere.View).Readonly(false);
            }
        }


        void WorkerReadOnlyConfigView()
        {
            // No commands are set for this group, unlike the editable group.
            View.InlineEdit();
            using (View.OrderProperties(1))
            {
                View.Property(p => p.DefinitionName).Show();
                View.Property(DisplayValues2Property).UsePropertyValueEditor().HasLabel("值").Show(ShowInWhere.View);
            }
        }
    }
}
