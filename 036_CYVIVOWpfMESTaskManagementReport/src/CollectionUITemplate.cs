/*
 * Builds a details-view screen laid out by DockLayout and ties a TaskReportViewModel to the view's
 * lifecycle. After the base generates the UI, the first Loaded event calls Onload on the model,
 * and later Loaded events call FocuseBarcode. Closing the view calls OnClose, and closing the
 * workbench content of the entity's module calls MarkSaved on the view data. Helper methods build
 * resource-bound tab items, nested list views bound to an entity list and related back to the main
 * view, and a workstation detail view marked to dock at the bottom.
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
    using Dock = System.Windows.Controls.Dock;

    public class CollectionUITemplate : DetailsUITemplate
    {
        /// <summary>
        /// The constructor assigns this group to ViewGroup, and CreateDetailListControl falls back
        /// to it when no view group is passed.
        /// </summary>
        public static readonly string CollectionUIViewGroup = "CollectionView";

        /// <summary>
        /// 采集界面按 DockLayout 排放（命令在上，其后是各模板加入的操作区与页签）
        /// </summary>
        protected override AggtBlocks DefineBlocks()
        {
            var blocks = base.DefineBlocks();
            // Swapping the layout type makes DockLayout.Arrange place the commands container and
            // the main section instead of the base layout.
            blocks.Layout = new LayoutMeta(typeof(DockLayout));
            return blocks;
        }

        protected override void OnUIGenerated(ControlResult ui)
        {
            base.OnUIGenerated(ui);

            // The as-cast yields null when MainView.Data is not a TaskReportViewModel; the
            // handlers below capture this one reference, so they keep using it even if Data is
            // replaced later.
            var model = ui.MainView.Data as TaskReportViewModel;

            // WPF can raise Loaded again each time the control is re-attached, so this captured
            // flag makes only the first load initialize the model, and later loads only refocus
            // the barcode input.
            bool isFirst = true;
            ui.MainView.Control.Loaded += (o, e) =>
            {
                if (isFirst)
                {
                    model?.Onload();
                    isFirst = false;
                }
                else
                {
                    model.FocuseBarcode();
                }
            };
            ui.MainView.Closed += (s, e) => 
            {
                model?.OnClose();
            };

            // FindModule maps the view's entity type to its module; when no module matches,
            // module?.Key passes null, and the Closing hook is only added when workbench content
            // is found.
            var module = CommonModel.Modules.FindModule(ui.MainView.EntityType);
            var viewContentsItem = ClientRuntime.Workbench.GetViewContent(module?.Key);
            if (viewContentsItem != null)
            {
                viewContentsItem.Closing += (s, e) =>
                {
                    // Data is read again at closing time rather than taken from the captured
                    // model, and the explicit cast throws InvalidCastException if that Data does
                    // not implement IDirtyAware.
                    var dirtyAwareViewModel = (IDirtyAware)ui.MainView.Data;

                    dirtyAwareViewModel.MarkSaved();
                };
            }
        }

        /// <summary>
        /// The base receives the DetailsView group, and ViewGroup is then overwritten with
        /// CollectionView.
        /// </summary>
        public CollectionUITemplate(Type entityType) : base(entityType, "DetailsView", null)
        {
            ViewGroup = CollectionUIViewGroup;
        }

        protected virtual DXTabItem CreateTabItem(string header, FrameworkElement control)
        {
            var item = new DXTabItem
            {
                Content = control,
            };

            // The header string goes through SetResourceBinding instead of being assigned as the
            // literal Header value.
            item.SetResourceBinding(DXTabItem.HeaderProperty, header);

            return item;
        }

        /// <summary>
        /// Creates a list UI for the entity type of data, in viewGroup or, when that is null or
        /// empty, in this template's ViewGroup, under the main view's module key. The list is made
        /// editable only when canEdit is true, is linked to mainView through a relation named
        /// "mainView", and gets a margin of -10 on every side.
        /// </summary>
        protected virtual FrameworkElement CreateDetailListControl(LogicalView mainView, EntityList data, string viewGroup = null, bool canEdit = false)
        {
            var template = new ListUITemplate(
                data.EntityType,
                string.IsNullOrEmpty(viewGroup) ? ViewGroup : viewGroup,
                mainView.ModuleKey);
            // The handler is subscribed before CreateUI so that it is in place when the list's
            // blocks are defined; subclasses adjust those blocks by overriding
            // Template_BlocksDefined.
            template.BlocksDefined += Template_BlocksDefined;
            var ui = template.CreateUI();
            ui.MainView.Data = data;
            if (canEdit)
            {
                ui.MainView.IsReadOnly = ReadOnlyStatus.None;
            }
            ui.MainView.Relations.Add(new RelationView("mainView", mainView));
            ui.Control.Margin = new Thickness(-10);

            return ui.Control;
        }

        /// <summary>
        /// Empty by default; an override receives the nested list template's blocks.
        /// </summary>
        protected virtual void Template_BlocksDefined(object sender, CodeBlocksDefinedEventArgs e)
        {
        }

        #region 工站操作view
        /// <summary>
        /// Builds a Workstation detail view in the DetailsView group, with the workstation as both
        /// Data and Current. The Dock.Bottom attached value only has an effect once the caller adds
        /// the control to a DockPanel.
        /// </summary>
        protected virtual FrameworkElement CreateOperationControl(Workstation workstation)
        {
            var baseView = CYVIVO.AutoUI.ViewFactory.CreateDetailView(typeof(Workstation), "DetailsView", null);
            baseView.Data = workstation;
            baseView.Current = workstation;

            DockPanel.SetDock(baseView.Control, Dock.Bottom);

            return baseView.Control;
        }
        #endregion
    }   
}
