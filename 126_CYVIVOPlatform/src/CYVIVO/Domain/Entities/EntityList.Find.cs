/*
 * Looks up an entity by key among the current items and, optionally, the pending deletions.
 */
using System.Linq;

namespace CYVIVO.Domain
{
    public abstract partial class EntityList
    {
        /// <summary>
        /// 按 Id 找列表中的实体，没有时为空；<paramref name="includeDeleted"/> 为真时也在已移除（待删除）的实体中找
        /// </summary>
        public Entity Find(object id, bool includeDeleted = false)
        {
            if (id == null) return null;
            // Compares in both directions, so an id type whose Equals accepts the stored key's
            // type still matches.
            var found = this.OfType<Entity>().FirstOrDefault(e => Equals(e.GetId(), id) || id.Equals(e.GetId()));
            return found ?? (includeDeleted ? this.DeletedList.FirstOrDefault(e => Equals(e.GetId(), id)) : null);
        }
    }
}
