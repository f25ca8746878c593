/*
 * Serves as the repository base for QMS entities. GetById reads a few entity types from the
 * distributed cache when Redis caching is enabled and no eager-load options are given. On a cache
 * miss it loads the entity from the database with data permissions disabled and stores any
 * non-null result. TransferRule is always loaded together with its detail list before it is
 * cached. All other types, and every call that passes eager-load options, go straight to the base
 * repository.
 */
using CYVIVO.Core.Caches;
using CYVIVO.DataValidation;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.ManagedProperty;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.QMS.PMaterialInspections;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.StorageInspections;
using CYVIVO.QMS.Standards;
using CYVIVO.Utils;
using CYVIVO.EventMessages.QMS.RecordItemInspCharacteristics;
using CYVIVO.DataAuth;

namespace CYVIVO.QMS
{
    [DataProvider(typeof(QmsEntityDataProvider))]
    public class QmsEntityRepository<T> : EntityRepository<T> where T : Entity
    {
        public override Entity GetById(object id, EagerLoadOptions eagerLoad = null)
        {
            // Passing eagerLoad bypasses the cache, because a cached entity might lack the related
            // data that was asked for.
            if (AppRuntime.Redis.IsEnableDistributedCache && eagerLoad == null)
            {
                if (typeof(T) == typeof(TransferRule))
                {
                    return GetCacheTransferRule(id, eagerLoad);
                }

                // 支持缓存的实体类型
                if (typeof(T) == typeof(CategoryInspectionStandard) ||
                    typeof(T) == typeof(ItemInspectionStandard) ||
                    typeof(T) == typeof(SamplingPlan) ||
                    typeof(T) == typeof(SamplingStep))
                {
                    // Each cached type is looked up by id alone, with no per-user variant.
                    return GetCacheEntityById(id, eagerLoad);
                }
            }

            return base.GetById(id, eagerLoad);
        }

        /// <summary>
        /// 从缓存获取实体
        /// </summary>
        /// <param name="id"></param>
        /// <param name="eagerLoad"></param>
        /// <returns></returns>
        private Entity GetCacheEntityById(object id, EagerLoadOptions eagerLoad = null)
        {
            var entity = EntityCacheHelper.GetCacheEntity<T>(id);
            if (entity == null)
            {
                // Permissions are disabled for this load, so the cached copy does not depend on
                // which user caused the cache miss.
                using (new DataPermissionDisabled())
                {
                    var item = base.GetById(id, eagerLoad) as T;
                    // Null results are not cached, so an unknown id reaches the database again on
                    // every call.
                    if (item != null) EntityCacheHelper.SetCacheEntity(id, item);
                    return item;
                }
            }
            else return entity;
        }

        /// <summary>
        /// 获取缓存过的转移规则
        /// </summary>
        /// <param name="id"></param>
        /// <param name="eagerLoad"></param>
        /// <returns></returns>
        private Entity GetCacheTransferRule(object id, EagerLoadOptions eagerLoad = null)
        {
            var entity = EntityCacheHelper.GetCacheEntity<T>(id);
            if (entity == null)
            {
                using (new DataPermissionDisabled())
                {
                    // Because GetById only reaches here with a null eagerLoad, new options are
                    // created that load TransferRuleDetailList, so the cached rule always carries
                    // its details.
                    var item = base.GetById(id,
                        (eagerLoad ?? new EagerLoadOptions()).LoadWith(TransferRule.TransferRuleDetailListProperty))
                        as T;
                    if (item != null) EntityCacheHelper.SetCacheEntity(id, item);
                    return item;
                }
            }
            else return entity;
        }
    }
}
