/*
 * Reads and writes SmomFeishuBind links, keyed by local PrimaryKey and a BindType. GetBindType
 * supplies that BindType and sets it to the config name. InsertSmomFeishuBind takes the records
 * that FeiShu returns after creation and, for each valid ID, replaces, updates or adds the link.
 * GetFeishuData and GetListPrimaryKey read those links back for a config.
 */
using CYVIVO.Domain;
using CYVIVO.FeiShu.Trancefer.Dto;
using CYVIVO.FeiShu.Trancefer.Trancefers;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.FeiShu.Trancefer.Trancefers
{
    /// <summary>
    /// 飞书绑定关系通用控制器，统一管理各类业务的绑定逻辑
    /// </summary>
    public class SmomFeishuBindController : DomainController
    {
        /// <summary>
        /// 根据主键列表及配置对应的绑定类型，查询飞书数据
        /// </summary>
        /// <param name="primaryKeys">主键列表</param>
        /// <param name="synConfigName">配置名称</param>
        /// <returns>飞书绑定关系数据</returns>
        public virtual List<SmomFeishuBind> GetFeishuData(List<double> primaryKeys, string synConfigName)
        {
            // A null or empty key list returns an empty list without querying.
            if (primaryKeys == null || !primaryKeys.Any())
                return new List<SmomFeishuBind>();
            SmomFeishuBind bind = GetBindType(synConfigName);
            string bindType = bind.BindType;
            var results = new List<SmomFeishuBind>();
            // Queries in chunks so no Contains list has more than 900 values; 2000 keys give three
            // queries of 900, 900 and 200.
            const int batchSize = 900;
            for (int i = 0; i < primaryKeys.Count; i += batchSize)
            {
                var batchKeys = primaryKeys.Skip(i).Take(batchSize).ToList();
                var data = DB.Query<SmomFeishuBind>()
                    .Where(p => batchKeys.Contains(p.PrimaryKey) && p.BindType == bindType)
                    .ToList();
                results.AddRange(data);
            }
            return results;
        }


        public virtual List<double> GetListPrimaryKey(string configName)
        {
            // Finds the config by exact name, then returns the PrimaryKey of every link that
            // points at its id.
            var syncConfig = DB.Query<SmomFeishuSyncConfig>().Where(p => p.ConfigName == configName).FirstOrDefault();
            var allRelations = DB.Query<SmomFeishuBind>().Where(p => p.SyncConfigId == syncConfig.Id).ToList();
            var primaryKeys = allRelations.Select(p => p.PrimaryKey).ToList();
            return primaryKeys;
        }

        /// <summary>
        /// 批量插入飞书记录与系统主数据关系
        /// </summary>
        /// <param name="records">飞书API返回的记录数组</param>
        /// <param name="sysConfigId">飞书应用对应的系统配置ID</param>
        /// <param name="configName">配置名称</param>
        public virtual void InsertSmomFeishuBind(List<BatchInsertResDto.FeishuCreateRecordInfo> records, double sysConfigId, string configName)
        {
            // No records means nothing is written.
            if (records == null || records.Count == 0)
                return;

            var saveEntities = new List<SmomFeishuBind>();
            foreach (var p in records)
            {
                // Skips records with no fields, or whose ID is NaN, infinite, zero or negative,
                // since such an ID cannot be a valid key.
                if (p == null || p.Fields == null || double.IsNaN(p.Fields.ID) || double.IsInfinity(p.Fields.ID) || p.Fields.ID <= 0)
                    continue;

                // Matches on PrimaryKey within this config's bind type.
                string bindType = GetBindType(configName).BindType;
                // Counts the links that already exist for this key and config to decide among
                // replace, update and insert.
                var recordList = DB.Query<SmomFeishuBind>().Where(x => x.PrimaryKey == p.Fields.ID && x.BindType == bindType).ToList();
                // Two or more existing links are all deleted and replaced by one new link, so
                // afterwards the key has a single link.
                if (recordList.Count >= 2)
                {
                    DB.Delete<SmomFeishuBind>().Where(x => x.PrimaryKey == p.Fields.ID && x.BindType == bindType).Execute();
                    SmomFeishuBind bind = GetBindType(configName);
                    bind.PrimaryKey = p.Fields.ID;
                    bind.RecordId = p.RecordId;
                    bind.SyncConfigId = sysConfigId;
                    saveEntities.Add(bind);
                }
                else if (recordList.Count == 1)
                {
                    // With exactly one link, it is updated in place with the new record id and
                    // config id instead of adding a row.
                    SmomFeishuBind bind = GetBindType(configName);
                    DB.Update<SmomFeishuBind>()
                        .Set(q => q.SyncConfigId, sysConfigId)
                        .Set(q => q.RecordId, p.RecordId)
                        .Set(q => q.BindType, bind.BindType)
                        .Where(q => q.PrimaryKey == p.Fields.ID && q.BindType == bindType)
                        .Execute();
                }
                else
                {
                    // With no link, a new one is queued and saved after the loop.
                    SmomFeishuBind bind = GetBindType(configName);
                    bind.PrimaryKey = p.Fields.ID;
                    bind.RecordId = p.RecordId;
                    bind.SyncConfigId = sysConfigId;
                    saveEntities.Add(bind);
                }
            }

            if (saveEntities.Count > 0)
            {
                // Each queued link is saved one by one. The deletes and updates above have already
                // run directly, so a failure here does not undo them.
                foreach (var item in saveEntities)
                {
                    RepositoryFactory.Save(item);
                }
            }
        }


        /// <summary>
        /// Returns a new, unsaved entity whose only field is BindType set to configName. Callers
        /// use it both to read the bind type and as the new link they fill in and save.
        /// </summary>
        public virtual SmomFeishuBind GetBindType(string configName)
        {
            SmomFeishuBind BindType = new SmomFeishuBind();
            BindType.BindType = configName;
            return BindType;
        }

    }


}
