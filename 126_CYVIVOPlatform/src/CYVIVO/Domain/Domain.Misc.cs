/*
 * Declares the built-in entity marker and GetById extensions on double ids, which pass the id and
 * eager-load options to RepositoryFactory.GetById.
 */
using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 内置对象：系统预置、非用户创建的实体（如内置角色、内置的用户角色关系）。
    /// </summary>
    public interface IInternalEntity
    {
        /// <summary>
        /// 是否内置对象。
        /// </summary>
        bool IsInternal { get; set; }
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 按主键取实体的扩展方法（id.GetById&lt;T&gt;()）
    /// </summary>
    public static class MiscIdExtension
    {
        /// <summary>
        /// 按主键取实体；没有该实体时返回 null。
        /// </summary>
        public static T GetById<T>(this double id, EagerLoadOptions eagerLoad = null) where T : Entity
        {
            return RepositoryFactory.GetById<T>(id, eagerLoad);
        }

        /// <summary>
        /// 按主键取实体；主键为空或没有该实体时返回 null。
        /// </summary>
        public static T GetById<T>(this double? id, EagerLoadOptions eagerLoad = null) where T : Entity
        {
            // A null id returns null without calling the repository, so callers can pass an
            // optional foreign key directly.
            return id.HasValue ? RepositoryFactory.GetById<T>(id.Value, eagerLoad) : null;
        }
    }
}
