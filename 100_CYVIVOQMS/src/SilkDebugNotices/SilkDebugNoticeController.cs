/*
 * Serves silk debug notices. It pages them by keyword or by criteria, maps them into
 * DebugNoticeItem DTOs for API callers, records preservation analysis, creates one notice per
 * process with generated numbers and an andon message, and builds deadline alerts.
 * SilkDebugNoticeCriteria.Fetch routes back into GetItems, so criteria-driven queries and direct
 * calls use the same filters. UpdateSilkDebugNotice writes SilkDebugNoticeDetail rows as a
 * per-step history under their parent notice. Timestamps come from the database clock through
 * GetDbTime, not the local machine.
 */
using CYVIVO.Domain.Validation;
using System;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Alert;
using CYVIVO.Core.ApiModels;
using CYVIVO.Data;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.EventMessages.Base;
using CYVIVO.EventMessages.MES.Andons;
using CYVIVO.QMS.DebugNotices.Datas;
using CYVIVO.Api;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.DebugNotices;
using CYVIVO.Tech.Processs;
using CYVIVO.Warehouses;
using CYVIVO.Resources.WipResources;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.QMS.Senders;
using Newtonsoft.Json;
using CYVIVO.CommonData.Utils;
using CYVIVO.Domain.Query;

namespace CYVIVO.QMS.SilkDebugNotices
{
    /// <summary>
    /// Extends DebugNoticeController, and its members are virtual so derived controllers can
    /// override any step.
    /// </summary>
    public class SilkDebugNoticeController: DebugNoticeController
    {
        /// <summary>
        /// 分页查询草丝异常通知单：关键字匹配调试单号、合同号、草丝型号或产品批次，按创建时间倒序
        /// </summary>
        public virtual EntityList<SilkDebugNotice> GetSilkDebugNoticesBy(PagingInfo pagingInfo, string keyword)
        {
            // The query starts unfiltered, and each Where call below narrows it further.
            var q = Query<SilkDebugNotice>();
            // An empty keyword skips filtering, so every notice is paged. Otherwise a notice
            // matches when any one of the four fields contains the keyword as a substring.
            if (keyword.IsNotEmpty())
                q.Where(p => p.DebugNo.Contains(keyword) || p.ContractNo.Contains(keyword) || p.SilkModel.Contains(keyword) || p.ProductBatch.Contains(keyword));
            // Sorting runs before paging, so page 1 holds the newest notices. View properties load
            // with the page, so the mapping code does not fetch them row by row.
            return q.OrderByDescending(p => p.CreateDate).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按查询条件查询草丝异常通知单，按创建时间倒序
        /// </summary>
        public virtual EntityList<SilkDebugNotice> GetItems(SilkDebugNoticeCriteria criteria)
        {
            // Each criterion is applied only when it has a value, and all applied criteria must
            // hold together.
            var q = Query<SilkDebugNotice>();
            if (criteria.ProductionNoteId.HasValue)
                q.Where(p => p.ProductionNoteId == criteria.ProductionNoteId.Value);
            if (criteria.SilkModel.IsNotEmpty())
                q.Where(p => p.SilkModel.Contains(criteria.SilkModel));
            if (criteria.ProductBatch.IsNotEmpty())
                q.Where(p => p.ProductBatch.Contains(criteria.ProductBatch));
            if (criteria.InspectionStatus.HasValue)
                q.Where(p => p.InspectionStatus == criteria.InspectionStatus.Value);
            // Either bound of the creation range may be open, and each bound is inclusive. For
            // example, setting only BeginValue returns notices created at or after it.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue)
                q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue)
                q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            if (criteria.ProcessId.HasValue)
                q.Where(p => p.ProcessId == criteria.ProcessId);
            if (criteria.WipResourceId.HasValue)
                q.Where(p => p.WipResourceId == criteria.WipResourceId.Value);
            if (criteria.ItemName.IsNotEmpty())
                q.Where(p => p.Item.Name.Contains(criteria.ItemName));
            // Paging comes from the criteria object itself.
            return q.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取异常通知单列表
        /// </summary>
        /// <param name="queryInfo">草丝异常通知查询信息</param>
        /// <returns> 分页工单信息 PagingBaseDataInfo</returns>
        [ApiService("获取草丝异常通知单列表")]
        [return: ApiReturn("分页工单信息 PagingBaseDataInfo")]
        public virtual DebugNoticeData GetSilkDebugNoticeInfos([ApiParameter("草丝异常通知查询信息")] PagingKeywordQueryInfo queryInfo)
        {
            // A missing page number becomes 1, and a missing page size becomes Int32.MaxValue - 1,
            // which in practice returns every matching row on one page. IsNeedCount asks the query
            // to fill TotalCount.
            PagingInfo pagingInfo = new PagingInfo
            {
                PageNumber = queryInfo.PageNumber ?? 1,
                PageSize = queryInfo.PageSize ?? Int32.MaxValue - 1,
                IsNeedCount = true
            };

            // The keyword is passed through unchanged, so a null or empty keyword lists all
            // notices.
            var infos = GetSilkDebugNoticesBy(pagingInfo, queryInfo.Keyword);
            // Echoes the paging values actually used, including the defaults, rather than the raw
            // query info.
            var result = new DebugNoticeData
            {
                PageNumber = pagingInfo.PageNumber,
                PageSize = pagingInfo.PageSize,
                TotalCount = infos.TotalCount
            };
            foreach (var m in infos)
            {
                var item = new DebugNoticeItem();
                item.DebugNoticeId = m.Id;
                // Process, ProductionNote and WipResource are dereferenced without null checks, so
                // every listed notice must have them set.
                item.Process = m.Process.Name;
                item.ProcessTime = m.ProcessTime;
                
                // Optional references such as WorkGroup, Factory, Inspector and PreservatTor map
                // to an empty string when absent.
                item.WorkGroup = m.WorkGroup==null ? "" : m.WorkGroup.Name;
                
                item.ContractNo = m.ContractNo;
                item.DebugNo = m.DebugNo;
                item.Factory = m.Factory == null ? "" : m.Factory.Name;
                item.Inspectime = m.Inspectime;

                item.Inspector = m.Inspector == null ? "" : m.Inspector.Name;
                item.JoinCategoryDescriptions = m.JoinCategoryDescriptions;
                item.JoinDefectCodeDescriptions = m.JoinDefectCodeDescriptions;
                item.PhDescription = m.PhDescription;

                item.CustShortName = m.CustShortName;
                item.ExceptionQty = m.ExceptionQty;
                item.PreservatAnalysis = m.PreservatAnalysis;
                item.PreservatTime = m.PreservatTime;

                item.PreservatTor = m.PreservatTor == null ? "" : m.PreservatTor.Name;
                item.ProductAnalysis = m.ProductAnalysis;
                item.ProductionNote = m.ProductionNote.No;
                // Shift and InspectionStatus are sent as display labels from ToLabel, not as raw
                // enum values.
                item.Shift = m.Shift.ToLabel();
                item.WipResource = m.WipResource.Code;

                item.ProcessAnalysis = m.ProcessAnalysis;
                item.InspectionStatusStr = m.InspectionStatus.ToLabel();
                // A null IsPreservation gives an empty string instead of a label.
                item.IsPreservationStr =m.IsPreservation==null?"":m.IsPreservation.ToLabel();
                result.DataInfos.Add(item);
            }
            return result;
        }

        /// <summary>
        /// 获取异常通知单记录
        /// </summary>
        /// <param name="Id">异常通知单Id</param>
        /// <returns> DebugNoticeItem</returns>
        [ApiService("获取草丝异常通知单")]
        [return: ApiReturn(" DebugNoticeItem")]
        public virtual DebugNoticeItem GetDebugNoticeItem(double Id)
        {
            // The id must match a notice, because the result is used below without a null check.
            var info = RF.GetById<SilkDebugNotice>(Id);
            var result = new DebugNoticeItem();
            // The detail view exports the numeric status value so callers can branch on it. The
            // list view sends only a label.
            result.InspectionStatus = (int)info.InspectionStatus;
            result.DebugNoticeId = info.Id;
            result.Process = info.Process.Name;
            result.ProcessTime = info.ProcessTime;
            result.WorkGroup = info.WorkGroup == null ? "" : info.WorkGroup.Name;
            result.ContractNo = info.ContractNo;
            result.DebugNo = info.DebugNo;
            result.Factory = info.Factory == null ? "" : info.Factory.Name;
            result.SilkModel = info.SilkModel;
            result.Inspectime = info.Inspectime;

            // Each nullable time becomes a "yyyy/MM/dd HH:mm:ss" string, or an empty string when
            // it is null.
            result.InspectimeStr = info.Inspectime == null ? "" :Convert.ToDateTime(info.Inspectime).ToString("yyyy/MM/dd HH:mm:ss");

            result.Inspector = info.Inspector == null ? "" : info.Inspector.Name;
            result.JoinCategoryDescriptions = info.JoinCategoryDescriptions;
            // Unlike the list mapping, this view also carries defect codes, the phenomenon
            // inspector and time, and the product, process, preservation and improvement analyses
            // with their operators.
            result.JoinDefectCodes= info.JoinDefectCodes;
            result.JoinDefectCodeDescriptions = info.JoinDefectCodeDescriptions;
            result.PhInspector = info.PhInspector == null ? "" : info.PhInspector.Name;
            result.PhInspectimeStr = info.PhInspectime == null ? "" : Convert.ToDateTime(info.PhInspectime).ToString("yyyy/MM/dd HH:mm:ss");
            result.PhDescription = info.PhDescription;

            result.CustShortName = info.CustShortName;
            result.ExceptionQty = info.ExceptionQty;
            result.ProductionNote = info.ProductionNote.No;
            result.Shift = info.Shift.ToLabel();
            result.WipResource = info.WipResource.Code;

            result.ProductAnalysis = info.ProductAnalysis;
            result.ProductTor = info.ProductTor == null ? "" : info.ProductTor.Name;
            result.ProductTimeStr = info.ProductTime == null ? "" : Convert.ToDateTime(info.ProductTime).ToString("yyyy/MM/dd HH:mm:ss");

            result.ProcessAnalysis = info.ProcessAnalysis;
            result.ProcessTor = info.ProcessTor == null ? "" : info.ProcessTor.Name;
            result.ProcessTimeStr = info.ProcessTime == null ? "" : Convert.ToDateTime(info.ProcessTime).ToString("yyyy/MM/dd HH:mm:ss");

            result.PreservatAnalysis = info.PreservatAnalysis;
            result.PreservatTor = info.PreservatTor == null ? "" : info.PreservatTor.Name;
            result.PreservatTimeStr = info.PreservatTime == null ? "" : Convert.ToDateTime(info.PreservatTime).ToString("yyyy/MM/dd HH:mm:ss");
            // PreservatTime is returned twice, raw and formatted, so callers can use either form.
            result.PreservatTime = info.PreservatTime;

            result.ImproveEffect = info.ImproveEffect;
            // Effect result and reject node go out as labels.
            result.EffectResultStr =info.EffectResult.ToLabel();
            result.EffectRejectNode =info.EffectRejectNode.ToLabel();
            result.ImproveTor = info.ImproveTor == null ? "" : info.ImproveTor.Name;
            result.ImproveTimeStr = info.ImproveTime == null ? "" : Convert.ToDateTime(info.ImproveTime).ToString("yyyy/MM/dd HH:mm:ss");
            return result;
        }
        
        /// <summary>
        /// 更新异常通知
        /// </summary>
        /// <param name="data">异常通知数据</param>
        /// <param name="operateType">操作类型(0:保存 1:提交)</param>
        /// <returns>返回 True/False</returns>
        [ApiService("更新草丝异常通知")]
        [return: ApiReturn("返回 True/False")]
        public virtual bool UpdateSilkDebugNotice(DebugNoticeItem data, int operateType)
        {
            // Taking the database time once means the notice and its detail row get the same
            // timestamp.
            var now = RepositoryFactory.Find<SilkDebugNotice>().GetDbTime();
            var silkDebug = RF.GetById<SilkDebugNotice>(data.DebugNoticeId);
            if (silkDebug == null)
            {
                // A missing notice stops the update with a localized validation error before
                // anything is changed.
                throw new ValidationException("找不到数据，请检查！".L10N());
            }

            // A notice that has reached ImprovementEffect is locked, and any further update is
            // refused.
            if (silkDebug.InspectionStatus == InspectionStatusEnum.ImprovementEffect)
            {
                throw new ValidationException("单据已提交，无法修改！".L10N());
            }

            // Only the preservation fields change here. The time is always reset to now, and the
            // operator to the current identity.
            silkDebug.PreservatAnalysis = data.PreservatAnalysis;
            silkDebug.PreservatTime = now;
            silkDebug.PreservatTorId = AppRuntime.IdentityId;
            // Value 1 means submit and marks preservation as done. Any other value, including 0
            // for save, leaves IsPreservation as it was.
            if (operateType == 1)
            {
                silkDebug.IsPreservation = YesNo.Yes;
            }
            // Everything inside the scope commits only when Complete is reached, so an exception
            // before that rolls back both saves and the direct update.
            using (var transaction = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                // UpdateBy is set with a direct SQL update keyed on the id, separate from the
                // entity save below.
                DB.Update<SilkDebugNotice>()
                    .Where(p => p.Id == data.DebugNoticeId)
                    .Set(p => p.UpdateBy, AppRuntime.IdentityId)
                    .Execute();

                // Each call adds one history row at the PreservationAnalysis node, for saves as
                // well as submits.
                var detail = new SilkDebugNoticeDetail();
                detail.DebugNoticeId = data.DebugNoticeId;
                detail.Node = InspectionStatusEnum.PreservationAnalysis;
                detail.ProcessById = AppRuntime.IdentityId;
                detail.ProcessDate = now;

                // The parent notice is saved before its child detail row, both inside the same
                // transaction.
                RepositoryFactory.Save(silkDebug);
                RepositoryFactory.Save(detail);
                transaction.Complete();
            }

            // Returns true whenever no exception was thrown. Every failure reaches the caller as
            // an exception instead.
            var abc = true;
            return abc;
        }

    
        public virtual string GetDebugNo()
        {
            // Looks up the number-rule config bound to SilkDebugNotice. A missing config or
            // BacodeRule is a validation error.
            var commonConfig = ConfigService.GetConfig(new NoConfig(), typeof(SilkDebugNotice));
            if (commonConfig?.BacodeRule == null)
                throw new ValidationException("未找到草丝异常调试通知单号配置规则,请检查规则配置".L10N());
            // Requests a segment of one number from the rule and takes it, or null if the segment
            // comes back empty.
            var rule = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(commonConfig.BacodeRule.Id, 1).FirstOrDefault();
            return rule;
        }


        public virtual SilkDebugNotice GetSilkDebugNotice(double? id)
        {
          // Accepts a nullable id and passes it straight to GetById.
          return  GetById<SilkDebugNotice>(id);
        }

        public virtual string GetSilkModel(double ProductionNoteId)
        {
           // Uses the first work-order link for the production note. A missing link, work order or
           // product yields null, not an exception.
           var item= Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == ProductionNoteId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
           return item?.WorkOrder?.Product?.SpecificationModel;

        }

        /// <summary>
        /// Builds one notice per comma-separated process id, copying all other fields from info to
        /// each. For example, ProcessIds "3,7" yields two notices with ProcessId 3 and 7.
        /// </summary>
        public virtual EntityList<SilkDebugNotice> CreateDebugNotice(DebugNoticeCreateInfo info)
        {
            EntityList<SilkDebugNotice> list = new EntityList<SilkDebugNotice>();
            // Null or empty process ids are rejected before anything is read or saved.
            if (info.ProcessIds.IsNullOrEmpty())
                throw new ValidationException("工序不能为空".L10N());

            // The machine is read once, and its FactoryId is copied into every notice. It is used
            // without a null check, so WipResourceId must exist.
            var line = RF.GetById<WipResource>(info.WipResourceId);
            info.ProcessIds.Split(',').ForEach(p =>
            {
                // Each notice calls GetDebugNo, so n processes use n numbers from the rule. Every
                // new notice starts at PhenomenonDescription status.
                var debug = new SilkDebugNotice
                {
                    DebugNo = GetDebugNo(),
                    ProductionNoteId = info.ProductionNoteId,
                    ItemId = info.ItemId,
                    WipResourceId = info.WipResourceId,
                    ProcessId = p.ToDouble(),
                    WorkGroupId = info.WorkGroupId,
                    Shift = info.WorkShift,
                    PhDescription = info.PhDescription,
                    DefectCodes = info.DefectCodes,
                    InspectorId = info.InspectorId,
                    Inspectime = info.Inspectime,
                    SilkModel = info.ProductModel,
                    FactoryId = line.FactoryId,
                    ColorMasterBatch = info.ColorMasterBatch,
                    InspectionStatus = InspectionStatusEnum.PhenomenonDescription
                };
                // DefectCodes holds defect ids joined by commas, and blank entries are dropped.
                // For example, "5,9" becomes ids 5 and 9. The codes, descriptions and categories
                // are joined in the order GetDefectList returns them.
                if (debug.DefectCodes.IsNotEmpty())
                {
                    var codes = debug.DefectCodes.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    var defectIds = codes.ConvertAll(c => Convert.ToDouble(c));
                    var defectList = AppRuntime.Service.Resolve<DefectController>().GetDefectList(defectIds);
                    debug.JoinDefectCodes = string.Join(",", defectList.Select(g => g.Code));
                    debug.JoinDefectCodeDescriptions = string.Join(",", defectList.Select(l => l.Description));
                    debug.JoinCategoryDescriptions = string.Join(",", defectList.Select(m => m.CategoryDescription));
                }

                // The work order is looked up only for a positive production note id, and stays
                // null when no link exists.
                if (debug.ProductionNoteId > 0)
                {
                    var silkWorkOrderController = AppRuntime.Service.Resolve<SilkWorkOrderController>();
                    var silkWoProdNote = silkWorkOrderController.GetSilkWOProdNote(debug.ProductionNoteId);
                    debug.WorkOrderId = silkWoProdNote?.WorkOrderId;
                }
                list.Add(debug);
            });
            // All notices are saved together after the loop, so a failure in any iteration saves
            // none of them.
            RepositoryFactory.Save(list);
            Type type = typeof(SilkDebugNotice);
            string msg = string.Empty;
            string category = string.Empty;
            // BillType must not be null. A type containing 巡检 is used as is. One containing 首检
            // gets a fixed 首检 message. Any other type has 巡检 appended. For example, "首检" gives
            // category "首检异常调试通知单".
            if (info.BillType.Contains("巡检"))
            {
                msg = "消息类型:"+ info.BillType + "异常调试通知单-草丝;";
                category = info.BillType + "异常调试通知单";
            }
            else if (info.BillType.Contains("首检"))
            {
                msg = "消息类型:首检异常调试通知单-草丝;";
                category = info.BillType + "异常调试通知单";
            }
            else
            {
                msg = "消息类型:"+ info.BillType + "巡检异常调试通知单-草丝;";
                category =  info.BillType + "巡检异常调试通知单";
            }
            // Lists every generated number, for example "N1,N2" for two processes. The same string
            // goes into the message and the andon call.
            string no = string.Join(",", list.Select(t => t.DebugNo).ToList());
            // pt and the line are both read with a null-safe access, so a missing production note
            // leaves its number empty.
            var pt = RF.GetById<ProductionNote>(info.ProductionNoteId);
            var pt2 = RF.GetById<WipResource>(info.WipResourceId);
            msg = msg + "调试单号:"+no + "生产通知单号:" +pt?.No+"机台号:"+ pt2?.Code;

            // Any error raised while sending the andon is swallowed, so the saved notices are
            // still returned.
            try
            {
                AppRuntime.Service.Resolve<IAndonManage>().SupGrassCreateAndon(info.ProductionNoteId,type,null,msg, category, no);
            }
            catch { }

            return list;
        }

        /// <summary>
        /// 联络单超期提醒
        /// </summary>
        [ApiService]
        public virtual AlertList<OrderListAlertResult> ResultBirtDays(PagingQueryInfo queryInfo)
        {
            // Database time is the reference point for all deadline calculations.
            var now = RepositoryFactory.Find<SilkDebugNotice>().GetDbTime();

            // Covers every notice whose status is not Save, with no paging applied.
            var list = Query<SilkDebugNotice>()
                .Where(SilkDebugNoticeCriteria.InspectionStatusProperty.NotEqual(InspectionStatusEnum.Save));
            var alertList = new AlertList<OrderListAlertResult>();
            foreach (var item in list)
            {
                var itemList = new OrderListAlertResult();
                // Notices without a BeginTime get no alert.
                if (item.BeginTime != null)
                {
                    // The allowed span is the sum of duty, transfer and handling days.
                    // GetWorkingDays measures BeginTime to now against it. A positive result
                    // counts days overdue, and zero or less counts days remaining. For example, 2
                    // gives "已超期2天" and -3 gives "剩余3天".
                    var dutyOt = item.DutyOtDays + item.TransferDays+ item.HandleDays;
                    double Days = 0;
                    Days = TimeHelper.GetWorkingDays(Convert.ToDateTime(item.BeginTime), now, dutyOt);
                    if (Days > 0)
                    {
                        itemList.Title = "【"+item.ContractNo+"】异常通知单,已超期" + Days + "天,请及时处理";
                    }
                    else
                    {
                        itemList.Title = "【" + item.ContractNo + "】异常通知单,距离截止日期剩余" + Math.Abs(Days) + "天,请及时处理";
                    }
                    // Result keeps the signed day count, and the notice id serves as the unique
                    // alert key.
                    itemList.Result = Days.ToString();
                    itemList.UniqueAlertId = item.Id.ToString();
                    alertList.Add(itemList);
                }
            }
            return alertList;
        }
    }



