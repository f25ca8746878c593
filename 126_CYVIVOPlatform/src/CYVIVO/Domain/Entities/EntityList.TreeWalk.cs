/*
 * Searches a list and its tree children depth-first.
 */
using System;

namespace CYVIVO.Domain
{
    public abstract partial class EntityList
    {
        /// <summary>
        /// 先根遍历列表中的实体及其树形子节点，<paramref name="action"/> 返回 true 时停止；返回停止处的实体（遍历完时为 null）
        /// </summary>
        public Entity EachNode(Func<Entity, bool> action)
        {
            foreach (Entity entity in this)
            {
                if (action(entity)) return entity;
                // Descends into each entity's TreeChildren before the next sibling, so a match
                // deep in the first subtree is returned before later siblings are visited.
                var found = entity.TreeChildren.EachNode(action);
                if (found != null) return found;
            }
            return null;
        }
    }
}
