/*
 * Serves lawn debug notices: searches, API endpoints, a preservation-analysis update and bulk
 * creation. Both searches build a query, sort newest first, page it, and eagerly load view
 * properties. The API methods flatten the entities into DebugNoticeItem objects, using names,
 * codes, labels and formatted times. UpdateLawnDebugNotice records the preservation analysis with
 * the database time and the current user. It saves the notice and a new progress detail in one
 * transaction. CreateDebugNotice makes one notice per comma-separated process id, numbers each
 * with GetDebugNo, resolves defect ids into codes and descriptions, saves them all, and then
 * raises an andon alert whose failure is ignored.
 */
using CYVIVO.Api;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Core;
using CYVIVO.Core.ApiModels;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.QMS.DebugNotices;
using CYVIVO.QMS.DebugNotices.Datas;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.Andons;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Common.NumberRules;
using System.Linq;
using System;
using System.Collections.Generic;
using CYVIVO.Data;
using System.Data;

namespace CYVIVO.QMS.LawnDebugNotices
{
    public partial class LawnDebugNoticeController: DebugNoticeController
    {

        #region 查询

        /// <summary>
        /// 分页查询草坪异常通知单：关键字匹配调试单号、合同号、卷号或草坪型号，按创建时间倒序
        /// </summary>
        public virtual EntityList<LawnDebugNotice> GetLawnDebugNoticesBy(PagingInfo pagingInfo, string keyword)
        {
            // The keyword is matched as a substring against four fields, and a match on any one of
            // them is enough; an empty keyword adds no filter.
            var q = Query<LawnDebugNotice>();
            if (keyword.IsNotEmpty())
                q.Where(p => p.DebugNo.Contains(keyword) || p.ContractNo.Contains(keyword) || p.VolumeNo.Contains(keyword) || p.LawnModel.Contains(keyword));
            return q.OrderByDescending(p => p.CreateDate).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按查询条件查询草坪异常通知单，按创建时间倒序
        /// </summary>
        public virtual EntityList<LawnDebugNotice> GetItems(LawnDebugNoticeCriteria criteria)
        {
            // Each criterion that has a value adds a condition; criteria left empty or null are
            // skipped.
            var q = Query<LawnDebugNotice>();
            if (criteria.ProductionNoteId.HasValue)
                q.Where(p => p.ProductionNoteId == criteria.ProductionNoteId.Value);
            if (criteria.ContractNo.IsNotEmpty())
                q.Where(p => p.ContractNo.Contains(criteria.ContractNo));
            // The customer name criterion is matched against the stored customer short name.
            if (criteria.CustomerName.IsNotEmpty())
                q.Where(p => p.CustShortName.Contains(criteria.CustomerName));
            if (criteria.ProcessId.HasValue)
                q.Where(p => p.ProcessId == criteria.ProcessId);
            if (criteria.InspectionStatus.HasValue)
                q.Where(p => p.InspectionStatus == criteria.InspectionStatus.Value);
            // The two ends of the creation-date range are checked separately, so a range with only
            // a start or only an end filters one side. Both bounds are inclusive.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue)
                q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue)
                q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            if (criteria.WipResourceId.HasValue)
                q.Where(p => p.WipResourceId == criteria.WipResourceId.Value);
            // The product name is matched through the Item reference, not a column on the notice.
            if (criteria.ItemName.IsNotEmpty())
                q.Where(p => p.Item.Name.Contains(criteria.ItemName));
            if (criteria.SilkName.IsNotEmpty())
                q.Where(p => p.SilkName.Contains(criteria.SilkName));
            return q.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        #endregion

        #region API

        [ApiService("获取草坪异常通知单列表")]
        [return: ApiReturn("分页工单信息 PagingBaseDataInfo")]
        public virtual DebugNoticeData GetLawnDebugNoticeInfos([ApiParameter("草坪异常通知查询信息")] PagingKeywordQueryInfo queryInfo)
        {
            // Missing paging values default to page 1 and a page size of int.MaxValue - 1, so a
            // request without a page size gets every match on one page. IsNeedCount asks for the
            // total count. Example: PageNumber null and PageSize 20 give page 1 with up to 20
            // rows.
            var pageNumber = queryInfo.PageNumber;
            var pageSize = queryInfo.PageSize;
            PagingInfo paging = new PagingInfo()
            {
                PageNumber = pageNumber != null ? pageNumber.Value : 1,
                PageSize = pageSize != null ? pageSize.Value : int.MaxValue - 1,
                IsNeedCount = true
            };
            var models = GetLawnDebugNoticesBy(paging, queryInfo.Keyword);
            // The response echoes the paging actually used, including the defaults, plus the total
            // match count.
            DebugNoticeData result = new DebugNoticeData()
            {
                PageNumber = paging.PageNumber,
                PageSize = paging.PageSize,
                TotalCount = models.TotalCount
            };
            // Each notice becomes one list row. Optional people and groups (work group, factory,
            // inspector, preservation person) become an empty string when null.
            foreach (var item in models)
            {
                var model = new DebugNoticeItem();
                // The list shows the status as its label text, while GetDebugNoticeItem sends the
                // numeric enum value.
                model.InspectionStatusStr = item.InspectionStatus.ToLabel();
                model.DebugNoticeId = item.Id;
                model.Process = item.Process.Name;
                model.ProcessTime = item.ProcessTime;
                model.WorkGroup = item.WorkGroup == null ? "" : item.WorkGroup.Name;
                model.ContractNo = item.ContractNo;
                model.DebugNo = item.DebugNo;
                model.Factory = item.Factory == null ? "" : item.Factory.Name;
                model.Inspectime = item.Inspectime;
                model.Inspector = item.Inspector == null ? "" : item.Inspector.Name;
                model.JoinCategoryDescriptions = item.JoinCategoryDescriptions;
                model.JoinDefectCodeDescriptions = item.JoinDefectCodeDescriptions;
                model.PhDescription = item.PhDescription;
                model.CustShortName = item.CustShortName;
                model.ExceptionQty = item.ExceptionQty;
                model.PreservatAnalysis = item.PreservatAnalysis;
                model.PreservatTime = item.PreservatTime;
                model.PreservatTor = item.PreservatTor == null ? "" : item.PreservatTor.Name;
                model.ProductAnalysis = item.ProductAnalysis;
                model.ProductionNote = item.ProductionNote.No;
                model.Shift = item.Shift.ToLabel();
                model.WipResource = item.WipResource.Code;
                model.ProcessAnalysis = item.ProcessAnalysis;
                // IsPreservation is nullable; null gives an empty string, otherwise the YesNo
                // label.
                model.IsPreservationStr = item.IsPreservation == null ? "" : item.IsPreservation.Value.ToLabel();

                result.DataInfos.Add(model);
            }
            return result;
        }

        [ApiService("获取草坪异常通知单")]
        [return: ApiReturn(" DebugNoticeItem")]
        public virtual DebugNoticeItem GetDebugNoticeItem(Double Id)
        {
            // Loads one lawn notice by id and copies it into a single detail item for the API.
            var model = RF.GetById<LawnDebugNotice>(Id);
            var item = new DebugNoticeItem();
            // The status is sent as the enum's integer value so the client can act on the node.
            item.InspectionStatus = (int)model.InspectionStatus;
            item.DebugNoticeId = model.Id;
            item.Process = model.Process.Name;
            item.ProcessTime = model.ProcessTime;
            item.WorkGroup = model.WorkGroup == null ? "" : model.WorkGroup.Name;
            item.ContractNo = model.ContractNo;
            item.DebugNo = model.DebugNo;
            item.Factory = model.Factory == null ? "" : model.Factory.Name;
            item.LawnModel = model.LawnModel;
            item.Inspectime = model.Inspectime;
            // Each optional timestamp gets a text copy in the format yyyy/MM/dd HH:mm:ss, or an
            // empty string when it is null.
            item.InspectimeStr = (model.Inspectime != null) ? Convert.ToDateTime(model.Inspectime).ToString("yyyy/MM/dd HH:mm:ss") : "";
            item.Inspector = model.Inspector == null ? "" : model.Inspector.Name;
            item.JoinCategoryDescriptions = model.JoinCategoryDescriptions;
            item.JoinDefectCodes = model.JoinDefectCodes;
            item.JoinDefectCodeDescriptions = model.JoinDefectCodeDescriptions;
            item.PhInspector = model.PhInspector == null ? "" : model.PhInspector.Name;
            item.PhInspectimeStr = (model.PhInspectime != null) ? Convert.ToDateTime(model.PhInspectime).ToString("yyyy/MM/dd HH:mm:ss") : "";
            item.PhDescription = model.PhDescription;
            item.CustShortName = model.CustShortName;
            item.ExceptionQty = model.ExceptionQty;
            item.ProductionNote = model.ProductionNote.No;
            item.Shift = model.Shift.ToLabel();
            item.WipResource = model.WipResource.Code;
            item.ProductAnalysis = model.ProductAnalysis;
            item.ProductTor = model.ProductTor == null ? "" : model.ProductTor.Name;
            item.ProductTimeStr = (model.ProductTime != null) ? Convert.ToDateTime(model.ProductTime).ToString("yyyy/MM/dd HH:mm:ss") : "";
            item.ProcessAnalysis = model.ProcessAnalysis;
            item.ProcessTor = model.ProcessTor == null ? "" : model.ProcessTor.Name;
            item.ProcessTimeStr = (model.ProcessTime != null) ? Convert.ToDateTime(model.ProcessTime).ToString("yyyy/MM/dd HH:mm:ss") : "";
            item.PreservatAnalysis = model.PreservatAnalysis;
            item.PreservatTor = model.PreservatTor == null ? "" : model.PreservatTor.Name;
            item.PreservatTimeStr = (model.PreservatTime != null) ? Convert.ToDateTime(model.PreservatTime).ToString("yyyy/MM/dd HH:mm:ss") : "";
            item.PreservatTime = model.PreservatTime;
            item.ImproveEffect = model.ImproveEffect;
            item.EffectResultStr = model.EffectResult.ToLabel();
            item.EffectRejectNode = model.EffectRejectNode.ToLabel();
            item.ImproveTor = model.ImproveTor == null ? "" : model.ImproveTor.Name;
            item.ImproveTimeStr = (model.ImproveTime != null) ? Convert.ToDateTime(model.ImproveTime).ToString("yyyy/MM/dd HH:mm:ss") : "";
            return item;
        }

        [ApiService("更新草坪异常通知")]
        [return: ApiReturn("返回 True/False")]
        public virtual bool UpdateLawnDebugNotice(DebugNoticeItem data,int operateType)
        {
            // The database time is read once up front, so the preservation time and the new
            // detail's process date carry the same server timestamp.
            var dbTime = RF.Find<LawnDebugNotice>().GetDbTime();
           
            var model = RF.GetById<LawnDebugNotice>(data.DebugNoticeId);
            if (model == null)
            {
                throw new ValidationException("找不到数据，请检查！".L10N());
            }
            // Once a notice has reached the ImprovementEffect node it is treated as submitted, and
            // this call rejects any change.
            if (model.InspectionStatus == InspectionStatusEnum.ImprovementEffect)
            {
                throw new ValidationException("单据已提交，无法修改！".L10N());
            }
            // The analysis text, time and person are overwritten on every call. Only operateType 1
            // also marks the notice as preserved; other values leave IsPreservation as it was.
            model.PreservatAnalysis = data.PreservatAnalysis;
            model.PreservatTime = dbTime;
            model.PreservatTorId = AppRuntime.IdentityId;
            if (operateType == 1)
            {
                model.IsPreservation = YesNo.Yes;
            }

            // A transaction on the MES connection wraps the direct UpdateBy write and both saves.
            // If Complete is not reached, none of them is kept.
            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // UpdateBy is written by a direct update statement on the row, separate from
                // saving the loaded entity below.
                DB.Update<LawnDebugNotice>().Where(p => p.Id == data.DebugNoticeId).Set(p => p.UpdateBy , AppRuntime.IdentityId).Execute();
               
                // Each call appends a progress entry for the preservation-analysis node, carrying
                // the current user and the shared database time.
                var detail = new LawnDebugNoticeDetail()
                {
                    DebugNoticeId = data.DebugNoticeId,
                    Node = InspectionStatusEnum.PreservationAnalysis,
                    ProcessById = AppRuntime.IdentityId,
                    ProcessDate = dbTime,

                };
                RepositoryFactory.Save(model);
                RepositoryFactory.Save(detail);
                scope.Complete();
            }

            // Success returns true; every rejection surfaces as a ValidationException instead of
            // false.
            return true;
        }
        #endregion

