/*
 * Provides an immutable four-part key (warehouse, storer, project number, task number) that
 * compares by value. It can be used with GroupBy or as a dictionary key. Equality and hashing both
 * cover all four components, so two keys built from the same values land in the same group.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 分组键：仓库、货主、项目号、作业号（按值比较，可作 GroupBy 的键）
    /// </summary>
    internal sealed class Group<TWarehouseId, TStorerCode, TProjectNo, TTaskNo> : IEquatable<Group<TWarehouseId, TStorerCode, TProjectNo, TTaskNo>>
    {
        public Group(TWarehouseId warehouseId, TStorerCode storerCode, TProjectNo projectNo, TTaskNo taskNo)
        {
            WarehouseId = warehouseId;
            StorerCode = storerCode;
            ProjectNo = projectNo;
            TaskNo = taskNo;
        }

        public TWarehouseId WarehouseId { get; }

        public TStorerCode StorerCode { get; }

        public TProjectNo ProjectNo { get; }

        public TTaskNo TaskNo { get; }

        public bool Equals(Group<TWarehouseId, TStorerCode, TProjectNo, TTaskNo> other)
        {
            // Each component is compared with its default comparer, so two null components count
            // as equal, and a null other is never equal.
            return other != null
                && EqualityComparer<TWarehouseId>.Default.Equals(WarehouseId, other.WarehouseId)
                && EqualityComparer<TStorerCode>.Default.Equals(StorerCode, other.StorerCode)
                && EqualityComparer<TProjectNo>.Default.Equals(ProjectNo, other.ProjectNo)
                && EqualityComparer<TTaskNo>.Default.Equals(TaskNo, other.TaskNo);
        }

        public override bool Equals(object obj) => Equals(obj as Group<TWarehouseId, TStorerCode, TProjectNo, TTaskNo>);

        /// <summary>
        /// Hashes the same four components that Equals compares, keeping equal keys on equal hash
        /// codes. Null components are allowed.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(WarehouseId, StorerCode, ProjectNo, TaskNo);
    }
}
