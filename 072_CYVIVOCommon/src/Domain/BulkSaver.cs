/*
 * Gives primary keys, in bulk, to new entities that lack one. Both methods pick the same entities:
 * those whose persistence status is New and that have no Id. With Snowflake ids, each entity draws
 * its own next id. Otherwise one batch request to the repository returns enough ids for all of
 * them, handed out in list order. Save then passes the whole list to the repository, while
 * SetBatchEntityId only sets keys.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace CYVIVO.Common.Domain;
/// <summary>
/// 批量保存器
/// </summary>
public class BulkSaver
{
    /// <summary>
    /// 保存
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="entities"></param>
    public static void Save<T>(EntityList<T> entities) where T : DataEntity
    {
        var repository = RepositoryFactory.Find<T>();
        if (repository.UseSnowflake)
        {
            foreach (var entity in entities)
            {
                if (entity.PersistenceStatus == PersistenceStatus.New && !entity.HasId)
                {
                    entity.Id = repository.GetDoubleKeyNextId();
                }
            }
        }
        else
        {
            //获取批量id
            var ids = (from e in entities.OfType<DataEntity>()
                       where e.PersistenceStatus == PersistenceStatus.New && !e.HasId
                       select e).ToList();
            // For three new entities without ids, this asks for three ids and assigns batchIds[0],
            // [1] and [2] to them in list order.
            var batchIds = repository.BatchGetDoubleKeyNextId(ids.Count);
            for (var i = 0; i < ids.Count; i++)
            {
                ids[i].SetId(batchIds[i]);
            }
        }
        repository.Save(entities);
    }
    /// <summary>
    /// 批量设置主键
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="entities"></param>
    public static void SetBatchEntityId<T>(EntityList<T> entities) where T : Entity
    {
        var repository = RepositoryFactory.Find<T>();
        if (repository.UseSnowflake)
        {
            foreach (var entity in entities)
            {
                if (entity.PersistenceStatus == PersistenceStatus.New && !entity.HasId)
                {
                    entity.SetId(repository.GetDoubleKeyNextId());
                }
            }
        }
        else
        {
            //不是数据实体,只能通过常规方式生成id
            if (!typeof(DataEntity).IsAssignableFrom(typeof(T)))
            {
                // Entity types not derived from DataEntity fall back to GenerateId on each entity.
                entities.Where(p => p.PersistenceStatus == PersistenceStatus.New && !p.HasId).ForEach(entity =>
                {
                    entity.GenerateId();
                });
                return;
            }

            //获取批量id
            var ids = (from e in entities.OfType<DataEntity>()
                       where e.PersistenceStatus == PersistenceStatus.New && !e.HasId
                       select e).ToList();
            // Returns early so no batch request is made for zero entities.
            if (ids.Any() == false)
            {
                return;
            }
            var batchIds = repository.BatchGetDoubleKeyNextId(ids.Count);
            for (var i = 0; i < ids.Count; i++)
            {
                ids[i].SetId(batchIds[i]);
            }
        }
    }
}
