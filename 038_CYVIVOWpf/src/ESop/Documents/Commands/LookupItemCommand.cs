/*
 * Selection command for adding items to a document collection. It is enabled only when the parent
 * collection is saved. Before the base accept step, FilterItem trims the selection and asks about
 * re-linking items. After acceptance, the parent list is reloaded if it had data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.ESop.Documents;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.ESop.Documents.Commands
{
    [Command(ImageName = "PlaylistCheck", Label = "选择", ToolTip = "选择",
        GroupType = 10, DisplayMode = CommandDisplayMode.ContextMenu)]
    public class LookupItemCommand : LookupCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            // New, unsaved collections are excluded because FilterItem needs the collection Id for
            // its server check.
            return view.Parent.Current != null && view.Parent.Current.PersistenceStatus != PersistenceStatus.New;
        }

        protected override void OnAccept()
        {
            FilterItem();
            base.OnAccept();

            var parentView = this.View.Parent;
            if (parentView != null)
            {
                if (parentView.DataLoader.AnyLoaded)
                {
                    // The reload happens only if the parent loader has loaded before, so views
                    // that were never loaded stay empty.
                    parentView.DataLoader.LoadDataAsync();
                }
            }
        }

        /// <summary>
        /// Asks the server which selected items are already linked to a collection. For each
        /// selected item that is neither already in the list nor mapped to false, it asks the user,
        /// and removes the item from the selection if the user says no.
        /// </summary>
        protected void FilterItem()
        {
            var documentCollection =
                this.View.GetParentView(typeof(DocumentCollection)).Current as DocumentCollection;

            var existingIds = this.View.Data.OfType<DocumentCollectionItem>().Select(p => p.ItemId);

            var items = this.SelectedView.Data.OfType<DocumentCollectionItem>();

            var items2 = new List<DocumentCollectionItem>();
            // The loop works on this copy because items reads SelectedView.Data lazily, and
            // removing entries from that collection while iterating it would break the
            // enumeration.
            items2.AddRange(items);

            // The item ids are passed to IsItemRefCollection in a single call. The returned
            // dictionary maps an item id to a flag.
            var itemIds = items.Select(p => p.ItemId).ToArray();

            var itemDic = AppRuntime.Service.Resolve<DocumentCollectionController>()
                .IsItemRefCollection(documentCollection.Id, itemIds);

            foreach (var collectionItem in items2)
            {
                //物料集重复添加
                if (existingIds.Contains(collectionItem.ItemId))
                {
                    continue;
                }

                //非新增删除物料集
                if (itemDic.ContainsKey(collectionItem.ItemId) && !itemDic[collectionItem.ItemId])
                {
                    continue;
                }

                //提醒用户关联存在的物料集
                if (!ClientRuntime.MessageService.AskQuestion(
                    "物料{0}已关联文档集,是否重新关联至此文档集".L10nFormat(collectionItem.Item.Code)))
                {
                    var removeItem = items.FirstOrDefault(p => p.ItemId == collectionItem.ItemId);
                    this.SelectedView.Data.Remove(removeItem);
                }
            }
        }
    }
}
