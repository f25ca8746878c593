/*
 * Generic base for per-entity data access. Queries go through the controller's query builder,
 * while id lookups, full listings, saves and the database clock go through the repository factory
 * for T. Every public member is virtual, so a derived class can narrow or replace it. The
 * two-argument FindMany overload passes null paging into the three-argument one.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;

namespace CYVIVO.Core.Common.Dao
{
    /// <summary>
    /// 一种实体的数据访问类的基类：查询、按 Id 取、按条件取、保存这种实体。
    /// 派生类由服务容器创建（可注入领域服务的构造函数），也可直接 new。
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    public abstract class BaseDao<T> : DomainController where T : Entity
    {
        /// <summary>
        /// 这种实体的查询
        /// </summary>
        protected virtual IEntityQueryer<T> Query() => this.Query<T>();

        /// <summary>
        /// 这种实体的批量更新（Set(...).Where(...).Execute()）
        /// </summary>
        protected virtual EntityUpdater<T> Update() => this.Update<T>();

        /// <summary>
        /// 按 Id 取实体；没有时为 null
        /// </summary>
        public virtual T GetById(object id, EagerLoadOptions eagerLoad = null) => RepositoryFactory.GetById<T>(id, eagerLoad);

        /// <summary>
        /// 全部实体（可分页）
        /// </summary>
        public virtual EntityList<T> GetAll(PagingInfo pagingInfo = null, EagerLoadOptions eagerLoad = null) => RepositoryFactory.GetAll<T>(pagingInfo, eagerLoad);

        /// <summary>
        /// 满足条件的实体
        /// </summary>
        public virtual EntityList<T> FindMany(Expression<Func<T, bool>> predicate, PagingInfo pagingInfo = null, EagerLoadOptions eagerLoad = null)
        {
            var query = this.Query();
            // A null predicate leaves the query unfiltered, so FindMany(null) returns every entity
            // of T, paged when paging info is given.
            if (predicate != null) query = query.Where(predicate);
            return query.ToList(pagingInfo, eagerLoad);
        }

        /// <summary>
        /// 满足条件的实体，一并加载给出的引用或子列表
        /// </summary>
        public virtual EntityList<T> FindMany(Expression<Func<T, bool>> predicate, EagerLoadOptions eagerLoad)
            => this.FindMany(predicate, null, eagerLoad);

        /// <summary>
        /// 保存实体（按其状态新增、修改或删除，含子列表）
        /// </summary>
        public virtual void Save(T entity) => RepositoryFactory.Save(entity);

        /// <summary>
        /// 保存实体列表
        /// </summary>
        public virtual void Save(EntityList<T> entities) => RepositoryFactory.Save((object)entities);

        /// <summary>
        /// 数据库的当前时间
        /// </summary>
        public virtual DateTime GetDbTime() => RepositoryFactory.Find(typeof(T)).GetDbTime();
    }
}
