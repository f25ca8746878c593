/*
 * Wraps the static repository entry points in an injectable instance. Every generic call forwards
 * unchanged: finding, loading by id, querying and saving go to RepositoryFactory, and bulk update
 * and delete go to DB. GetDateTime reads the clock from the database server instead of the local
 * machine.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Core.Common.IService
{
    /// <summary>
    /// 仓库工厂的服务形式（可由构造函数注入）
    /// </summary>
    public interface IRepositoryFactoryService
    {
        /// <summary>
        /// Returns the non-generic EntityRepository that is resolved from typeof(T).
        /// </summary>
        EntityRepository Find<T>() where T : Entity;
        T GetById<T>(object id, EagerLoadOptions eagerLoad = null) where T : Entity;
        IEntityQueryer<T> Query<T>() where T : Entity;
        EntityUpdater<T> Update<T>() where T : Entity;
        EntityDeleter<T> Delete<T>() where T : Entity;
        void Save(object entityOrList);
        DateTime GetDateTime();
    }

    /// <summary>
    /// 仓库工厂服务：转给 RepositoryFactory
    /// </summary>
    public class RepositoryFactoryService : IRepositoryFactoryService
    {
        public EntityRepository Find<T>() where T : Entity => RepositoryFactory.Find(typeof(T));
        public T GetById<T>(object id, EagerLoadOptions eagerLoad = null) where T : Entity => RepositoryFactory.GetById<T>(id, eagerLoad);
        public IEntityQueryer<T> Query<T>() where T : Entity => RepositoryFactory.Query<T>();
        /// <summary>
        /// Update and Delete build their objects from DB, not from RepositoryFactory.
        /// </summary>
        public EntityUpdater<T> Update<T>() where T : Entity => DB.Update<T>();
        public EntityDeleter<T> Delete<T>() where T : Entity => DB.Delete<T>();
        public void Save(object entityOrList) => RepositoryFactory.Save(entityOrList);

        /// <summary>数据库的当前时间</summary>
        public DateTime GetDateTime()
        {
            // Each call opens its own accessor and disposes it after the scalar query. The SQL
            // asks for the current time with three fractional-second digits.
            using (var db = CYVIVO.Data.DbAccesserFactory.Create())
                return Convert.ToDateTime(db.ExecuteScalar("SELECT NOW(3)"));
        }
    }
}
