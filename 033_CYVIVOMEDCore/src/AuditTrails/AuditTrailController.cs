/*
 * Copies operation audit items and their entity change logs from the log service into four linked
 * audit-trail entity sets, and reads those sets back. JobSetAuditTrail drives the import. It
 * resumes after the highest LogId already stored and pulls items in pages of up to 1000. For each
 * item it reads the entity logs that share the item's TraceId. Each item becomes an AuditTrail,
 * each model type within a trace an AuditTrailModuleView, each resolvable entity log a
 * DetailInModuleView, and each recorded property or SQL statement an AuditTrailDetail, all linked
 * through ids taken from pre-fetched blocks. The private Set... helpers build those rows, with
 * ChangeVal supplying display text and GetOldEntity the previous state of modified entities;
 * GetAuditItemList separately runs a filtered, paged Elasticsearch search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Nest;
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.LogData;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Utils;
using CYVIVO.Log;
using CYVIVO.Diagnostics;
using CYVIVO.Core.Common.Controllers;

namespace CYVIVO.MED.Core.AuditTrails
{
	/// <summary>
	/// 审计追踪
	/// </summary>
    public class AuditTrailController :DomainController
	{

        #region AuditTrail

        /// <summary>
        /// Returns the change rows of one module view, unpaged, with view properties eager-loaded
        /// so display fields come back with the rows.
        /// </summary>
        public virtual EntityList<AuditTrailDetail> GetAuditTrailDetails(double moduleViewId)
        {
            var query = Query<AuditTrailDetail>();
            return query.Where(p => p.AuditTrailModuleViewId == moduleViewId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// The id list goes through SplitContains with a query-building lambda; the lambda filters
        /// by whichever id set it is given and applies the same paging and eager loading.
        /// </summary>
        public virtual EntityList<AuditTrailDetail> GetAuditTrailDetails(List<double> auditTrailIds, PagingInfo pagingInfo)
        {
            return auditTrailIds.SplitContains<AuditTrailDetail, double>(ids => Query<AuditTrailDetail>().Where(p => ids.Contains(p.AuditTrailId)).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// Where is called for a criterion only when the export model has a value for it; the two
        /// date bounds use &gt;= and &lt;=, so both ends of the range are inclusive.
        /// </summary>
        public virtual EntityList<AuditTrail> GetAuditTrails(AuditTrailExportModel model)
        {
            var query = Query<AuditTrail>();
            if (model.ModuleLabel.IsNotEmpty())
            {
                query.Where(p => model.ModuleLabel == p.ModuleLabel);
            }
            if (model.OperationKey.IsNotEmpty())
            {
                query.Where(p => model.OperationKey == p.OperationKey);
            }
            if (model.Operater.IsNotEmpty())
            {
                // Contains is called on the model's Operater value with the row's operator as
                // argument, so the test is whether the entered value contains the stored operator,
                // not the reverse.
                query.Where(p => model.Operater.Contains(p.Operater));
            }
            if (model.OperationDate.BeginValue.HasValue)
            {
                query.Where(p => p.OperationDate >= model.OperationDate.BeginValue);
            }
            if (model.OperationDate.EndValue.HasValue)
            {
                query.Where(p => p.OperationDate <= model.OperationDate.EndValue);
            }
            // Neither paging info nor eager-load options are passed.
            return query.ToList(null, null);
        }

        #endregion

        #region AuditTrailDetail

        /// <summary>
        /// Counts detail rows for the given trail ids by querying in chunks of 1000 ids and summing
        /// the counts; an empty list runs no query and returns 0.
        /// </summary>
        public virtual int GetAuditTrailDetailsCount(List<double> auditTrailIds)
        {
            int total = 0;
            // The loop runs ceil(Count / 1000) times: 2500 ids give 3 passes, covering ids 0–999,
            // 1000–1999 and 2000–2499.
            for (int i = 0; i < Math.Ceiling((double)auditTrailIds.Count / 1000); i++)
            {
                // The lambda captures the loop variable i, which works because Count() runs the
                // query before i advances.
                var count =
                    Query<AuditTrailDetail>()
                        .Where(p => auditTrailIds.Skip(i*1000).Take(1000).Contains(p.AuditTrailId))
                        .Count();
                total += count;
            }
            return total;
        }

        #endregion

        #region 任务调度

        /// <summary>
        /// Imports new operation audit items and their entity logs in batches of up to 1000 items
        /// per pass, until the log service returns no item beyond the last one stored.
        /// </summary>
        public virtual void JobSetAuditTrail()
        {
            // The highest LogId already stored is the resume point, because SetAuditTrail stores
            // each item's LogNum as LogId.
            long maxLogId = Query<AuditTrail>()
                                .Select(p => p.LogId.MAX())
                                .FirstOrDefault<long>();

            bool hasMoreItems = true;
            IList<OrderInfo> order = new List<OrderInfo>();

            while (hasMoreItems)
            {
                // The page number is always 1; instead of paging, the LogNum bound moves forward
                // each pass and GetAuditItem drops the item equal to it. Example: with maxLogId
                // 500, if LogNums 500 to 1499 come back, 500 is dropped as already imported and
                // the next pass starts from 1499.
                List<AuditItem> auditItems = GetAuditItem(1000, maxLogId, 1);

                if (auditItems.Count > 0)
                {
                    // The new resume point is the largest LogNum in this batch, whatever order the
                    // items came in.
                    maxLogId = auditItems.Max(a => a.LogNum);

                    //批量获取id
                    List<double> trailIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<AuditTrail>(1000);
                    // Ids are reserved in blocks before any row is built. A single block of 1000
                    // trail ids is enough because each item takes one and GetAuditItem asks for at
                    // most 1000 items. Module-view, view and detail ids are taken through running
                    // indexes, and their blocks are refetched when used up.
                    List<double> moduleViewIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<AuditTrailModuleView>(1000);
                    List<double> viewIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<DetailInModuleView>(1000);
                    List<double> detailIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<AuditTrailDetail>(9000);
                    int moduleViewIdIndex = 0;//模块视图id位置
                    int viewIdIndex = 0;//详细模块视图id位置
                    int detailIdIndex = 0;//改变内容id位置
                    EntityList<AuditTrail> auditTrailData = new EntityList<AuditTrail>();
                    EntityList<AuditTrailModuleView> moduleViews = new EntityList<AuditTrailModuleView>();
                    EntityList<DetailInModuleView> detailInModule = new EntityList<DetailInModuleView>();
                    EntityList<AuditTrailDetail> detailData = new EntityList<AuditTrailDetail>();

                    for (int i = 0; i < auditItems.Count; i++)
                    {
                        var item = auditItems[i];
                        var model = SetAuditTrail(item);
                        // Items and trail ids pair up by position, so trail i gets trailIds[i].
                        model.Id = trailIds[i];
                        auditTrailData.Add(model);

                        // The entity logs written under the audit item's TraceId are read, up to
                        // 5000 in one page, with no ordering requested.
                        EntityLogCriteria criteria = new EntityLogCriteria()
                        {
                            PageSize = 5000,
                            PageNumber = 1,
                            TraceId = item.TraceId,
                            OrderInfos = order
                        };
                        List<EntityLog> entityLogs = LogServiceFactory.LogService.GetEntityLogList(criteria).Data;
                        // Maps each model type to the module view created for it within this audit
                        // item, so the logs of one type in the trace share one view. The map is
                        // rebuilt per item, so the same type in another trace gets its own view.
                        Dictionary<string, double> moduleViewIdByType = new Dictionary<string, double>();
                        for (int j = 0; j < entityLogs.Count; j++)
                        {
                            var data = entityLogs[j];
                            try
                            {
                                // A ModelType string that Type.GetType cannot resolve yields null,
                                // and that log is skipped without creating any row.
                                Type type = Type.GetType(data.ModelType);
                                if (type == null)
                                {
                                    continue;
                                }
                                EntityMeta meta = CommonModel.Entities.Find(type);

                                double id = 0;
                                AuditTrailModuleView moduleView;
                                if (!moduleViewIdByType.ContainsKey(data.ModelType))
                                {
                                    moduleView = new AuditTrailModuleView()
                                    {
                                        AuditTrailId = model.Id,
                                        Key = data.ModelType,
                                        Name = meta.Label
                                    };
                                    // The block holds 1000 ids at indexes 0..999. When moduleViewIdIndex would
                                    // reach 1000, a new block is fetched before the index is read.
                                    if (moduleViewIdIndex + 1 > 1000)
                                    {
                                        moduleViewIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<AuditTrailModuleView>(1000);
                                        moduleViewIdIndex = 0;
                                    }
                                    moduleView.Id = moduleViewIds[moduleViewIdIndex];
                                    moduleViewIdIndex++;

                                    moduleViews.Add(moduleView);
                                    moduleViewIdByType.Add(data.ModelType, moduleView.Id);
                                    id = moduleView.Id;
                                }
                                else
                                {
                                    // The key was added when the first log of this type created
                                    // its view, so the 0.00 default is not reached on this path.
                                    id = moduleViewIdByType.GetValue(data.ModelType, 0.00);
                                }
                                DetailInModuleView detailInModuleView = SetDetailInModuleViewData(data, id);
                                // This follows the same refill rule as module views, with a block
                                // of 1000 view ids; each log that gets this far gets one
                                // DetailInModuleView row.
                                if (viewIdIndex + 1 > 1000)
                                {
                                    viewIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<DetailInModuleView>(1000);
                                    viewIdIndex = 0;
                                }
                                detailInModuleView.Id = viewIds[viewIdIndex];
                                detailInModule.Add(detailInModuleView);
                                viewIdIndex++;
                                // Logs with serialized entity data, or with a single add, modify
                                // or delete action, are diffed property by property; the rest,
                                // such as batch actions without data, are recorded only through
                                // their SQL text when it is present.
                                if (data.Data.IsNotEmpty() || detailInModuleView.OperationType == OperationType.Add ||
                                    detailInModuleView.OperationType == OperationType.Modify ||
                                    detailInModuleView.OperationType == OperationType.Delete
                                    )
                                {
                                    // This is null unless the action is Modify and an earlier log
                                    // of the same entity exists, so SetDetaiData then fills at
                                    // most one side of each row.
                                    var oldData = GetOldEntity(detailInModuleView, data, type);

                                    // The log's Data JSON is read as the logged model type; a
                                    // result that is not a DataEntity gives null, and no property
                                    // rows are created.
                                    var newData = JsonConvert.DeserializeObject(data.Data, type) as DataEntity;
                                    if (newData != null)
                                    {
                                        foreach (var property in meta.ManagedProperties.GetNonReadOnlyProperties())
                                        {
                                            // Properties owned by the Entity base type, and view,
                                            // reference-entity and read-only properties, are
                                            // skipped; reference-id properties pass and are turned
                                            // into display text in SetDetaiData.
                                            if ((property.OwnerType.Name == "Entity") ||
                                                (property is IViewProperty) ||
                                                (property is IRefEntityProperty) ||
                                                (property is IReadonlyProperty))
                                                continue;

                                            if (property is IListProperty)
                                            {
                                            }
                                            else
                                            {
                                                // A null row means the property has no value in the
                                                // new data, and such a property consumes no detail
                                                // id.
                                                var detailRow = SetDetaiData(newData, meta, property, detailInModuleView,
                                                    model.Id, id, oldData);
                                                if (detailRow != null)
                                                {
                                                    // Detail ids come in blocks of 9000, and the block
                                                    // is refetched when the index reaches 9000.
                                                    if (detailIdIndex + 1 > 9000)
                                                    {
                                                        detailIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<AuditTrailDetail>(9000);
                                                        detailIdIndex = 0;
                                                    }
                                                    detailRow.Id = detailIds[detailIdIndex];
                                                    detailData.Add(detailRow);
                                                    detailIdIndex++;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Here the SQL text and the affected-row count each become one
                                    // detail row, coded "Sql" and "影响行数". Add, Modify and Delete
                                    // never reach this branch, so SetAuditTrailDetailData stores
                                    // both values as NewValue.
                                    if (data.Sql != null)
                                    {
                                        var detailDataSql = SetAuditTrailDetailData(model.Id,
                                            detailInModuleView, moduleViewId: id,
                                            code: "Sql", val: data.Sql);
                                        if (detailIdIndex + 1 > 9000)
                                        {
                                            detailIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<AuditTrailDetail>(9000);
                                            detailIdIndex = 0;
                                        }
                                        detailDataSql.Id = detailIds[detailIdIndex];
                                        detailData.Add(detailDataSql);
                                        detailIdIndex++;
                                        // Each of the two rows checks the block separately,
                                        // because the SQL row may have taken the last id of a
                                        // block.
                                        var detailDataRowaff = SetAuditTrailDetailData(model.Id,
                                            detailInModuleView, moduleViewId: id,
                                            code: "影响行数", val: data.RowAffected);
                                        if (detailIdIndex + 1 > 9000)
                                        {
                                            detailIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<AuditTrailDetail>(9000);
                                            detailIdIndex = 0;
                                        }
                                        detailDataRowaff.Id = detailIds[detailIdIndex];
                                        detailData.Add(detailDataRowaff);
                                        detailIdIndex++;
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure in one entity log is logged by message only, and the
                                // loop moves on to the next log; rows already added for that log
                                // stay in the lists and are still saved.
                                AppRuntime.Logger.Error("审计追踪获取数据:"+e.Message);
                            }
                        }
                    }
                    // Saving runs parents first: trails, then module views, then view rows, then
                    // details, the order in which each row refers to the ids of the rows before
                    // it.
                    AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(auditTrailData, true);
                    AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(moduleViews, true);
                    AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(detailInModule, true);
                    AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(detailData, true);
                }
                else
                    hasMoreItems = false;
            }
        }

        /// <summary>
        /// 设置审计追踪变化数据
        /// </summary>
        /// <param name="auditTrailId"></param>
        /// <param name="detailInModule"></param>
        /// <param name="moduleViewId"></param>
        /// <param name="code"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        private AuditTrailDetail SetAuditTrailDetailData(double auditTrailId, DetailInModuleView detailInModule,
            double moduleViewId, string code, string val)
        {
            // Values are cut to their first 500 characters and a null value is stored as an empty
            // string; Delete puts the value in OldValue, while Add and every other action put it
            // in NewValue.
            if (val != null && val.Length > 500)
                val = val.Substring(0, 500);
            AuditTrailDetail _detailData = new AuditTrailDetail()
            {
                AuditTrailId = auditTrailId,
                DetailInModuleViewId = detailInModule.Id,
                Code = code,
                Name = code,
                AuditTrailModuleViewId = moduleViewId
            };
            if (detailInModule.OperationType == OperationType.Add)
            {
                _detailData.NewValue = val != null ? val : "";
            }
            else if (detailInModule.OperationType == OperationType.Delete)
            {
                _detailData.OldValue = val != null ? val : "";
            }
            else
            {
                _detailData.NewValue = val != null ? val : "";
            }
            return _detailData;
        }

        /// <summary>
        /// 获取需要添加到审计追踪的数据
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="maxLogId"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        private List<AuditItem> GetAuditItem(int pagesize, long maxLogId,int num)
        {
            IList<OrderInfo> orders = new List<OrderInfo>();

            // The LogEnv setting must be present; without it the import stops with a
            // ValidationException before any query is made.
            var env = AppRuntime.Config.Get("LogEnv", (string)null);
            if (env.IsNullOrEmpty())
                throw new ValidationException("系统配置文件没有配置LogEnv，请联系管理员<br/>[同时检查LogType、Log.EnableEntityLog、Elasticsearch.Url、SystemLog.Url]".L10N());
            // Only operation-type audit items are requested, with no ordering, and LogNum carries
            // the resume point.
            AuditItemCriteria criteriaAuditItem = new AuditItemCriteria()
            {
                PageSize = pagesize,
                PageNumber = num,
                Type = AuditLogType.Operation,
                OrderInfos = orders,
                LogNum = maxLogId
            };
            DataList<AuditItem> pageAuditItem = LogServiceFactory.LogService.GetAuditItemList(criteriaAuditItem);
            List<AuditItem> auditItems = pageAuditItem.Data;
            // The item whose LogNum equals maxLogId was stored in the previous pass, so it is
            // dropped to avoid importing it twice.
            auditItems.RemoveAll(f => f.LogNum == maxLogId);//删除已导入的logNum

            return auditItems;
        }

        /// <summary>
        /// Searches the logstash-audit* indices for audit items in the log-time range, with LogNum
        /// at or above criteria.LogNum, and with each text field matched as a phrase. It returns
        /// one page plus the total hit count. From skips (PageNumber - 1) * PageSize hits, so page
        /// 3 of size 20 starts at hit 40.
        /// </summary>
        public virtual DataList<AuditItem> GetAuditItemList(AuditItemCriteria criteria)
        {
            LogService logService = new LogService();
            // The range, LogNum and bool parts are joined with &, so a hit must meet all of them.
            // The environment phrase uses the LogEnv setting rather than a criteria field. Null
            // criteria give conditionless clauses, which NEST leaves out of the request; a null
            // Type or LogSource converts to an empty string.
            ISearchResponse<AuditItem> auditItem = logService.EsClient
                    .Search<AuditItem>(a => a.Index("logstash-audit*")
                        .Query(q => q
                            .DateRange(r => r
                            .Field(f => f.LogTime)
                            .GreaterThanOrEquals(criteria.LogBeginTime)
                            .LessThanOrEquals(criteria.LogEndTime))
                            &
                                q.LongRange(r => r
                                    .Field(f => f.LogNum)
                                    .GreaterThanOrEquals(criteria.LogNum))

                            &
                            q.Bool(b => b
                            .Must(

                                        mu => mu.MatchPhrase(m => m.Field(f => f.Env).Query(AppRuntime.Config.Get("LogEnv", (string)null))),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Content).Query(criteria.Content)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.MachineName).Query(criteria.MachineName)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.ModuleName).Query(criteria.ModuleName)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.MainModuleName).Query(criteria.MainModuleName)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.CommandName).Query(criteria.CommandName)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Title).Query(criteria.Title)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.User).Query(criteria.LogBy)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.Type).Query(((int?)criteria.Type).ToString())),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.LogSource).Query(((int?)criteria.LogSource).ToString())),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.TraceId).Query(criteria.TraceId)),
                                        mu => mu.MatchPhrase(m => m.Field(f => f.InvOrg).Query(criteria.InvOrg))
                            )
                        ))
                        .From((criteria.PageNumber - 1) * criteria.PageSize)
                        .Size(criteria.PageSize)
                       //设置排序
                       .Sort(l =>
                        {
                            // Given orders are walked in SortIndex order, but only an entry for
                            // AuditItemLogTime adds a sort; if none matches, the descriptor is
                            // returned with no sort.
                            if (criteria.OrderInfos.Count != 0)
                            {
                                var order = criteria.OrderInfos.OrderBy(o => o.SortIndex).ToList();
                                foreach (var item in order)
                                {
                                    if (item.Property == "AuditItemLogTime")
                                    {
                                        if (item.SortOrder == ListSortDirection.Descending)
                                            l.Descending(s => s.LogTime);
                                        else
                                            l.Ascending(s => s.LogTime);
                                    }
                                }
                                return l;
                            }

                            // With no orders, the newest log time comes first.
                            return l.Descending(s => s.LogTime);
                        }
                        )
                    );
            auditItem.Check();
            var list = new DataList<AuditItem>(auditItem.Documents);
            // Total is the hit count of the whole search, not the size of this page.
            list.Total = auditItem.Total;
            return list;
        }

        #endregion

        #region 新增方法

        /// <summary>
        /// 设置AuditTrail的数据
        /// </summary>
        /// <param name="auditData"></param>
        /// <returns></returns>
        private AuditTrail SetAuditTrail(AuditItem auditData)
        {
            // Content is cut to its first 100 characters on the incoming audit item itself before
            // it is copied.
            if (auditData.Content.Length > 100)
                auditData.Content = auditData.Content.Substring(0, 100);
            AuditTrail trail = new AuditTrail()
            {
                Content = auditData.Content,
                LogId = auditData.LogNum,
                ModuleLabel = auditData.MainModuleName,
                Operater = auditData.User,
                OperationDate = auditData.LogTime,
                TraceId = auditData.TraceId,
                OperationKey = auditData.CommandName,
            };
            return trail;
        }

        /// <summary>
        /// 设置DetailModuleView的数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="moduleViewId"></param>
        /// <returns></returns>
        private DetailInModuleView SetDetailInModuleViewData(EntityLog data, double moduleViewId)
        {
            DetailInModuleView view = new DetailInModuleView()
            {
                AuditTrailModuleViewId = moduleViewId,
                ModelId = data.ModelId,
                SignBy = data.SignatureBy,
                SignDate = data.LogTime
            };
            // The logged action text is mapped to an operation type; any other text leaves the
            // type at its default value.
            switch (data.OperatorAction)
            {
                case "删除实体":
                    view.OperationType = OperationType.Delete;
                    break;
                case "更新实体":
                    view.OperationType = OperationType.Modify;
                    break;
                case "插入实体":
                    view.OperationType = OperationType.Add;
                    break;
                case "批量插入":
                    view.OperationType = OperationType.BatchAdd;
                    break;
                case "批量更新":
                    view.OperationType = OperationType.BatchModify;
                    break;
                case "批量删除":
                    view.OperationType = OperationType.BatchDelete;
                    break;
            }
            return view;
        }

        /// <summary>
        /// Returns true for an enum type or a nullable enum; a reference type returns false, and so
        /// does a value type like int, because its underlying nullable type is null.
        /// </summary>
        private bool isEnum(Type type)
        {
            if (type.IsEnum)
                return true;
            else if (!type.IsValueType)
                return false;
            Type underlyingType = Nullable.GetUnderlyingType(type);
            if (underlyingType == (Type)null)
                return false;
            return isEnum(underlyingType);
        }

        /// <summary>
        /// Turns a property value into display text: enums become their labels, booleans the
        /// localized no/yes words, null an empty string, and other values their string form cut to
        /// 500 characters.
        /// </summary>
        private string ChangeVal(IManagedProperty property, object val)
        {
            if (isEnum(property.PropertyType))
            {
                Enum enumVal = val != null ? val.ConvertTo<Enum>() : null;
                if (enumVal != null)
                    return EnumViewModel.EnumToLabel(enumVal);
            }
            // The check is by type name, so only bool itself matches; a bool? property has the
            // name Nullable`1 and falls through to the general string case.
            if (property.PropertyType.Name == "Boolean")
            {
                if (val.ToString() == "False")
                {
                    return "否".L10N();
                }
                else if (val.ToString() == "True")
                {
                    return "是".L10N();
                }
                else
                {
                    return "";
                }
                
            }
            if (val == null)
                return "";

            if (val.ToString().Length > 500)
            {
                return val.ToString().Substring(0, 500);
            }

            return val.ToString();
        }

        /// <summary>
        /// 设置AuditTrailDetail的数据
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="entity"></param>
        /// <param name="property"></param>
        /// <param name="detailInModule"></param>
        /// <param name="auditTrailId"></param>
        /// <param name="moduleViewId"></param>
        /// <param name="olddd"></param>
        /// <returns></returns>
        private AuditTrailDetail SetDetaiData(DataEntity dd, EntityMeta entity, IManagedProperty property,
            DetailInModuleView detailInModule, double auditTrailId, double moduleViewId, Entity olddd)
        {
            // A null property value yields no row, which lets the caller skip assigning a detail
            // id.
            var d = dd.GetProperty(property);
            if (d == null)
                return null;
            string val = ChangeVal(property, d);

            // The label comes from entity metadata and falls back to the property name when it is
            // empty.
            var propertyMeta = entity.Property(property.Name);
            string displayLabel = propertyMeta.Label;
            if (displayLabel.IsNullOrEmpty())
                displayLabel = propertyMeta.Name;
            AuditTrailDetail detailData = new AuditTrailDetail()
            {
                AuditTrailId = auditTrailId,
                DetailInModuleViewId = detailInModule.Id,
                Code = property.Name,
                Name = displayLabel,
                AuditTrailModuleViewId = moduleViewId
            };
            // A reference-id property shows the referenced record's display member instead of the
            // raw id: for the new value, and for the old value when a previous entity exists. The
            // operation type is not consulted here, and no length cut applies.
            var refIdProperty = property as IRefIdProperty;
            if (refIdProperty != null)
            {
                var refId = dd.GetProperty(property);
                // An empty id, or an id whose text is "0", counts as no reference and leaves the
                // value unset.
                if (refId != null && refId.ToString() != string.Empty && refId.ToString() != "0")
                {
                    var refData = RepositoryFactory.Find(refIdProperty.RefEntityType).GetById(dd.GetProperty(property), null);
                    if (refData != null)
                    {
                        var refEntity = CommonModel.Entities.Find(refIdProperty.RefEntityType);
                        var refPro = refEntity.ManagedProperties.GetNonReadOnlyProperties()
                                .FirstOrDefault(a => a.Name == refEntity.DisplayMember);
                        if (refPro != null)
                        {
                            var oldVal = refData.GetProperty(refPro);
                            detailData.NewValue = oldVal != null ? oldVal.ToString() : "";
                        }
                    }
                }
                if (olddd != null)
                {
                    var oldRefId = olddd.GetProperty(property);
                    if (oldRefId != null && oldRefId.ToString() != string.Empty && oldRefId.ToString() != "0")
                    {
                        var refData = RepositoryFactory.Find(refIdProperty.RefEntityType).GetById(olddd.GetProperty(property), null);
                        if (refData != null)
                        {
                            var refEntity = CommonModel.Entities.Find(refIdProperty.RefEntityType);
                            var refPro = refEntity.ManagedProperties.GetNonReadOnlyProperties()
                                    .FirstOrDefault(a => a.Name == refEntity.DisplayMember);
                            if (refPro != null)
                            {
                                var oldVal = refData.GetProperty(refPro);
                                detailData.OldValue = oldVal != null ? oldVal.ToString() : "";
                            }
                        }
                    }
                }
            }
            else
            {
                // For a plain property, Add fills only the new value and Delete only the old one.
                // Modify and every other action fill the new value, and also the old value through
                // ChangeVal when a previous state was found.
                if (detailInModule.OperationType == OperationType.Add)
                {
                    detailData.NewValue = val;
                }
                else if (detailInModule.OperationType == OperationType.Delete)
                {
                    detailData.OldValue = val;
                }
                else
                {
                    detailData.NewValue = val;
                    if (olddd != null)
                    {
                        var oldData = olddd.GetProperty(property);
                        var oldVal = ChangeVal(property, oldData);
                        detailData.OldValue = oldVal;
                    }
                }

            }
            return detailData;
        }

        /// <summary>
        /// Recovers the state before a modification by reading up to 1000 logs of the same model id
        /// and type and deserializing the latest one logged strictly before the current log. Other
        /// actions, no earlier log, or data that is not a DataEntity give null.
        /// </summary>
        private Entity GetOldEntity(DetailInModuleView detailInModule, EntityLog data, Type type)
        {
            Entity oldData = null;
            if (detailInModule.OperationType == OperationType.Modify)
            {
                IList<OrderInfo> order = new List<OrderInfo>();
                EntityLogCriteria oldcriteria = new EntityLogCriteria()
                {
                    PageSize = 1000,
                    PageNumber = 1,
                    ModelId = data.ModelId,
                    ModelType = data.ModelType,
                    OrderInfos = order
                };
                List<EntityLog> oldentityLogs = LogServiceFactory.LogService.GetEntityLogList(oldcriteria).Data;
                // Example: with logs at times t1 < t2 < t3 and the current log at t3, the t2 log
                // is chosen, because the strict comparison excludes the current log itself.
                EntityLog oldEntityLog = oldentityLogs.Where(f => f.LogTime < data.LogTime).OrderByDescending(f => f.LogTime).FirstOrDefault();
                if (oldEntityLog != null)
                {
                    oldData = JsonConvert.DeserializeObject(oldEntityLog.Data, type) as DataEntity;
                }
            }
            return oldData;
        }
        #endregion
    }
}
