/*
 * Serves container lookups and state changes for the warehouse module. Lookups filter Container,
 * ContainerRecord, ContainerItem and ContainerUseLog queries by id, code, state or keyword. The id
 * and code list lookups run in batches of 1000. The recycle, repair and scrap operations check the
 * current state, change it, and write a ContainerUseLog through CreatedContainerUseLog inside one
 * WMS transaction scope. UpdateContainerState instead derives each container's state from the
 * states of its ContainerRecord rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.CSM;
using CYVIVO.WMS.Containers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.Containers
{
    public class ContainerController : DomainController
    {
        /// <summary>
        /// Reads the number-rule config registered for the Container type and asks
        /// NumberRuleController for one segment from its BacodeRule. It throws a
        /// ValidationException when the config or its rule is missing, and returns null if no
        /// segment comes back.
        /// </summary>
        public virtual string GetContainerCode()
        {
            var config = ConfigService.GetConfig<CommonConfigs.NoConfigValue>(new CommonConfigs.NoConfig(), typeof(Container));
            if (config == null || config.BacodeRule == null)
                throw new CYVIVO.Domain.Validation.ValidationException("未找到容器载具生成规则,请检查规则配置".L10N());
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id,1).FirstOrDefault();
        }
        /// <summary>
        /// Matches by code equality, so only the container with exactly this code is returned.
        /// </summary>
        public virtual Container GetContainer(string code)
        {
            //根据编码查询容器
            return this.Query<Container>().Where(p => p.Code == code).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// Same exact match as GetContainer, but only idle or in-use containers qualify;
        /// returns null otherwise.
        /// </summary>
        public virtual Container GetContainerData(string code)
        {
            //根据编码查询容器,容器状态只能为闲置、使用中
            return this.Query<Container>().Where(p => p.Code == code && (p.State == ContainerState.BeUsed || p.State == ContainerState.UnUsed)).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// Loads containers in chunks of 1000 ids; the batch count is the ceiling of Count/1000, so
        /// 2500 ids give three queries of 1000, 1000 and 500 ids, and an empty list gives no query
        /// and an empty result. Ids with no container are simply absent, so the result can be
        /// shorter than idList, which RepairContainer and ScrapContainer detect by comparing the
        /// two counts.
        /// </summary>
        public virtual EntityList<Container> GetContainers(List<double> idList)
        {
            EntityList<Container> containerList = new EntityList<Container>();
            for (var i = 0; i < Math.Ceiling(idList.Count / 1000.0); i++)
            {
                var resultData = this.Query<Container>().Where(p => idList.Skip(i * 1000).Take(1000).Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                containerList.AddRange(resultData);
            }
            return containerList;
        }
        public virtual EntityList<Container> GetContainerDatas(List<string> codeList)
        {
            EntityList<Container> containerList = new EntityList<Container>();
            // Batches codes by 1000; exact code match here, as in the single-code lookups.
            for (var i = 0; i < Math.Ceiling(codeList.Count / 1000.0); i++)
            {
                // Codes that are not found, or that belong to containers in any other state, are
                // dropped without error, so the result may hold fewer entries than codeList.
                var resultData = this.Query<Container>().Where(p => codeList.Skip(i * 1000).Take(1000).Contains(p.Code) && (p.State == ContainerState.BeUsed || p.State == ContainerState.UnUsed)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                if (resultData.Count > 0)
                    containerList.AddRange(resultData);
            }
            return containerList;
        }
        public virtual EntityList<Container> GetAvailableContainer(PagingInfo pagingInfo, string keyword)
        {
            //获取可用容器列表
            var query = this.Query<Container>();
            // Only idle containers count as available; filters are added to query without
            // reassigning it, and the keyword filter below narrows the same query.
            query.Where(p => p.State == ContainerState.UnUsed);

            if (!keyword.IsNullOrEmpty())
            {
                // Keyword is a substring match on either code or name; a null or empty keyword
                // skips this filter and returns every idle container, paged by pagingInfo.
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual EntityList<Container> GetUnUseOrBeUsedContainer(PagingInfo pagingInfo, string keyword)
        {
            var query = this.Query<Container>();
            // Same as GetAvailableContainer, except that in-use containers are included as well.
            query.Where(p => p.State == ContainerState.UnUsed || p.State == ContainerState.BeUsed);

            if (!keyword.IsNullOrEmpty())
            {
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// Sets only the State of the container with this id; no state check happens here, so
        /// callers must validate the current state first.
        /// </summary>
        private void UpdateContainer(double id, ContainerState state)
        {
            DB.Update<Container>()
                      .Set(p => p.State,state)
                     .Where(p => p.Id == id)
                     .Execute();
        }
        /// <summary>
        /// Sets the same state on every container in idList without any state check.
        /// </summary>
        public virtual void UpdateContainerData(List<double> idList, ContainerState state)
        {
            DB.Update<Container>()
                      .Set(p => p.State, state)
                     .Where(p => idList.Contains(p.Id))
                     .Execute();
        }
        public virtual void RecycleContainer(double id)
        {
            var container = RF.GetById<Container>(id);
            // Only in-use, delivered or repaired containers can be recycled; any other state
            // throws before the transaction starts.
            if (container.State != ContainerState.BeUsed && container.State != ContainerState.Delivered && container.State != ContainerState.Repaired)
                throw new CYVIVO.Domain.Validation.ValidationException("容器的状态需要是“使用中、发货、维修”之一".L10N());
            using (var ts = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // Repaired containers skip the record reset. For in-use or delivered ones, every
                // ContainerRecord of the container is marked Recycled, which UpdateContainerState
                // would later read as all-recycled and map to UnUsed.
                if (container.State == ContainerState.Delivered || container.State == ContainerState.BeUsed)
                {
                    UpdateContainerRecord(id, RecordState.Recycled);
                }
                //更新状态变更
                UpdateContainer(id, ContainerState.UnUsed);
                //增加使用日志(回收)
                List<double> containerIdList = new List<double>();
                containerIdList.Add(container.Id);
                // The recycle log is written inside the same scope as the state change, and
                // ts.Complete is only reached after both writes succeed.
                CreatedContainerUseLog(containerIdList, UseLogType.Recycle);
                ts.Complete();
            }

        }
        /// <summary>
        /// Moves idle containers to Repaired. Checks run in order: nothing found, then a count
        /// mismatch, then any non-idle container, whose codes are joined with commas into the
        /// message. Because the count is compared with idList.Count, a duplicated or unknown id
        /// fails; for example, ids [5, 7] where 7 does not exist load one container and throw the
        /// mismatch error.
        /// </summary>
        public virtual void RepairContainer(List<double> idList)
        {
            EntityList<Container> containerList = GetContainers(idList);
            if (containerList.Count == 0)
                throw new CYVIVO.Domain.Validation.ValidationException("未找到数据".L10N());
            if (idList.Count != containerList.Count)
                throw new CYVIVO.Domain.Validation.ValidationException("数据不正确".L10N());
            if (containerList.Any(p => p.State != ContainerState.UnUsed))
                throw new CYVIVO.Domain.Validation.ValidationException("容器:{0}不是闲置状态".L10nFormat(string.Join(",", containerList.Where(p => p.State != ContainerState.UnUsed).Select(p => p.Code).ToList())));
            using (var ts = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                containerList.ForEach(p => {
                    p.State = ContainerState.Repaired;
                });
                // The loaded entities are saved with their new state before the log is created,
                // all within one transaction.
                RepositoryFactory.Save(containerList);
                //增加使用日志(维修)
                CreatedContainerUseLog(idList, UseLogType.Repair);
                ts.Complete();
            }

        }
        /// <summary>
        /// Same checks and flow as RepairContainer, but it ends in Scraped with a Scrap log, so
        /// only idle containers can be scrapped.
        /// </summary>
        public virtual void ScrapContainer(List<double> idList)
        {
            EntityList<Container> containerList = GetContainers(idList);
            if (containerList.Count == 0)
                throw new CYVIVO.Domain.Validation.ValidationException("未找到数据".L10N());
            if (idList.Count != containerList.Count)
                throw new CYVIVO.Domain.Validation.ValidationException("数据不正确".L10N());
            if (containerList.Any(p => p.State != ContainerState.UnUsed))
                throw new CYVIVO.Domain.Validation.ValidationException("容器:{0}不是闲置状态".L10nFormat(string.Join(",", containerList.Where(p => p.State != ContainerState.UnUsed).Select(p => p.Code).ToList())));
            using (var ts = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                containerList.ForEach(p => {
                    p.State = ContainerState.Scraped;
                });
                RepositoryFactory.Save(containerList);
                //增加使用日志(报废)
                CreatedContainerUseLog(idList, UseLogType.Scrap);
                ts.Complete();
            }
        }
        /// <summary>
        /// Recomputes each container's state from counts of its ContainerRecord rows, making four
        /// record queries per container, and saves all containers in one transaction.
        /// </summary>
        public virtual void UpdateContainerState(List<double> idList)
        {
            using (var ts = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                EntityList<Container> containerList = GetContainers(idList);
                containerList.ForEach(p =>
                {
                    var allCount = GetContainerRecords(p.Id, null, null, null).Count;
                    var BeUsed = GetContainerRecords(p.Id, query => query.Where(q => q.State == RecordState.BeUsed), null, null).Count;
                    var Recycled = GetContainerRecords(p.Id, query => query.Where(q => q.State == RecordState.Recycled), null, null).Count;
                    var Delivered = GetContainerRecords(p.Id, query => query.Where(q => q.State == RecordState.Delivered), null, null).Count;
                    // No records, or all records recycled, means the container is idle.
                    if (allCount == 0 || allCount == Recycled)
                        p.State = ContainerState.UnUsed;
                    else if (BeUsed == allCount || BeUsed + Recycled == allCount && BeUsed > 0 && Delivered == 0)
                        p.State = ContainerState.BeUsed;
                    else if (Delivered > 0)
                        p.State = ContainerState.Delivered;
                });
                RepositoryFactory.Save(containerList);
                ts.Complete();
            }
        }
        /// <summary>
        /// Sets every record of the container to the given state; RecycleContainer uses it to mark
        /// them all Recycled.
        /// </summary>
        private void UpdateContainerRecord(double containerId, RecordState state)
        {
            DB.Update<ContainerRecord>()
                      .Set(p => p.State, state)
                     .Where(p => p.ContainerId == containerId)
                     .Execute();
        }
        /// <summary>
        /// Counts the records of one container in the given state instead of loading them.
        /// </summary>
        public virtual int GetContainerRecordCount(double containerId, RecordState state)
        {
            //获取容器记录行状态的数量
            var query = this.Query<ContainerRecord>();
            query.Where(p => p.ContainerId == containerId && p.State == state);
            return query.Count();
        }
        /// <summary>
        /// Applies the container filter first, then lets queryAction add further filters, as
        /// UpdateContainerState does for each record state. When elo is null it eager-loads the
        /// item, the item's unit and the lot. View properties are always added, including to a
        /// caller-supplied elo, which is thereby changed.
        /// </summary>
        public virtual EntityList<ContainerRecord> GetContainerRecords(double containerId,Action<IEntityQueryer<ContainerRecord>> queryAction, PagingInfo pagingInfo, EagerLoadOptions elo)
        {
            //获取容器记录行
            var query = this.Query<ContainerRecord>();
            query.Where(p => p.ContainerId == containerId);
            if (queryAction != null)
            {
                queryAction(query);
            }
            if (elo == null)
            {
                elo = new EagerLoadOptions();
                elo.LoadWith(ContainerRecord.ItemProperty);
                elo.LoadWith(Items.Item.UnitProperty);
                elo.LoadWith(ContainerRecord.LotProperty);
            }
            elo.LoadWithViewProperty();
            return query.ToList(pagingInfo, elo);
        }
        public virtual EntityList<ContainerRecord> GetContainerRecordDatas(double containerId, PagingInfo pagingInfo,bool? isRecycle = false)
        {
            var query = this.Query<ContainerRecord>();
            query.Where(p => p.ContainerId == containerId);
            // A null or false isRecycle lists records not yet recycled, and only true lists the
            // recycled ones; results come newest update first.
            if (isRecycle.HasValue && isRecycle.Value)
                query.Where(p => p.State == RecordState.Recycled);
            else
                query.Where(p => p.State != RecordState.Recycled);
            return query.OrderByDescending(p => p.UpdateDate).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual EntityList<ContainerRecord> GetContainerRecordList(List<double> idList)
        {
            EntityList<ContainerRecord> containerRecordList = new EntityList<ContainerRecord>();
            for (var i = 0; i < Math.Ceiling(idList.Count / 1000.0); i++)
            {
                // Matches on AssignId, not on the record Id or ContainerId, in the same 1000-id
                // batches as GetContainers.
                var resultData = this.Query<ContainerRecord>().Where(p => idList.Skip(i * 1000).Take(1000).Contains(p.AssignId)).ToList();
                containerRecordList.AddRange(resultData);
            }
            return containerRecordList;
        }
        public virtual EntityList<ContainerItem> GetContainerItemList(List<double> idList)
        {
            EntityList<ContainerItem> containerItemList = new EntityList<ContainerItem>();
            for (var i = 0; i < Math.Ceiling(idList.Count / 1000.0); i++)
            {
                // Matches ContainerItem by its own Id and loads no view properties.
                var resultData = this.Query<ContainerItem>().Where(p => idList.Skip(i * 1000).Take(1000).Contains(p.Id)).ToList();
                containerItemList.AddRange(resultData);
            }
            return containerItemList;
        }
        public virtual EntityList<ContainerUseLog> GetContainerUseLogs(double containerId, PagingInfo pagingInfo)
        {
            //获取容器使用日志
            var query = this.Query<ContainerUseLog>();
            query.Where(p => p.ContainerId == containerId);
            // Newest log first.
            return query.OrderByDescending(p => p.CreateDate).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// Loads the containers again by id, so unknown ids get no log, and builds one log per
        /// container. Deliver, UnDeliver and UnPicking are logged only when the container has
        /// records and none of them are recycled, or when it is not idle; for example, an idle
        /// container with no records gets no Deliver log. Every other log type is always written.
        /// </summary>
        public virtual void CreatedContainerUseLog(List<double> containerIdList, UseLogType logType)
        {
            using (var ts = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                EntityList<Container> containerList = GetContainers(containerIdList);
                EntityList<ContainerUseLog> useLogList = new EntityList<ContainerUseLog>();
                containerList.ForEach(p => {
                    if (logType == UseLogType.Deliver || logType == UseLogType.UnDeliver || logType == UseLogType.UnPicking)
                    {
                        var records = GetContainerRecords(p.Id, null, null, null);
                        if ((records.Count > 0 && records.All(c => c.State != RecordState.Recycled)) || p.State != ContainerState.UnUsed)
                        {
                            useLogList.Add(new ContainerUseLog() { UseLogType = logType, ContainerId = p.Id });
                        }
                    }
                    else
                    {
                        useLogList.Add(new ContainerUseLog() { UseLogType = logType, ContainerId = p.Id });
                    }
                });
                // All logs are saved together, even when no container qualified and the list is
                // empty.
                RepositoryFactory.Save(useLogList);
                ts.Complete();
            }
        }

    }
}
