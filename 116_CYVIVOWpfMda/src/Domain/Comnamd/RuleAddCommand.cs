/*
 * List commands for entity validation rules that open the rule details view or guard it. Add
 * creates a new item from the list, wraps it in an EntityRuleViewModel in creating mode, and shows
 * it in a workbench view. Edit deep-clones the selected rule and shows the copy in editing mode,
 * so details-view edits change the clone rather than the listed entity. Delete and Edit are
 * enabled only when the selected rule's RuleType is one of the names in
 * EntityRuleViewModel.RuleTypes. The views opened by Add and Edit route their Closing event to
 * OnEditViewClosing together with the created UI.
 */
using System;
using System.Linq;
using CYVIVO.Wpf.Controls;
using CYVIVO.Wpf.Controls.WaitProgress;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Mda.Metadatas.Domain;
using CYVIVO.MetaModel.View;
using System.Windows;
using CYVIVO.MetaModel;
using CYVIVO.Wpf.Command;
using CYVIVO.View.Workbench;
using CYVIVO.View;
using CYVIVO.ManagedProperty;
using CYVIVO.Modules;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Mda.Domain.Comnamd
{
    [Command(ImageName = "AddEntity", Label = "添加", ToolTip = "添加数据", GroupType = 10)]
    public class RuleAddCommand : ListAddCommand
    {
        public override void Execute(ListLogicalView view)
        {
            ControlResult ui = null;
            // The key is built from the view name and view model type alone, unlike Edit, whose
            // key also includes the entity being edited.
            var key = ClientRuntime.Workbench.CreateKey("DetailsView",typeof(EntityRuleViewModel));

            ClientRuntime.Workbench.ShowView(key, v =>
            {
                // The list view creates the item, and OnItemCreated runs on it before it is
                // wrapped.
                var newT = view.CreateNewItem() as EntityRule;
                OnItemCreated(newT);
                var template = new DetailsUITemplate(typeof(EntityRuleViewModel), "DetailsView");
                ui = template.CreateUI();
                var detailsView = ui.MainView as DetailLogicalView;
                // Passing true for isCreating makes the RuleType editor writable, per the details
                // view config. The wrapper is marked saved right after construction, before it is
                // bound.
                EntityRuleViewModel model=new EntityRuleViewModel(newT, true);
                model.MarkSaved();
                detailsView.Data = model;
                // The title joins this command's meta label with the list view's meta label, both
                // localised.
                v.Title = Meta.Label.L10N() + " " + base.View.Meta.Label.L10N();
                v.Closing += (o, e) => OnEditViewClosing(o, e, ui);
                return ui;
            });
        }
    }
    [Command(ImageName = "DeleteEntity", Label = "删除", ToolTip = "删除数据", Gestures = "Delete", Location = CommandLocation.MiddleToolbar, GroupType = 10)]
    public class RuleDeleteCommand : ListDeleteCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            if (view.Current == null)
            {
                return false;
            }
            // A rule whose RuleType is not in the fixed list, including a null type, cannot be
            // deleted through this command.
            var rule = view.Current as EntityRule;
            return EntityRuleViewModel.RuleTypes.Contains(rule.RuleType);
        }
    }
    [Command(Label = "修改", GroupType = 10, ImageName = "EditEntity", Location = CommandLocation.MiddleToolbar)]
    public class RuleEditCommand : ListEditCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            if (view.Current == null)
            {
                return false;
            }
            var rule= view.Current as EntityRule;

            return EntityRuleViewModel.RuleTypes.Contains(rule.RuleType);
        }

        public override void Execute(ListLogicalView view)
        {
            Entity entity = view.Current;
            // Editing happens on a deep clone of view.Current, so changes made in the details view
            // land on the copy.
            EntityRule editEntity = new EntityRule();
            editEntity.Clone(entity, CloneOptions.DeepClone());
            EntityRuleViewModel model = null;
            ControlResult ui = null;
            // The key includes the clone, which is a new object on every call.
            var key = ClientRuntime.Workbench.CreateKey("DetailsView", typeof(EntityRuleViewModel), editEntity);
            ClientRuntime.Workbench.ShowView(key, v =>
            {
                var template = new DetailsUITemplate(typeof(EntityRuleViewModel), "DetailsView");
                ui = template.CreateUI();
                var detailsView = ui.MainView as DetailLogicalView;
                // Passing false for isCreating keeps RuleType read-only while an existing rule is
                // edited.
                model = new EntityRuleViewModel(editEntity, false);
                detailsView.Data = model;
                v.Title = Meta.Label.L10N() + " " + base.View.Meta.Label.L10N();
                // Both the clone, whose IsDirty drives RuleSaveCommand.CanExecute, and its wrapper
                // are marked saved only after the data has been bound to the details view.
                editEntity.MarkSaved();
                model.MarkSaved();
                v.Closing += (o, e) => OnEditViewClosing(o, e, ui);
                return ui;
            });
        }
    }
}
