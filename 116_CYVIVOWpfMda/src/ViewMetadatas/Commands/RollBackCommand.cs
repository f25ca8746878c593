/*
 * Rolls the edited view metadata back to an earlier version by saving a copy of that version as a
 * new one. CanExecute asks the ViewMetadatasController for versions matching the current entity
 * type, view group and version number, and caches whether any exist. Execute loads the same list
 * and shows it in a dialog. After a single selection and a confirmation, it copies the chosen
 * version into a new EntityViewMetadataVer numbered one past the edited version, saves it and
 * shows it in the view.
 */
using System;
using System.Windows;
using CYVIVO.Domain;
using CYVIVO.Mda.Metadatas.Views;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Mda.ViewMetadatas.Commands
{
    /// <summary>
    /// 回滚命令
    /// </summary>
    [Command(ImageName = "Redo", Label = "回滚到...", ToolTip = "回滚到...", GroupType = GroupTypes.Advanced)]
    public class RollBackCommand : FormCopyCommand
    {
        /// <summary>
        /// Null until the first CanExecute call. After that the cached answer is returned on every
        /// later call to this command instance, whichever version the view shows.
        /// </summary>
        private bool? _isExistsVersion;

        public override bool CanExecute(DetailLogicalView view)
        {
            if (this._isExistsVersion.HasValue) return _isExistsVersion.Value;
            var viewMetaVer = view.Current as EntityViewMetadataVer;
            var versions = AppRuntime.Service.Resolve<ViewMetadatasController>().LoadMetadataVerFromDatabase(viewMetaVer.EntityType, viewMetaVer.ViewGroup, viewMetaVer.VersionNo);
            _isExistsVersion = versions.Count > 0;
            return this._isExistsVersion.Value;
        }

        public override void Execute(DetailLogicalView view)
        {
            var viewMetaVer = view.Current as EntityViewMetadataVer;
            var versions = AppRuntime.Service.Resolve<ViewMetadatasController>().LoadMetadataVerFromDatabase(viewMetaVer.EntityType, viewMetaVer.ViewGroup, viewMetaVer.VersionNo);
            // A list view of EntityViewMetadataVer is created and its control is detached from any
            // existing parent so the dialog can host it. The list is then filled with the loaded
            // versions.
            var listView = AutoUI.ViewFactory.CreateListView(typeof(EntityViewMetadataVer), "ListView") as ListLogicalView;
            (listView.Control as FrameworkElement).RemoveFromParent(true);
            listView.Data = versions;
            // The dialog gets a new id each time; Guid format "N" is 32 hex digits without
            // hyphens.
            var res = ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString("N"), listView.Control, w =>
{
    w.Title = "选择".L10N();
});
            if (res == DialogResult.OK)
            {
                // A multiple selection is rejected with a message. With one or no rows selected,
                // the list's Current item is used, and nothing happens if it is not a version.
                if (listView.SelectedEntities.Count > 1)
                {
                    ClientRuntime.MessageService.ShowInstantMessage("只能选择一个版本进行回滚".L10N(), "提示", MessageBoxImage.Stop);
                    return;
                }
                var currentVer = listView.Current as EntityViewMetadataVer;
                if (currentVer == null) return;
                if (ClientRuntime.MessageService.AskQuestion($"你确认回滚到 {currentVer.VersionNo} 版本吗？"))
                {
                    var oldVer = currentVer.VersionNo;
                    var newVer = new EntityViewMetadataVer
                    {
                        Name = currentVer.Name,
                        Label = currentVer.Label,
                        EntityType = currentVer.EntityType,
                        ViewGroup = currentVer.ViewGroup,
                        DetailColumnsCount = currentVer.DetailColumnsCount,
                        NotAllowEdit = currentVer.NotAllowEdit,
                        AuthModuleType = currentVer.AuthModuleType,
                        DetailColumnMaxWidth = currentVer.DetailColumnMaxWidth,
                        DetailColumnMinWidth = currentVer.DetailColumnMinWidth,
                        EditMode = currentVer.EditMode,
                        IsLayoutChildrenHorizonal = currentVer.IsLayoutChildrenHorizonal,
                        Extension = currentVer.Extension
                    };
                    // The new version receives the selected version's properties, groups, child
                    // properties and commands through AddRange.
                    newVer.Propertys.AddRange(currentVer.Propertys);
                    newVer.Groups.AddRange(currentVer.Groups);
                    newVer.ChildPropertys.AddRange(currentVer.ChildPropertys);
                    newVer.Commands.AddRange(currentVer.Commands);

                    // Numbering follows the edited version, not the selected one. "V0007" gives 7
                    // after dropping the first character, so the new number is "V0008". If parsing
                    // fails, TryParse leaves 0 and the result is "V0001".
                    int version = 0;
                    int.TryParse(viewMetaVer.VersionNo.Substring(1), out version);
                    version++;
                    newVer.VersionNo = "V{0:D4}".FormatArgs(version);
                    RepositoryFactory.Save(newVer);
                    // The view now shows the newly saved version instead of the one it was opened
                    // with.
                    view.Data = newVer;
                    ClientRuntime.MessageService.ShowInstantMessage("{0}{1},{2}{3}".FormatArgs("已回滚到版本", oldVer, "新版本号为", newVer.VersionNo), "提示", MessageBoxImage.Information);
                }
            }
        }
    }
}
