/*
 * Selection command for a detail list. It accepts picked collection items without calling the base
 * accept step.
 */
using System.Linq;
using CYVIVO.ESop.Documents;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;
using System;

namespace CYVIVO.Wpf.ESop.Documents.Commands
{
    [Command(ImageName = "PlaylistCheck", Label = "选择", ToolTip = "选择",
        GroupType = 10, DisplayMode = CommandDisplayMode.ContextMenu)]
    public class DetailLookupItemCommand : LookupItemCommand
    {
        protected override void OnAccept()
        {
            // FilterItem runs first, so items the user declined have already been removed from
            // SelectedView.Data.
            FilterItem();

            var items = this.SelectedView.Data.OfType<DocumentCollectionItem>();

            // The query is lazy and re-reads View.Data on each Contains. An item added in the loop
            // therefore counts as existing, and a later selected item with the same ItemId is
            // skipped.
            var existingIds = this.View.Data.OfType<DocumentCollectionItem>().Select(p => p.ItemId);
            foreach (var collectionItem in items)
            {
                if (existingIds.Contains(collectionItem.ItemId))
                {
                    continue;
                }

                this.View.Data.Add(collectionItem);
            }
        }
    }
}
