/*
 * Serves control chart definitions to callers through keyword searches, searches limited to the
 * inspection stations a user is assigned to, lookups split by the RealTimeAnalyzer flag for
 * analysis or monitoring, criteria-driven paged queries, and single lookups with eager-loaded
 * children. SaveControlChartDefinition first writes the other-config list. It then completes each
 * definition with GetFullEntity and saves the definitions. GetFullEntity refills child lists that
 * hold only deletions from the database, and gives a definition without an OtherConfigId a newly
 * saved OtherConfig. The criteria overload is the one ControlChartDefinitionCriteria.Fetch calls.
 */
namespace CYVIVO.SPC.ControlChartDefinitions
{
    using CYVIVO.Domain;
    using CYVIVO.Resources;
    using CYVIVO.SPC.SpcChartsMulti;
    using System;
    using System.Linq;
    using System.Linq.Expressions;
using CYVIVO.Core.Common;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;
    using ControlChartRules;
    using DataSources;
    using InspectionStations;

    /// <summary>
    /// 控制图定义控制器.
    /// </summary>
    public class ControlChartDefinitionController : DomainController
    {
        /// <summary>
        /// 获取所有的控制图定义.
        /// </summary>
        /// <param name="pagingInfo"> The paging info.</param>
        /// <param name="keyword">The keyword.</param>
        /// <returns>The Entity List.</returns>
        public virtual EntityList<ControlChartDefinition> GetControlChartDefinitions(PagingInfo pagingInfo, string keyword)
        {
            IEntityQueryer<ControlChartDefinition> queryer = this.Query<ControlChartDefinition>();
            // An empty keyword leaves the query unfiltered. Otherwise a definition matches when
            // its Code or Name contains the keyword, e.g. keyword "X1" matches code "AX1B".
            if (keyword.IsNotEmpty())
            {
                queryer.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }

            // Paging follows pagingInfo, and no eager loading is requested here, unlike the
            // user-scoped overload.
            return queryer.ToList(pagingInfo);
        }