        #region 基础服务


        /// <summary>
        /// 获取调试单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetDebugNo()
        {
            // The number configuration is looked up by the LawnDebugNotice type, matching the
            // EntityWithConfig declaration on the entity. Without a config value or a rule,
            // creation stops with a ValidationException.
            var configValue = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(LawnDebugNotice));
            if (configValue == null || configValue.BacodeRule == null) throw new ValidationException("未找到草坪异常调试通知单号配置规则,请检查规则配置".L10N());
            // Generates from the configured number rule and takes the first value, or null if none
            // comes back.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(configValue.BacodeRule.Id).FirstOrDefault();
        }

        /// <summary>
        /// 创建异常调试通知单
        /// </summary>
        /// <param name="info"></param>
        public virtual EntityList<LawnDebugNotice> CreateDebugNotice(DebugNoticeCreateInfo info)
        {
            EntityList<LawnDebugNotice> list = new EntityList<LawnDebugNotice>();
            // Notices cannot be created without at least one process id.
            if(info.ProcessIds.IsNullOrEmpty()) throw new ValidationException("工序不能为空".L10N());
            // The production line is loaded once, and its factory id is copied onto every notice
            // created below.
            WipResource line = RF.GetById<WipResource>(info.WipResourceId);
            // One notice per comma-separated process id, each numbered by its own GetDebugNo call.
            // Example: ProcessIds "12,15" gives two notices that share all other fields but have
            // processes 12 and 15 and two debug numbers.
            info.ProcessIds.Split(',').ForEach(p => {
                var model = new LawnDebugNotice
                {
                    DebugNo = GetDebugNo(),
                    ProductionNoteId = info.ProductionNoteId,
                    WipResourceId = info.WipResourceId,
                    ProcessId = (p.ToDouble()),
                    WorkGroupId = info.WorkGroupId,
                    Shift = info.WorkShift,
                    PhDescription = info.PhDescription,
                    DefectCodes = info.DefectCodes,
                    JoinCategoryDescriptions = info.JoinCategoryDescriptions,
                    ItemId = info.ItemId,
                    ExceptionQty = info.ExceptionQty,
                    InspectorId = info.InspectorId,
                    Inspectime = info.Inspectime,
                    LawnModel= info.ProductModel,
                    VolumeNo = info.VolumeNoSortie,
                    FactoryId = line.FactoryId,
                    InspectionStatus = InspectionStatusEnum.PhenomenonDescription
                };
                // DefectCodes holds defect ids. They are parsed, used to load the defects, and
                // turned into comma-joined codes, descriptions and category descriptions. When
                // defect ids are present, the category descriptions passed in by the caller are
                // replaced.
                if (model.DefectCodes.IsNotEmpty())
                {

                    // Empty entries are dropped before conversion, so "3,,7" yields the ids 3 and
                    // 7.
                    List<string> codes = info.DefectCodes.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    List<double> defectIds = codes.ConvertAll(c => Convert.ToDouble(c));
                    EntityList<Defect> defectList = AppRuntime.Service.Resolve<DefectController>().GetDefectList(defectIds);
                    model.JoinDefectCodes = String.Join(",", defectList.Select(g => g.Code));
                    model.JoinDefectCodeDescriptions = String.Join(",", defectList.Select(i => i.Description));
                    model.JoinCategoryDescriptions = String.Join(",", defectList.Select(k => k.CategoryDescription));
                }
                list.Add(model);
            });
            // All notices are built first and then saved together in one call.
            RepositoryFactory.Save(list);

            Type type = typeof(LawnDebugNotice);
            var alertMessage = string.Empty;
            string title = string.Empty;
            // The alert title depends on the bill type. If the bill type already contains 巡检, it
            // is used as it is. Otherwise 巡检 is inserted after it, so a bill type without that
            // word gets it added in the title.
            if (info.BillType.Contains("巡检"))
            {
                alertMessage = "消息类型:" + info.BillType + "异常调试通知单-草坪;";
                title = info.BillType + "异常调试通知单";
            }
            else {
                alertMessage = "消息类型:" + info.BillType + "巡检异常调试通知单-草坪;";
                title = info.BillType + "巡检异常调试通知单"; }
            // Every created debug number goes into the alert, joined with commas.
            string no = String.Join(",", list.Select(t => t.DebugNo).ToList());
            ProductionNote productionNote = RF.GetById<ProductionNote>(info.ProductionNoteId);
            WipResource wipResource = RF.GetById<WipResource>(info.WipResourceId);
            // Null-conditional access leaves the production note number or machine code blank when
            // it is missing, instead of throwing.
            alertMessage = alertMessage + "调试单号:" + no + "生产通知单号:" + productionNote?.No + "机台号:" + wipResource?.Code;
            // Any error from raising the andon is swallowed, so the notices already saved stay
            // saved and are still returned.
            try
            {
                AppRuntime.Service.Resolve<IAndonManage>().SupGrassCreateAndon(info.ProductionNoteId, type, null, alertMessage.ToString(), title, no);
            }
            catch
            {
            }

            return list;
        }

        #endregion
    }
}
