/*
 * A lookup command for choosing pushers into a child list. It is enabled only when the parent list
 * has a current entity and exactly one selected entity. When that parent is still New, accepting
 * copies the picker's changes straight into the child data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using CYVIVO.Common.Sender;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Alert.Commands
{
    [Command(Label = "选择", ImageName = "PlaylistCheck",GroupType = CommandGroupType.Normal,ToolTip = "选择", DisplayMode =CommandDisplayMode.ToolBar)]
    public class PusherLookupCommand : LookupCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            var parent = view.Parent;
            if (parent != null)
            {
                var parentList = parent as ListLogicalView;
                if (parent.Current != null && parentList.SelectedEntities.Count == 1)
                {
                    // Even with one parent row selected, the child view must still allow adding
                    // items.
                    return view.CanAddItem();
                }
            }
            return false;
        }

        protected override void OnAccept()
        {
            // For a New parent, entities deleted in the picker are removed and every chosen entity
            // is added in memory. Any other parent goes through base.OnAccept.
            if (View.Parent.Current.PersistenceStatus == PersistenceStatus.New)
            {
                SelectedView.Data.DeletedList.ForEach(p => View.Data.Remove(p));
                SelectedView.Data.OfType<Entity>().ForEach(p =>
                {
                    View.Data.Add(p); 
                });
                return;
            }
            base.OnAccept();
        }
    }
}
