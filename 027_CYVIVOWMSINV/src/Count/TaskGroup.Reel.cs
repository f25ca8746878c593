/*
 * Adds list columns to TaskGroup: the location code and name taken through the StorageLocation
 * reference, and a creation time. It also gives the item and lot that all tasks in the group
 * share. ItemId and Lot come from one lazy read of the group's tasks, and the results are cached
 * in instance fields.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Task;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 按ReelId盘点列出任务组时用到的：库位编码、名称，创建时间，组下任务共同的物料与批次
    /// </summary>
    public partial class TaskGroup
    {
        [Label("库位编码")]
        public static readonly Property<string> LocationCodeProperty = P<TaskGroup>.RegisterView(e => e.LocationCode, p => p.StorageLocation.Code);
        /// <summary>库位编码</summary>
        public string LocationCode => GetProperty(LocationCodeProperty);

        [Label("库位名称")]
        public static readonly Property<string> LocationNameProperty = P<TaskGroup>.RegisterView(e => e.LocationName, p => p.StorageLocation.Name);
        /// <summary>库位名称</summary>
        public string LocationName => GetProperty(LocationNameProperty);

        [Label("创建时间")]
        public static readonly Property<DateTime> CreateOnProperty = P<TaskGroup>.RegisterView(e => e.CreateOn, p => p.CreateDate);
        /// <summary>创建时间（即 CreateDate）</summary>
        public DateTime CreateOn => this.CreateDate;

        /// <summary>
        /// The flag is set before the query runs, so the tasks are read at most once per instance,
        /// even when the read throws.
        /// </summary>
        private bool _taskKeysRead;
        private double? _itemId;
        private string _lot;

        /// <summary>组下任务共同的物料（任务物料不止一种时为空）</summary>
        public double? ItemId { get { ReadTaskKeys(); return _itemId; } }

        /// <summary>组下任务共同的批次（批次不止一个时为空）</summary>
        public string Lot { get { ReadTaskKeys(); return _lot; } }

        private void ReadTaskKeys()
        {
            if (_taskKeysRead) return;
            _taskKeysRead = true;
            var id = this.Id;
            var tasks = RepositoryFactory.Query<TaskManagement>().Where(p => p.TaskGroupId == id).ToList(new EagerLoadOptions().LoadWithViewProperty());
            // Tasks without an item, and empty lot codes, are ignored. Tasks with items 5, 5 and
            // none give ItemId 5, while items 5 and 6 give null.
            var items = tasks.Where(p => p.ItemId.HasValue).Select(p => p.ItemId.Value).Distinct().ToList();
            var lots = tasks.Select(p => p.SuggestLotCode).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            _itemId = items.Count == 1 ? items[0] : (double?)null;
            _lot = lots.Count == 1 ? lots[0] : null;
        }
    }
}
