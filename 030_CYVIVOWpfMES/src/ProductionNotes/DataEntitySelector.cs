/*
 * Opens modal workbench dialogs in which the user picks one or several entities and hands the
 * choice back to the caller. Each public method creates a selector control and binds a matching
 * view model as its DataContext. It then shows the control through
 * ClientRuntime.Workbench.ShowDialog under a new GUID key and hooks Closing so that an OK with
 * nothing selected is refused with a message while the dialog stays open. The result is read from
 * the view model after ShowDialog returns. Dc_Loaded enlarges the dialog's buttons once its
 * content has loaded.
 */
using DevExpress.Xpf.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.View;
using CYVIVO.Wpf.Controls;
using CYVIVO.Wpf.MES.Controls;
using CYVIVO.Wpf.Workbench;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes
{
    public static class DataEntitySelector
    {
        /// <summary>
        /// Forwards to the full overload with no keyword data, so the selector view model is built
        /// with a null KeyWordData.
        /// </summary>
        public static T SelectOperation<T>(T currentEntity, string title, bool isShowLabel, Func<EntityList<T>> actionAll, Func<PagingInfo, EntityList<T>> actionPage, params IManagedProperty[] displayMembers) where T : DataEntity
        {
            return SelectOperation(currentEntity, title, isShowLabel, actionAll, actionPage, null, displayMembers);
        }

        /// <summary>
        /// Single-selection dialog over DataEntity items. Both loaders, the optional keyWordData
        /// and the display members go to the view model, which does the loading. On OK, a null from
        /// GetSelDataEntity cancels the close. On any other result SelDataEntity is reset to
        /// currentEntity, so a dismissed dialog returns exactly what the caller passed in,
        /// including null.
        /// </summary>
        public static T SelectOperation<T>(T currentEntity, string title, bool isShowLabel, Func<EntityList<T>> actionAll, Func<PagingInfo, EntityList<T>> actionPage, KeyWordData keyWordData, params IManagedProperty[] displayMembers) where T : DataEntity
        {
            DataEntitySelectorControl windowControl = new DataEntitySelectorControl();
            DataEntitySelectorViewModel<T> vm = new DataEntitySelectorViewModel<T>(currentEntity, isShowLabel, actionAll, actionPage, keyWordData, displayMembers);
            windowControl.DataContext = vm;

            // A fresh GUID per call gives every dialog its own key; the dialog opens at 1000 by
            // 500 and cannot be shrunk below 400 by 350.
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), windowControl, w =>
            {            
                w.Title = title;
                w.Height = 500;
                w.Width = 1000;
                w.MinHeight = 350;
                w.MinWidth = 400;

                // Button resizing and hiding from the taskbar apply only when the window is a
                // DialogContent; other window types keep their defaults.
                var dc = w as DialogContent;
                if (dc != null)
                {
                    dc.Loaded += Dc_Loaded;
                    dc.ShowInTaskbar = false;
                }
                w.Closing += (sender, e) =>
                {
                    if (w.Result == DialogResult.OK)
                    {
                        if (vm.GetSelDataEntity() == null)
                        {
                            ClientRuntime.MessageService.ShowMessage("选择的数据不能为空;".L10N());
                            e.Cancel = true;
                        }
                    }
                    else
                        vm.SelDataEntity = currentEntity;
                };
            });


            return vm.SelDataEntity;
        }

        /// <summary>
        /// Multiple-selection dialog over DataEntity items, loaded only through the paged
        /// actionPage. The control itself is also handed to the view model. A non-OK close restores
        /// currentEntitys as the result.
        /// </summary>
        public static List<T> MultipleSelectOperation<T>(List<T> currentEntitys, string title, bool isShowLabel, bool isShowCombValue, Func<PagingInfo, EntityList<T>> actionPage, Func<List<T>, string> validationAction, IManagedProperty combMember, params IManagedProperty[] displayMembers) where T : DataEntity
        {
            DataEntityMultipleSelectorControl windowControl = new DataEntityMultipleSelectorControl();
            DataEntityMultipleSelectorViewModel<T> vm = new DataEntityMultipleSelectorViewModel<T>(currentEntitys, isShowLabel, isShowCombValue, actionPage, combMember, windowControl, displayMembers);
            windowControl.DataContext = vm;

            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), windowControl, w =>
            {
                w.Title = title;
                w.Height = 500;
                w.Width = 1000;
                w.MinHeight = 350;
                w.MinWidth = 400;

                var dc = w as DialogContent;
                if (dc != null)
                {
                    dc.Loaded += Dc_Loaded;
                    dc.ShowInTaskbar = false;
                }
                w.Closing += (sender, e) =>
                {
                    if (w.Result == DialogResult.OK)
                    {
                        // Errors are gathered rather than reported one by one: a null or empty
                        // selection adds one line, and the text returned by validationAction adds
                        // another. validationAction is called even when the selection is null or
                        // empty, so it has to cope with such a list.
                        StringBuilder errorInfo = new StringBuilder();
                        if (vm.SelDataEntityList == null || vm.SelDataEntityList.Count == 0)
                            errorInfo.AppendLine("选择的数据不能为空;".L10N());

                        if (validationAction != null)
                            errorInfo.AppendLine(validationAction(vm.SelDataEntityList));

                        // The close is refused only when the gathered text is non-blank after
                        // trimming. For example, a validator that returns null or an empty string
                        // contributes only a line break, which Trim removes, so with a non-empty
                        // selection the dialog closes.
                        if (!errorInfo.ToString().Trim().IsEmpty())
                        {
                            ClientRuntime.MessageService.ShowMessage(errorInfo.ToString());
                            e.Cancel = true;
                        }
                    }
                    else
                        vm.SelDataEntityList = currentEntitys;
                };
            });


            return vm.SelDataEntityList;
        }

        /// <summary>
        /// Same flow as the DataEntity overload but for ViewModel items. keyMembers are passed on
        /// to VmMultipleSelectorViewModel, and the dialog is larger, at 1200 by 800.
        /// </summary>
        public static List<T> MultipleSelectOperation<T>(List<T> currentEntitys, string title, bool isShowLabel, bool isShowCombValue, Func<PagingInfo, EntityList<T>> actionPage, Func<List<T>, string> validationAction, IManagedProperty combMember, IManagedProperty[] keyMembers, params IManagedProperty[] displayMembers) where T : ViewModel
        {
            DataEntityMultipleSelectorControl windowControl = new DataEntityMultipleSelectorControl();
            VmMultipleSelectorViewModel<T> vm = new VmMultipleSelectorViewModel<T>(currentEntitys, isShowLabel, isShowCombValue, actionPage, combMember, windowControl, keyMembers, displayMembers);
            windowControl.DataContext = vm;


            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), windowControl, w =>
            {
                w.Title = title;
                w.Height = 800;
                w.Width = 1200;
                w.MinHeight = 350;
                w.MinWidth = 400;

                var dc = w as DialogContent;
                if (dc != null)
                {
                    dc.Loaded += Dc_Loaded;
                    dc.ShowInTaskbar = false;
                }
                w.Closing += (sender, e) =>
                {
                    if (w.Result == DialogResult.OK)
                    {
                        StringBuilder errorInfo = new StringBuilder();
                        if (vm.SelDataEntityList == null || vm.SelDataEntityList.Count == 0)
                            errorInfo.AppendLine("选择的数据不能为空;".L10N());

                        if (validationAction != null)
                            errorInfo.AppendLine(validationAction(vm.SelDataEntityList));

                        if (!errorInfo.ToString().Trim().IsEmpty())
                        {
                            ClientRuntime.MessageService.ShowMessage(errorInfo.ToString());
                            e.Cancel = true;
                        }
                    }
                    else
                        vm.SelDataEntityList = currentEntitys;
                };
            });


            return vm.SelDataEntityList;
        }

        /// <summary>
        /// List-style single selection with no starting entity. Unlike SelectOperation, a non-OK
        /// close resets nothing, so the returned SelDataEntity is whatever the view model held when
        /// the dialog closed.
        /// </summary>
        public static T SelectListOperation<T>(string title, bool isShowLabel, Func<PagingInfo, EntityList<T>> actionPage, params IManagedProperty[] displayMembers) where T : DataEntity
        {
            DataEntitySelectorListControl windowControl = new DataEntitySelectorListControl();
            DataEntitySelectorListViewModel<T> vm = new DataEntitySelectorListViewModel<T>(isShowLabel, actionPage, displayMembers);
            windowControl.DataContext = vm;


            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), windowControl, w =>
            {
                w.Title = title;
                w.Height = 800;
                w.Width = 1000;
                w.MinHeight = 350;
                w.MinWidth = 400;

                var dc = w as DialogContent;
                if (dc != null)
                {
                    dc.Loaded += Dc_Loaded;
                    dc.ShowInTaskbar = false;
                }
                w.Closing += (sender, e) =>
                {
                    if (w.Result == DialogResult.OK)
                    {
                        if (vm.GetSelDataEntity() == null)
                        {
                            ClientRuntime.MessageService.ShowMessage("选择的数据不能为空;".L10N());
                            e.Cancel = true;
                        }
                    }
                };
            });


            return vm.SelDataEntity;
        }

        /// <summary>
        /// Runs when the dialog content loads: finds its XPFItemsControl among the logical children
        /// and sets every SimpleButton item to 120 by 50, skipping items of any other type.
        /// </summary>
        private static void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            DialogContent dc = sender as DialogContent;
            XPFItemsControl control = dc.GetLogicalChild<XPFItemsControl>();
            foreach (var item in control.Items)
            {
                var button = item as SimpleButton;
                if (button != null)
                {
                    button.Height = 50;
                    button.Width = 120;
                }
            }
        }
    }
}
