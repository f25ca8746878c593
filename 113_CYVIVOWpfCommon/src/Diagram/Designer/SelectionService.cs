/*
 * Keeps the list of selected canvas items in step with each item's IsSelected flag, and resolves
 * groups through ParentID links. To find an item's group it climbs ParentID links to the topmost
 * group present on the canvas, then gathers every item that descends from that group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Wpf.Common.Diagram.Designer
{
    /// <summary>
    /// 画布上选中的项；组合的成员按 ParentID 找到（组合项的 ID 为成员的 ParentID）
    /// </summary>
    public class SelectionService
    {
        /// <summary>
        /// Supplies the canvas children that GetGroupMembers searches for parents and members.
        /// </summary>
        private readonly DesignerCanvas _canvas;

        public SelectionService(DesignerCanvas canvas)
        {
            _canvas = canvas;
        }

        /// <summary>
        /// 选中的项
        /// </summary>
        public List<ISelectable> CurrentSelection { get; } = new List<ISelectable>();

        public void AddToSelection(ISelectable item)
        {
            item.IsSelected = true;
            // Adding an item that is already selected sets its flag again but does not duplicate
            // the list entry.
            if (!CurrentSelection.Contains(item)) CurrentSelection.Add(item);
        }

        public void ClearSelection()
        {
            // Flags are cleared before the list is emptied, so no item is left showing as
            // selected.
            CurrentSelection.ForEach(p => p.IsSelected = false);
            CurrentSelection.Clear();
        }

        /// <summary>
        /// 项所在的最上层组合与它的全部成员（含下层组合的成员）；不在组合中的项只有它自己
        /// </summary>
        public IEnumerable<IGroupable> GetGroupMembers(ISelectable item)
        {
            var items = _canvas.Children.OfType<IGroupable>().ToList();
            var root = (IGroupable)item;
            // Climbs while the current item has a ParentID and a canvas child carries that ID. For
            // example, A (parent G1) and G1 (parent G2) with G2 unparented gives A→G1→G2, so the
            // root is G2.
            while (root.ParentID != Guid.Empty && items.FirstOrDefault(p => p.ID == root.ParentID) is IGroupable parent)
            {
                root = parent;
            }
            var members = new List<IGroupable> { root };
            // members.Count is read again on each pass, so members added during the loop are also
            // searched. This makes the walk reach nested groups: G2 adds G1, and later G1 adds A.
            for (int i = 0; i < members.Count; i++)
            {
                // Items with an empty ParentID are never collected, so ungrouped items stay out of
                // any group.
                members.AddRange(items.Where(p => p.ParentID == members[i].ID && p.ParentID != Guid.Empty));
            }
            return members;
        }
    }
}
