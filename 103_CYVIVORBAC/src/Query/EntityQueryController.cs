/*
 * Provides data access for saved custom queries (EntityQuery) and their detail rows.
 * GetEntityQuerys selects queries whose module key contains moduleKey or equals mainModuleKey. A
 * query is visible if it is shared with all users, or if it is private to its creator and createBy
 * matches. SaveQueryDatas and EditQuertDatas each run inside a transaction scope on the
 * EntityQuery repository. An edit first deletes every detail row of the query and then saves the
 * query.
 */
using System;
using System.Data;
using System.Linq;

using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.RBAC.Query;

namespace CYVIVO.Rbac.Query
{
    public class EntityQueryController : DomainController
    {
        /// <summary>
        /// 根据模块Key过滤出当前模块的查询对象
        /// </summary>
        /// <param name="moduleKey"></param>
        /// <param name="createBy"></param>
        /// <returns></returns>
        public virtual EntityList<EntityQuery> GetEntityQuerys(string moduleKey, double createBy)
        {
            return GetEntityQuerys(moduleKey, string.Empty, createBy);
        }
        /// <summary>
        /// 根据模块Key过滤出当前模块的查询对象
        /// </summary>
        /// <param name="moduleKey"></param>
        /// <param name="mainModuleKey"></param>
        /// <param name="createBy"></param>
        /// <returns></returns>
        public virtual EntityList<EntityQuery> GetEntityQuerys(string moduleKey, string mainModuleKey, double createBy)
        {
            // moduleKey must be non-null and non-empty; mainModuleKey is not checked.
            Check.NotNullOrEmpty(moduleKey, "moduleKey");

            // Contains is a substring match, so moduleKey "Order" also matches a key such as
            // "SalesOrder".
            var q = this.Query<EntityQuery>().Where(p => p.ModuleKey.Contains(moduleKey) || p.ModuleKey == mainModuleKey);
            q.Where(p => (p.CreateBy == createBy && p.ShareType == QueryShareType.Only) || p.ShareType == QueryShareType.All);
            // Results are ordered by UpdateBy and eager-load view properties.
            return q.OrderBy(p => p.UpdateBy).ToList(options: new EagerLoadOptions().LoadWithViewProperty());

        }

        /// <summary>
        /// 检测当前用户是否已存在相同名称的自定义查询
        /// </summary>
        /// <param name="name"></param>
        /// <param name="identityId"></param>
        /// <returns></returns>
        public virtual bool IsExistSameName(string name,double identityId)
        {
            // True when this creator already has any query with exactly this name.
            return this.Query<EntityQuery>().Where(p => p.CreateBy == identityId && p.Name == name).Count() > 0;
        }

        public virtual EntityList<EntityQueryDetail> GetDetailById(double Id)
        {
            return this.Query<EntityQueryDetail>().Where(p => p.EntityQueryId == Id).ToList();
        }

        public virtual void DeleteQueryDtl(double Id)
        {
            // Deletes the detail rows by EntityQueryId directly in the database, without loading
            // them.
            DB.Delete<EntityQueryDetail>().Where(P => P.EntityQueryId == Id).Execute();

        }

        public virtual void SaveQueryDatas(EntityQuery query)
        {
            // Complete marks the work for commit. An exception thrown by Save skips that call.
            using(var tran = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<EntityQuery>(),IsolationLevel.Unspecified))
            {
                query.Save();

                tran.Complete();
            }
        }

        public virtual void EditQuertDatas(EntityQuery query)
        {
            using(var tran = DbAccesserFactory.TransactionScope(RepositoryFactory.Find<EntityQuery>(),IsolationLevel.Unspecified))
            {
                // Deleting first clears the old detail rows, so that Save writes only the query's
                // current details, without older rows left behind.
                this.DeleteQueryDtl(query.Id);
                query.Save();
                tran.Complete();
            }
        }
    }
}