        /// <summary>
        /// 检验人员可以根据控制图定义关联的检验站台查询得到控制图的配置.
        /// </summary>
        /// <param name="pagingInfo">The paging info.</param>
        /// <param name="keyword">The keyword.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="stationId">The station id.</param>
        /// <returns>The Entity List.</returns>
        public virtual EntityList<ControlChartDefinition> GetControlChartDefinitions(PagingInfo pagingInfo, string keyword, double userId, double? stationId)
        {
            IEntityQueryer<ControlChartDefinition> queryer = this.Query<ControlChartDefinition>();
            if (keyword.IsNotEmpty())
            {
                queryer.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }

            // Two joins keep only definitions linked to a station that is assigned to userId:
            // first definition to station link, then station link to the user-station assignment.
            queryer
                .Join<ControlChartInInspStation>((def, rel) => def.Id == rel.ControlChartDefinitionId)
                .Join<ControlChartInInspStation, InspStationInUser>((rel, station) => rel.StationId == station.InspectionStationId && station.UserId == userId);
            // With no stationId, all of the user's stations count; with one, only definitions
            // linked to that station remain.
            if (stationId.HasValue)
            {
                queryer.Where<ControlChartInInspStation>((def, rel) => rel.StationId == stationId);
            }

            // Distinct is needed because the joins yield one row per matching station link, so a
            // definition linked to two of the user's stations would otherwise appear twice.
            return queryer.Distinct().ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取分析模式下拉表的数据.
        /// </summary>
        /// <param name="pagingInfo">The paging info.</param>
        /// <param name="keyword">The keyword.</param>
        /// <returns>The entity list.</returns>
        public virtual EntityList<ControlChartDefinition> GetAnalysisControlChartDefinitions(PagingInfo pagingInfo, string keyword)
        {
            // Analysis mode lists only definitions whose RealTimeAnalyzer is No, and the keyword
            // filter below narrows them further.
            IEntityQueryer<ControlChartDefinition> queryer = this.Query<ControlChartDefinition>()
                .Where(p => p.RealTimeAnalyzer == YesNo.No);
            if (keyword.IsNotEmpty())
            {
                queryer.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }

            return queryer.ToList(pagingInfo);
        }

        /// <summary>
        /// 获取监控模式下拉表的数据
        /// [控制图绘制类型]=实时绘制的需要 [控制图规则id]=实时数据中控制图规则类型 [检验站点]=实时数据中检验站点
        /// </summary>
        /// <param name="pagingInfo">The paging info.</param>
        /// <param name="keyword">The keyword.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="rec">待绘制的控制图数据.</param>
        /// <returns>The entity list.</returns>
        public virtual EntityList<ControlChartDefinition> GetControlChartDefinitionsRealtime(PagingInfo pagingInfo, string keyword, double userId, SpcChartRecord rec)
        {
            IEntityQueryer<ControlChartDefinition> queryer = this.Query<ControlChartDefinition>();
            if (keyword.IsNotEmpty())
            {
                queryer.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }

            // These are the same user-station joins as in the user-scoped overload, plus a join on
            // the definition's rule that keeps only rules whose Mode equals the record's
            // GetDataMode.
            queryer
                .Join<ControlChartInInspStation>((def, rel) => def.Id == rel.ControlChartDefinitionId)
                .Join<ControlChartInInspStation, InspStationInUser>((rel, station) => rel.StationId == station.InspectionStationId && station.UserId == userId)
                .Join<ControlChartRule>((def, cr) => def.RuleId == cr.Id && cr.Mode == rec.GetDataMode);
            // The record's InspectionStationId and RealTimeAnalyzer = Yes complete the monitoring
            // filter. A definition appears only if it is real-time, linked to the record's
            // station, assigned to the user and uses a rule of the record's mode.
            queryer.Where<ControlChartInInspStation>((def, rel) => rel.StationId == rec.InspectionStationId);
            queryer.Where(p => p.RealTimeAnalyzer == YesNo.Yes);

            return queryer.Distinct().ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取所有控制图定义与检验站台的关系数据.
        /// </summary>
        /// <returns>The entity list.</returns>
        public virtual EntityList<ControlChartInInspStation> GetControlChartInInspStations()
        {
            // Returns every link row, with no paging or filtering.
            return this.Query<ControlChartInInspStation>().ToList();
        }

        /// <summary>
        /// 获取控制图定义.
        /// </summary>
        /// <param name="definitionId">控制图定义编码.</param>
        /// <returns>The Control Chart Definition.</returns>
        public virtual ControlChartDefinition GetControlChartDefinition(double definitionId)
        {
            // Returns null when no definition has this Id.
            return this.Query<ControlChartDefinition>().Where(p => p.Id == definitionId).FirstOrDefault();
        }


        /// <summary>
        /// 查询条件包含图表编码、图形名称、数据源编码、创建时间，\n 查询结果包含图表规则.
        /// </summary>
        /// <param name="criteria">ControlChartDefinitionCriteria实体.</param>
        /// <returns>The Control Chart Definition List, Include criteria.</returns>
        public virtual EntityList<ControlChartDefinition> GetControlChartDefinition(ControlChartDefinitionCriteria criteria)
        {
            if (criteria == null)
            {
                // A null criteria is rejected with a localized message before any query is built.
                throw new ArgumentNullException("criteria", "查询实体参数不能为空".L10N());
            }

            IEntityQueryer<ControlChartDefinition> queryer = this.Query<ControlChartDefinition>();
            // Each criterion is optional and adds a condition only when set. Code and Name match
            // by substring, while RuleId and DataSourceId match by equality.
            if (criteria.Code.IsNotEmpty())
            {
                queryer.Where(p => p.Code.Contains(criteria.Code));
            }

            if (criteria.Name.IsNotEmpty())
            {
                queryer.Where(p => p.Name.Contains(criteria.Name));
            }

            if (criteria.RuleId.HasValue)
            {
                queryer.Where(p => p.RuleId == criteria.RuleId.Value);
            }

            if (criteria.DataSourceId.HasValue)
            {
                queryer.Where(p => p.DataSourceId == criteria.DataSourceId.Value);
            }
            
            // Both ends of the creation date range are inclusive, and either end may be absent. A
            // criteria built with its default constructor carries a LastMonth range.
            if (criteria.CreateDate.BeginValue.HasValue)
            {
                queryer.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            }

            if (criteria.CreateDate.EndValue.HasValue)
            {
                queryer.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }

            // Sorting is added only when the criteria supplies at least one order entry.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
            {
                queryer.OrderBy(criteria.OrderInfoList);
            }

            // Paging comes from the criteria itself, and view properties are eager-loaded.
            return queryer.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 查询控制图定义的同时加载层别条件.
        /// </summary>
        /// <param name="definitionId">定义编码.</param>
        /// <returns>Control Chart Definition with layers.</returns>
        public virtual ControlChartDefinition GetControlChartDefinitionWithLayers(double definitionId)
        {
            // Layer conditions, view properties and the rule are eager-loaded in the same fetch.
            // Returns null when the Id is not found.
            return this.Query<ControlChartDefinition>().Where(p => p.Id == definitionId).FirstOrDefault(new EagerLoadOptions().LoadWith(ControlChartDefinition.LayerConditionListProperty).LoadWithViewProperty()
                .LoadWith(ControlChartDefinition.RuleProperty));
        }

        /// <summary>
        /// 保存控制图定义及其他设置.
        /// </summary>
        /// <param name="data">控制图定义.</param>
        /// <param name="otherConfigList">控制图其他设置.</param>
        public virtual void SaveControlChartDefinition(EntityList<ControlChartDefinition> data, EntityList<OtherConfig> otherConfigList)
        {
            // Other configs are saved first, and an empty list is skipped.
            if (otherConfigList.IsNotEmpty())
            {
                RepositoryFactory.Save(otherConfigList);
            }

            // Each definition is completed by GetFullEntity before the batch save. This step may
            // itself save a new OtherConfig for a definition.
            foreach (var ent in data)
            {
                this.GetFullEntity(ent);
            }

            RepositoryFactory.Save(data);
        }

        /// <summary>
        /// Prepares a definition for saving. For each child list (stations, layer conditions, group
        /// fields, sort fields, data source fields) that holds deletions but no remaining items,
        /// the stored children are reloaded and those not in the deleted list are added back. The
        /// list then shows what will still exist after the save, so the Count checks in the save
        /// rules see those children. Example: with three stored stations, one deleted and none
        /// sent, the list becomes the other two.
        /// </summary>
        private void GetFullEntity(ControlChartDefinition ent)
        {
            // A list that still holds items, or has no deletions, is left as sent.
            if (ent.InspStationList.DeletedList.Count > 0 && ent.InspStationList.Count == 0)
            {
                EntityList<ControlChartInInspStation> ccis = this.Query<ControlChartInInspStation>().Where(p => p.ControlChartDefinitionId == ent.Id).ToList();
                if (ccis.Count > 0)
                {
                    // A stored link is kept unless its Id matches one in the deleted list. A
                    // deleted entry that is not a ControlChartInInspStation yields null, which
                    // never equals a stored Id.
                    ent.InspStationList.AddRange(ccis.Where(p => ent.InspStationList.DeletedList.All(k => (k as ControlChartInInspStation)?.Id != p.Id)));
                }
            }

            if (ent.LayerConditionList.DeletedList.Count > 0 && ent.LayerConditionList.Count == 0)
            {
                EntityList<LayerCondition> lcs = this.Query<LayerCondition>().Where(p => p.ControlChartDefinitionId == ent.Id).ToList();
                if (lcs.Count > 0)
                {
                    ent.LayerConditionList.AddRange(lcs.Where(p => ent.LayerConditionList.DeletedList.All(k => (k as LayerCondition)?.Id != p.Id)));
                }
            }

            if (ent.GroupFieldList.DeletedList.Count > 0 && ent.GroupFieldList.Count == 0)
            {
                EntityList<GroupField> gfs = this.Query<GroupField>().Where(p => p.ControlChartDefinitionId == ent.Id).ToList();
                if (gfs.Count > 0) ent.GroupFieldList.AddRange(gfs.Where(p => ent.GroupFieldList.DeletedList.All(k => (k as GroupField)?.Id != p.Id)));
            }

            if (ent.SortFieldList.DeletedList.Count > 0 && ent.SortFieldList.Count == 0)
            {
                EntityList<SortField> sfs = this.Query<SortField>().Where(p => p.ControlChartDefinitionId == ent.Id).ToList();
                if (sfs.Count > 0) ent.SortFieldList.AddRange(sfs.Where(p => ent.SortFieldList.DeletedList.All(k => (k as SortField)?.Id != p.Id)));
            }

            if (ent.DataSourceFieldList.DeletedList.Count > 0 && ent.DataSourceFieldList.Count == 0)
            {
                EntityList<DataSourceField> df = this.Query<DataSourceField>().Where(p => p.ControlChartDefinitionId == ent.Id).ToList();
                if (df.Count > 0) ent.DataSourceFieldList.AddRange(df.Where(p => ent.DataSourceFieldList.DeletedList.All(k => (k as DataSourceField)?.Id != p.Id)));
            }

            // An OtherConfigId of 0 means no config is linked. An empty OtherConfig is therefore
            // saved first to obtain an Id, and that Id is stored on the definition.
            if (ent.OtherConfigId == 0)
            {
                OtherConfig otherConfig = new OtherConfig();
                RepositoryFactory.Save(otherConfig);
                ent.OtherConfigId = otherConfig.Id;
            }
        }

        /// <summary>
        /// 获取控制图定义的其他设置.
        /// </summary>
        /// <param name="defId">The definition id.</param>
        /// <returns>The other config.</returns>
        public virtual OtherConfig GetDefinitionOtherConfig(double defId)
        {
            // Joins each config to the definition that references it and takes the one for defId.
            // Returns null when the definition does not exist or references no stored config.
            return this.Query<OtherConfig>()
                .Join<ControlChartDefinition>((config, def) => def.OtherConfigId == config.Id && def.Id == defId)
                .FirstOrDefault();
        }
    }
}
