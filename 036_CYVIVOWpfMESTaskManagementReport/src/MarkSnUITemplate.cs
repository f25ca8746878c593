/*
 * Builds the details-view screen for mark serial number collection and supplies a new
 * MarkSnViewModel as its data. OnUIGenerated installs the model before the base generation logic
 * runs. It then wires the lifecycle: the first Loaded calls Onload, later loads refocus the
 * barcode, closing the view calls OnClose, and closing the module's workbench content calls
 * MarkSaved. The tab and nested-list helpers work the same way as in CollectionUITemplate, using
 * this template's DetailsView group as the default.
 */
using System;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.Services;
using CYVIVO.Wpf.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.LayoutControl;
using CYVIVO.MetaModel.View;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.View.Workbench;
using CYVIVO.AutoUI;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.MES.TaskManagement;



namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    public class MarkSnUITemplate : DetailsUITemplate
    {
        public static readonly string DetailsUIViewGroup = "DetailsView";

        protected override void OnUIGenerated(ControlResult ui)
        {
            // A new model is created for each generated UI and replaces any data the view had. It
            // is set before base.OnUIGenerated, so the base already sees this model as Data.
            var model = new MarkSnViewModel();

            ui.MainView.Data = model;

            base.OnUIGenerated(ui);

            bool isFirst = true;
            ui.MainView.Control.Loaded += (o, e) =>
            {
                if (isFirst)
                {
                    model?.Onload();
                    isFirst = false;
                }
                else model.FocuseBarcode();
            };
            ui.MainView.Closed += (s, e) =>
            {
                model?.OnClose();
            };

            var module = CommonModel.Modules.FindModule(ui.MainView.EntityType);
            var viewContentsItem = ClientRuntime.Workbench.GetViewContent(module?.Key);
            if (viewContentsItem != null)
            {
                viewContentsItem.Closing += (s, e) =>
                {
                    // The cast uses whatever Data holds when the content closes, and it throws
                    // InvalidCastException if that object does not implement IDirtyAware.
                    var dirtyAwareViewModel = (IDirtyAware)ui.MainView.Data;

                    dirtyAwareViewModel.MarkSaved();
                };
            }
        }

        public MarkSnUITemplate(Type entityType) : base(entityType, "DetailsView", null)
        {
            // ViewGroup ends up as "DetailsView", the same group that is passed to the base.
            ViewGroup = DetailsUIViewGroup;
        }

        protected virtual DXTabItem CreateTabItem(string header, FrameworkElement control)
        {
            var item = new DXTabItem
            {
                Content = control,
            };

            item.SetResourceBinding(DXTabItem.HeaderProperty, header);

            return item;
        }

        /// <summary>
        /// Nested lists default to the DetailsView group; pass viewGroup to use another group, for
        /// example MarkSnListView.
        /// </summary>
        protected virtual FrameworkElement CreateDetailListControl(LogicalView mainView, EntityList data, string viewGroup = null, bool canEdit = false)
        {
            var template = new ListUITemplate(
                data.EntityType,
                string.IsNullOrEmpty(viewGroup) ? ViewGroup : viewGroup,
                mainView.ModuleKey);
            template.BlocksDefined += Template_BlocksDefined;
            var ui = template.CreateUI();
            ui.MainView.Data = data;
            if (canEdit)
            {
                ui.MainView.IsReadOnly = ReadOnlyStatus.None;
            }
            ui.MainView.Relations.Add(new RelationView("mainView", mainView));
            // A margin of -10 on every side lets the list extend 10 units beyond the space its
            // container gives it.
            ui.Control.Margin = new Thickness(-10);

            return ui.Control;
        }

        protected virtual void Template_BlocksDefined(object sender, CodeBlocksDefinedEventArgs e)
        {
        }
    }   
}