    /// <summary>
    /// 异常调试通知单工艺-草丝-查询
    /// </summary>
    [QueryEntity]
    [Serializable]
    public class SilkDebugNoticeCriteria : Criteria
    {
        /// <summary>
        /// 生产通知单Id
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty =
            P<SilkDebugNoticeCriteria>.RegisterRefId<double>(e => e.ProductionNoteId);

        /// <summary>
        /// Null means GetItems applies no production-note filter.
        /// </summary>
        public double? ProductionNoteId
        {
            get { return GetRefNullableId(ProductionNoteIdProperty); }
            set { SetRefNullableId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// Pairs the ProductionNote reference with its id property, so setting either one keeps
        /// them linked.
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty =
            P<SilkDebugNoticeCriteria>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);

        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        /// <summary>
        /// 草丝型号
        /// </summary>
        [Label("草丝型号")]
        public static readonly Property<string> SilkModelProperty =
            P<SilkDebugNoticeCriteria>.Register(e => e.SilkModel);

        public string SilkModel
        {
            get { return GetProperty(SilkModelProperty); }
            set { SetProperty(SilkModelProperty, value); }
        }

        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> ProductBatchProperty =
            P<SilkDebugNoticeCriteria>.Register(e => e.ProductBatch);

        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<InspectionStatusEnum?> InspectionStatusProperty =
            P<SilkDebugNoticeCriteria>.Register(e => e.InspectionStatus);

        public InspectionStatusEnum? InspectionStatus
        {
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<CYVIVO.ObjectModel.DateRange> CreateDateProperty =
            P<SilkDebugNoticeCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// BeginValue and EndValue act as inclusive bounds in GetItems, and each may be left empty.
        /// </summary>
        public CYVIVO.ObjectModel.DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty =
            P<SilkDebugNoticeCriteria>.RegisterRefId<double>(e => e.ProcessId);

        /// <summary>
        /// Null means no process filter is applied.
        /// </summary>
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        public static readonly RefEntityProperty<Process> ProcessProperty =
            P<SilkDebugNoticeCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);

        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台")]
        public static readonly IRefIdProperty WipResourceIdProperty =
            P<SilkDebugNoticeCriteria>.RegisterRefId<double>(e => e.WipResourceId);

        /// <summary>
        /// Null means no machine filter is applied.
        /// </summary>
        public double? WipResourceId
        {
            get { return GetRefNullableId(WipResourceIdProperty); }
            set { SetRefNullableId(WipResourceIdProperty, value); }
        }

        public static readonly RefEntityProperty<WipResource> WipResourceProperty =
            P<SilkDebugNoticeCriteria>.RegisterRef(e => e.WipResource, WipResourceIdProperty);

        public WipResource WipResource
        {
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty =
            P<SilkDebugNoticeCriteria>.Register(e => e.ItemName);

        /// <summary>
        /// Matched as a substring of the referenced item's name.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// Resolves the controller from the service container and runs GetItems with this object,
        /// so all filter rules live in GetItems.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<SilkDebugNoticeController>().GetItems(this);
        }
    }
    /// <summary>
    /// 异常调试通知单-草丝-明细
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("异常调试通知单-草丝-明细")]
    public class SilkDebugNoticeDetail : DebugNoticeDetailBase
    {
        /// <summary>
        /// 异常调试通知单Id
        /// </summary>
        [Label("异常调试通知单")]
        public static readonly IRefIdProperty DebugNoticeIdProperty =
        P<SilkDebugNoticeDetail>.RegisterRefId<double>(e => e.DebugNoticeId, ReferenceType.Parent);

        /// <summary>
        /// Registered with ReferenceType.Parent, which makes the notice the owning parent of its
        /// detail rows.
        /// </summary>
        public double DebugNoticeId
        {
            get { return GetRefId(DebugNoticeIdProperty); }
            set { SetRefId(DebugNoticeIdProperty, value); }
        }

        public static readonly RefEntityProperty<SilkDebugNotice> DebugNoticeProperty =
        P<SilkDebugNoticeDetail>.RegisterRef(e => e.DebugNotice, DebugNoticeIdProperty);
        public SilkDebugNotice DebugNotice
        {
            get { return GetRefEntity(DebugNoticeProperty); }
            set { SetRefEntity(DebugNoticeProperty, value); }
        }
    }

    class SilkDebugNoticeDetailConfig : EntityConfig<SilkDebugNoticeDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps every property of the detail entity onto the QMS_Silk_Debug_DTL table.
            Meta.MapTable("QMS_Silk_Debug_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

}
