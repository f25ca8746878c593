/*
 * Saves the edited view-metadata version as a draft, giving it the next version number when the
 * controller does not know its Id. In that case the version and all of its properties, child
 * properties, groups and commands are marked New before the save.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Mda.Metadatas.Views;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Mda.ViewMetadatas.Commands
{
    [Command(ImageName = "SaveEntity", Label = "保存", ToolTip = "保存", GroupType = GroupTypes.Advanced)]
    public class SaveViewMetadataCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            return view.Current != null && view.Data.IsDirty;
        }

        public override void Execute(DetailLogicalView view)
        {
            var viewMetaVer = view.Current as EntityViewMetadataVer;
            // Every save marks the version a draft, which ReleaseViewMetadataCommand requires
            // before it will publish.
            viewMetaVer.IsDraft = true;
            var item = AppRuntime.Service.Resolve<ViewMetadatasController>().GetMetadataVer(viewMetaVer.Id);
            // An Id the controller does not know means the item is stored as new; a known Id keeps
            // its VersionNo and PersistenceStatus unchanged.
            if (item == null)
            {
                viewMetaVer.PersistenceStatus = PersistenceStatus.New;
                foreach (var property in viewMetaVer.Propertys)
                {
                    property.PersistenceStatus = PersistenceStatus.New;
                }
                foreach (var child in viewMetaVer.ChildPropertys)
                {
                    child.PersistenceStatus = PersistenceStatus.New;
                }
                foreach (var group in viewMetaVer.Groups)
                {
                    group.PersistenceStatus = PersistenceStatus.New;
                }
                foreach (var command in viewMetaVer.Commands)
                {
                    command.PersistenceStatus = PersistenceStatus.New;
                }
                // An empty number starts at "V0001". Otherwise the digits after the first
                // character are incremented, so "V0003" becomes "V0004", and unparsable text
                // yields "V0001".
                if (viewMetaVer.VersionNo.IsNullOrEmpty())
                {
                    viewMetaVer.VersionNo = "V0001";
                }
                else
                {
                    int version = 0;
                    int.TryParse(viewMetaVer.VersionNo.Substring(1), out version);
                    version++;
                    viewMetaVer.VersionNo = "V{0:D4}".FormatArgs(version);
                }

            }
            RepositoryFactory.Save(viewMetaVer);
        }
    }
}
