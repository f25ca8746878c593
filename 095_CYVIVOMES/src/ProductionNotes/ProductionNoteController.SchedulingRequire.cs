/*
 * Recomputes a production note's scheduling values from its work orders and their scheduling rows,
 * and offers lookups, column-limited saves, list filtering and number generation for production
 * notes. GetNormalScheduling starts from the note's stored machine, plan dates, sort index and
 * outer production number. It overwrites each value that the scheduling rows (or, failing those,
 * the work orders) give differently, and it raises a per-field flag plus IsChanged; it returns the
 * result without saving it. The Save methods each write one fixed set of columns for one note Id,
 * leaving the other columns as stored. Other helpers read configuration to call the SCADA
 * endpoint, generate note numbers or return the group weight limit, and throw ValidationException
 * when the configuration is absent.
 */
using Newtonsoft.Json;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.DeviceControls.Configs;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes.Configs;
using CYVIVO.MES.ProductionNotes.Datas;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.SilkWorkOrders.Configs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources.WipResources;
using CYVIVO.SO.SaleOrders;
using SaleOrder = CYVIVO.SO.SaleOrders.SaleOrder;
using CYVIVO.WMS.Receipt;
using System;
using System.Collections.Generic;
using System.Linq;
using YesNo = CYVIVO.YesNo;
using TransactionState = CYVIVO.Domain.State;
using CYVIVO.WMS.Shipment.Shipment.SaleOutSO;

namespace CYVIVO.MES.ProductionNotes
{
    public partial class ProductionNoteController : DomainController
    {
        #region 生产通知单取值 普通

        /// <summary>
        /// 生产通知单取值 获取计划开始日期,计划结束日期,排产前外层排产序号
        /// </summary>
        /// <param name="productionNote"></param>
        /// <returns></returns>
        public virtual LawnWorkOrders.Datas.ZennotiaProductionNoteData GetNormalScheduling(ProductionNote productionNote)
        {
            // The result begins as a copy of the note's stored values with every change flag
            // false; later steps replace only values that differ, so a caller can tell from the
            // flags exactly which fields moved.
            LawnWorkOrders.Datas.ZennotiaProductionNoteData zennotiaProduction = new LawnWorkOrders.Datas.ZennotiaProductionNoteData();
            zennotiaProduction.SchedulingIdList = new List<double>();
            zennotiaProduction.IsChanged = false;
            zennotiaProduction.MachineChanged = false;
            zennotiaProduction.PlanBeginDateChanged = false;
            zennotiaProduction.PlanEndDateChanged = false;
            zennotiaProduction.SortIndexChanged = false;
            zennotiaProduction.OverProductionNoChanged = false;
            zennotiaProduction.OverProductionNo = productionNote.OverProductionNo;
            zennotiaProduction.SortIndex = productionNote.SortIndex;
            zennotiaProduction.MachineId = productionNote.MachineId;
            zennotiaProduction.MachineCode = productionNote.MachineCode;
            zennotiaProduction.MachineName = productionNote.MachineName;
            zennotiaProduction.PlanBeginDate = productionNote.PlanBeginDate;
            zennotiaProduction.PlanEndDate = productionNote.PlanEndDate;

            //获取生产通知单下所有工单
            EntityList <WorkOrder> workOrders = AppRuntime.Service.Resolve<LawnWorkOrders.LawnProdNoteController>().GetWorkOrdersByProductionNoteId(productionNote.Id);
            // Distinct work order numbers feed both the machine lookup and the scheduling query
            // below.
            List<string> WorkOrderNoList = workOrders.Select(p => p.No).Distinct().ToList();
            //查找工单的排程机台
            var schedulingMachine = AppRuntime.Service.Resolve<ProductionDesignController>().GetSchedulingMachine(WorkOrderNoList);

            // The machine is replaced only when a scheduling machine is found and its Id differs
            // from the note's; only MachineId is replaced, while MachineCode and MachineName still
            // carry the note's values.
            if (schedulingMachine != null && productionNote.MachineId != schedulingMachine.Id)
            {
                zennotiaProduction.MachineId = schedulingMachine.Id;
                zennotiaProduction.IsChanged = true;
                zennotiaProduction.MachineChanged = true;
            }

            // Loads SchedulingBase rows whose OrderNo is one of the work order numbers and whose
            // BillState is DepositPaid, going through SplitContains with the number list.
            var schedulingList = WorkOrderNoList.SplitContains(workOrderNos => Query<SchedulingBase>()
                   .Where(t => workOrderNos.Contains(t.OrderNo) && t.BillState == BillState.DepositPaid)
                   .ToList(null, new EagerLoadOptions().LoadWithViewProperty())
                );
            // Scheduling rows take priority; without them the work orders' own dates are used, and
            // with no work orders either the note's values come back unchanged with IsChanged
            // false.
            if (schedulingList != null && schedulingList.Count > 0)
            {
                List<double> schedulingIdList = schedulingList.Select(p => p.Id).Distinct().ToList();
                zennotiaProduction.SchedulingIdList.AddRange(schedulingIdList);
                //排产外层生产单号
                List<string> overProductionNoList = schedulingList.Select(p => p.OverProductionNo).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
                // Distinct non-empty numbers joined by commas, e.g. "A", "B", "A", "" gives "A,B";
                // if all are empty the result is an empty string, which under != still differs
                // from a stored null and would flag a change.
                string overProductionNo = string.Join(",", overProductionNoList);
                //计划开始日期
                List<SchedulingBase> StartPlanDateList = schedulingList.Where(p => p.StartPlanDate.HasValue).ToList();
                // Min runs over nullable dates and skips nulls; this count check makes sure at
                // least one date exists, so the minimum found is a real earliest start.
                if (StartPlanDateList.Count > 0)
                {
                    var startPlanDate = schedulingList.Min(p => p.StartPlanDate);
                    DateTime planBeginDate = DateTime.Now;
                    // The date round-trips through ToString and TryParse; default ToString keeps
                    // whole seconds only, so the value compared and stored is truncated to the
                    // second.
                    if (DateTime.TryParse(startPlanDate.HasValue ? startPlanDate.Value.ToString() : null, out planBeginDate))
                    {
                        if (zennotiaProduction.PlanBeginDate != planBeginDate)
                        {
                            zennotiaProduction.PlanBeginDate = planBeginDate;
                            zennotiaProduction.IsChanged = true;
                            zennotiaProduction.PlanBeginDateChanged = true;
                        }
                    }
                }
                //计划结束日期
                List<SchedulingBase> EndPlanDateList = schedulingList.Where(p => p.EndPlanDate.HasValue).ToList();
                if (EndPlanDateList.Count > 0)
                {
                    // Latest end date across the scheduling rows, nulls skipped, e.g. ends on the
                    // 10th and 14th give the 14th.
                    var endPlanDate = schedulingList.Max(p => p.EndPlanDate);
                    DateTime planEndDate = DateTime.Now;
                    if (DateTime.TryParse(endPlanDate.HasValue ? endPlanDate.Value.ToString() : null, out planEndDate))
                    {
                        if (zennotiaProduction.PlanEndDate != planEndDate)
                        {
                            zennotiaProduction.PlanEndDate = planEndDate;
                            zennotiaProduction.IsChanged = true;
                            zennotiaProduction.PlanEndDateChanged = true;
                        }
                    }
                }
                //排产外层排单序号
                int minSortIndex = schedulingList.Min(p => p.SortIndex);
                if (zennotiaProduction.SortIndex != minSortIndex)
                {
                    zennotiaProduction.SortIndex = minSortIndex;
                    zennotiaProduction.IsChanged = true;
                    zennotiaProduction.SortIndexChanged = true;
                }
                if (zennotiaProduction.OverProductionNo != overProductionNo)
                {
                    zennotiaProduction.OverProductionNo = overProductionNo;
                    zennotiaProduction.IsChanged = true;
                    zennotiaProduction.OverProductionNoChanged = true;
                }
            }else if (workOrders.Count > 0)
            {
                // Fallback span: earliest work order start and latest work order end, e.g. starts
                // on the 3rd and 5th and ends on the 9th and 12th give 3rd to 12th.
                var minPlanBeginDate = workOrders.Min(p => p.PlanBeginDate);//取生产通知单关联工单计划开始日期最小值
                var maxPlanEndDate = workOrders.Max(p => p.PlanEndDate);//取生产通知单关联工单计划结束日期最大值
                if (zennotiaProduction.PlanBeginDate != minPlanBeginDate)
                {
                    zennotiaProduction.PlanBeginDate = minPlanBeginDate;
                    zennotiaProduction.IsChanged = true;
                    zennotiaProduction.PlanBeginDateChanged = true;
                }
                if (zennotiaProduction.PlanEndDate != maxPlanEndDate)
                {
                    zennotiaProduction.PlanEndDate = maxPlanEndDate;
                    zennotiaProduction.IsChanged = true;
                    zennotiaProduction.PlanEndDateChanged = true;
                }
                // SortIndex and OverProductionNo are reset here, and IsChanged plus their own
                // flags are set when the stored values differ.
                if (zennotiaProduction.SortIndex != 0)
                {
                    zennotiaProduction.IsChanged = true;
                    zennotiaProduction.SortIndexChanged = true;
                }
                if (!zennotiaProduction.OverProductionNo.IsNullOrEmpty())
                {
                    zennotiaProduction.IsChanged = true;
                    zennotiaProduction.OverProductionNoChanged = true;
                }
                // The reset must come after the two checks above; assigning first would make them
                // always see 0 and empty and never raise the flags.
                zennotiaProduction.SortIndex = 0;//取生产通知单排序号为0
                zennotiaProduction.OverProductionNo = string.Empty;
            }
            // Nothing is persisted here; the caller decides from IsChanged and the per-field flags
            // what to write.
            return zennotiaProduction;
        }
        #endregion
        #region 获取生产通知信息

        /// <summary>
        /// 通过生产通知单的No获取生产通知单
        /// </summary>
        /// <param name="no"></param>
        /// <param name="prodNoteType"></param>
        /// <returns></returns>
        public virtual ProductionNote GetProductionNoteByNo(string no, ProdNoteType prodNoteType)
        {
            // Matches by Contains, not equality, and with no ordering, so when several numbers
            // contain the text the note returned is whichever the query yields first; null when
            // none match.
            var ds = Query<ProductionNote>();
            ds.Where(p => p.NoteType == prodNoteType && p.No.Contains(no));
            ProductionNote ProductionNote = ds.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return ProductionNote;
        }
        /// <summary>
        /// 获取生产通知单列表
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="prodNoteType"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionNote> GetProductionNotes(PagingInfo pagingInfo, string keyword, ProdNoteType prodNoteType)
        {
            // The type filter always applies, the keyword filter (substring on No) only when a
            // keyword is given, and paging is passed straight to the query.
            var ds = Query<ProductionNote>();
            ds.Where(p => p.NoteType == prodNoteType);
            if (!keyword.IsNullOrEmpty())
                ds.Where(p => p.No.Contains(keyword));
            return ds.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取生产通知单关联的草坪工单
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<LawnWorkOrders.LawnWOProdNote> GetWOProdNote(double Id)
        {
            // Returns every lawn work order link for the note Id, unpaged.
            return Query<LawnWorkOrders.LawnWOProdNote>().Where(p => p.ProductionNoteId == Id)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual SaleOrder GetSaleOrder(string ContractNo)
        {
            // Finds the sale order whose Code equals the contract number exactly; null when there
            // is none.
            return DB.Query<SaleOrder>().Where(p => p.Code == ContractNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion

        #region 保存(毯用)
        /// <summary>
        /// 保存毯用单工艺,批次,要求及备注
        /// </summary> 
        public virtual void SaveSampleOrderTuftRequire(ProductionNote productionNote)
        {
            // A null note or one with a non-positive Id (never saved) is skipped silently, with no
            // update issued.
            if (productionNote == null || productionNote.Id <= 0) return;
            
            var productionNoteId = productionNote.Id;
            //生产通知单页签 工艺,要求,备注
            var silkCost = productionNote.SilkCost;
            var lawnTech = productionNote.LawnTech;
            var silkTech = productionNote.SilkTech;
            var straightSilkBatch = productionNote.StraightSilkBatch;
            var straightProdBatch = productionNote.StraightProdBatch;
            var curveSilkBatch = productionNote.CurveSilkBatch;
            var curveProdBatch = productionNote.CurveProdBatch;
            var straightSilkRequirement = productionNote.StraightSilkRequirement;
            var curveSilkRequirement = productionNote.CurveSilkRequirement;
            var straightSilkCancelBatch = productionNote.StraightSilkCancelBatch;
            var curveSilkCancelBatch = productionNote.CurveSilkCancelBatch;
            var gridBatchRecord = productionNote.GridBatchRecord;
            var baseClothBatchRecord = productionNote.BaseClothBatchRecord;
            var tuftingRemark = productionNote.TuftingRemark;
            var specialRequirement = productionNote.SpecialRequirement;
            var planRemark = productionNote.PlanRemark;
            // One update statement writes these sixteen tab columns for the single row with this
            // Id; columns not listed keep their stored values.
            DB.Update<ProductionNote>()
                .Set(p => p.SilkCost, silkCost)
                .Set(p => p.LawnTech, lawnTech)
                .Set(p => p.SilkTech, silkTech)
                .Set(p => p.StraightSilkBatch, straightSilkBatch)
                .Set(p => p.StraightProdBatch, straightProdBatch)
                .Set(p => p.CurveSilkBatch, curveSilkBatch)
                .Set(p => p.CurveProdBatch, curveProdBatch)
                .Set(p => p.StraightSilkRequirement, straightSilkRequirement)
                .Set(p => p.CurveSilkRequirement, curveSilkRequirement)
                .Set(p => p.StraightSilkCancelBatch, straightSilkCancelBatch)
                .Set(p => p.CurveSilkCancelBatch, curveSilkCancelBatch)
                .Set(p => p.GridBatchRecord, gridBatchRecord)
                .Set(p => p.BaseClothBatchRecord, baseClothBatchRecord)
                .Set(p => p.TuftingRemark, tuftingRemark)
                .Set(p => p.SpecialRequirement, specialRequirement)
                .Set(p => p.PlanRemark, planRemark)
                .Where(p => p.Id == productionNoteId).Execute();
        }
        /// <summary>
        /// 保存 订单要求及指示命令页签
        /// </summary> 
        public virtual void SaveOrderTuftRequireCommand(ProductionNote productionNote)
        {
            //订单要求及指示命令         
            if (productionNote == null || productionNote.Id <= 0) return;
            // Only the seven fields of the order requirement and command tab are read; the note's
            // other fields are ignored.
            var productionNoteId = productionNote.Id;
            var curveSilkBatch = productionNote.CurveSilkBatch;
            var curveProdBatch = productionNote.CurveProdBatch;      
            var gridBatchRecord = productionNote.GridBatchRecord;
            var baseClothBatchRecord = productionNote.BaseClothBatchRecord;
            var specialRequirement = productionNote.SpecialRequirement;
            var tuftingRemark = productionNote.TuftingRemark;
            var planRemark = productionNote.PlanRemark;
            // Writes those seven columns for this note's Id only.
            DB.Update<ProductionNote>()
                .Set(p => p.CurveSilkBatch, curveSilkBatch)
                .Set(p => p.CurveProdBatch, curveProdBatch)                
                .Set(p => p.GridBatchRecord, gridBatchRecord)
                .Set(p => p.BaseClothBatchRecord, baseClothBatchRecord)
                .Set(p => p.SpecialRequirement, specialRequirement)
                .Set(p => p.TuftingRemark, tuftingRemark)
                .Set(p => p.PlanRemark, planRemark)
                .Where(p => p.Id == productionNoteId).Execute();
            //关联的订单要求修改
            if(productionNote.SourceId != null && productionNote.SourceId > 0)
            {
                // TuftingRemark is then copied to every note sharing the same SourceId, this one
                // included, so sibling notes from one source keep the same tufting remark; none of
                // the other fields are copied.
                DB.Update<ProductionNote>()                    
                    .Set(p => p.TuftingRemark, tuftingRemark)                   
                    .Where(p => p.SourceId == productionNote.SourceId)
                    .Execute();
             }           
        }
        /// <summary>
        /// 保存毯用单标签要求,包装工艺,草坪工艺,样卷号,辅料,翻毯类型,要求及备注
        /// </summary>       
        public virtual void SaveSampleBackGlueRequire(ProductionNote productionNote)
        {          
            // Same guard as the other saves: a null note or a non-positive Id writes nothing.
            if (productionNote == null || productionNote.Id <= 0) return;
            var productionNoteId = productionNote.Id;
            //生产通知单页签 标签要求,包装工艺,草坪工艺,样卷号,辅料,翻毯类型,要求及备注
            var labelRequirement = productionNote.LabelRequirement;            
            var packageFilm = productionNote.PackageFilm;
            var pullout = productionNote.Pullout;
            var lawnTech = productionNote.LawnTech;
            var noRollVolumeNo = productionNote.NoRollVolumeNo;
            var styrofoam = productionNote.Styrofoam;
            var auxiliaryMaterial = productionNote.AuxiliaryMaterial;
            var flipCarpetType = productionNote.FlipCarpetType;
            var specialRequirement = productionNote.SpecialRequirement;
            var adhesiveRemark = productionNote.AdhesiveRemark;
            var tuftingRemark = productionNote.TuftingRemark;
            var planRemark = productionNote.PlanRemark;
            // Writes these twelve columns for this Id; LawnTech, SpecialRequirement, TuftingRemark
            // and PlanRemark overlap with the tuft save, so whichever save runs last wins for
            // them, and unlike the command save nothing is copied to notes with the same SourceId.
            DB.Update<ProductionNote>()
                .Set(p => p.LabelRequirement, labelRequirement)                             
                .Set(p => p.PackageFilm, packageFilm)
                .Set(p => p.Pullout, pullout)
                .Set(p => p.LawnTech, lawnTech)
                .Set(p => p.NoRollVolumeNo, noRollVolumeNo)
                .Set(p => p.Styrofoam, styrofoam)
                .Set(p => p.AuxiliaryMaterial, auxiliaryMaterial)
                .Set(p => p.FlipCarpetType, flipCarpetType)
                .Set(p => p.SpecialRequirement, specialRequirement)
                .Set(p => p.AdhesiveRemark, adhesiveRemark)
                .Set(p => p.TuftingRemark, tuftingRemark)
                .Set(p => p.PlanRemark, planRemark)
                .Where(p => p.Id == productionNoteId).Execute();
        }
        #endregion
        #region 获取列表
        /// <summary>
        /// 获取列表(毯用BT2304-49-053编号:WY-PZ-QR/19 版次:A/1)
        /// </summary>       
        public virtual EntityList<ProductionNote> GetList(ProductionNoteCriteria criteria)
        {
            // Filters combine with AND and are applied only when set; ContractNo and No must match
            // exactly after trimming, unlike the substring search in GetProductionNoteByNo.
            var entity = Query<ProductionNote>();            
            if (criteria.ContractNo.IsNotEmpty())
            {
                entity.Where(m => m.ContractNo == criteria.ContractNo.Trim());
            }
            if (criteria.MachineId.HasValue)
            {
                entity.Where(m => m.MachineId == criteria.MachineId);
            }
            if (criteria.No.IsNotEmpty())
            {
                entity.Where(m => m.No == criteria.No.Trim());
            }
            return entity.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion 

        #region
        /// <summary>
        /// Estimates a work order hour value for the note number from recipe child equipment and
        /// SCADA data, returning 1 whenever no usable figure is found.
        /// </summary>
        public virtual decimal GetWorkOrderHour(string no)
        {
            //查找产品工艺
            EntityList<ProductBatchRecipe> productBatchRecipes = Query<ProductBatchRecipe>()
                            .Where(p => p.ProductionNote.No == no && p.ChildEquipId != null)
                            .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Codes come from recipes of this note that have a child equipment; duplicates are
            // removed before they are sent.
            List<string> childEquipCodeList = productBatchRecipes.Select(p => p.ChildEquipCode).Distinct().ToList();
            if (childEquipCodeList == null || childEquipCodeList.Count < 1)
            {
                // No child equipment means there is nothing to ask SCADA about, so 1 is the
                // default.
                return 1;
            }
            else
            {
                // The configuration is checked before any HTTP call; a missing config or empty
                // prefix throws ValidationException.
                var smdcApiConfig = ConfigService.GetConfig<SmdcApiConfigValue>(new SmdcApiConfig());
                if (smdcApiConfig == null || smdcApiConfig.ScadaApiPrefix.IsNullOrEmpty())
                    throw new ValidationException("未配置SCADA地址!".L10N());     
                // The endpoint name is appended straight to the prefix, so the prefix needs its
                // own trailing separator.
                var url = smdcApiConfig.ScadaApiPrefix + "LatestMaterialInput";
                // Codes are sent as one comma-joined string, e.g. "A1,B2", wrapped in cs and
                // serialized to JSON as the request body.
                var cs = new cs<string>(string.Join(",",childEquipCodeList));
                var data = CYVIVO.Core.Lib.HttpRequest.Post(url, JsonConvert.SerializeObject(cs));
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<WorkOrderHourResponseData>(data);
                // A null or empty Result list from the response gives the default of 1.
                if (result.Result == null || result.Result.Count < 1) return 1;
                else
                {

                    // Empty avg_issue values count as 0 and the rest go through Convert.ToDecimal,
                    // which throws on non-numeric text; "1.5", "" and "2" sum to 3.5.
                    decimal total = result.Result.Sum(p => (p.avg_issue.IsNullOrEmpty()) ? 0 : Convert.ToDecimal(p.avg_issue));
                    // A zero total becomes 1, so an all-empty response gives the same default as
                    // no data.
                    return total == 0 ? 1 : total;
                }
            }
        }
        public virtual decimal GetFinishedVirtualWhAsnDetailActualQtyByOrderNo(string orderNo)
        {
            // The active transaction type with the name shown in the error message is required;
            // without it a ValidationException is thrown before any detail is read.
            var wip = Query<Transaction>().Where(p => p.State == TransactionState.Active && p.Name == "成品入库").FirstOrDefault(null);
            if (wip == null) throw new ValidationException("单据小类[成品入库]不存在".L10N());
            // Details are left-joined to their receipt headers so the filter can use the header's
            // OrderType (OutSource) and TransactionId while matching OrderNo on the detail.
            EntityList<VirtualWhAsnDetail> asnDetails = Query<VirtualWhAsnDetail>().LeftJoin<VirtualWhAsn>((x, y) => x.AsnId == y.Id)
            .Where<VirtualWhAsn>((x, y) => x.OrderNo == orderNo && y.OrderType == VirtualOutSourceTransferType.OutSource && y.TransactionId == wip.Id)
            .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Null ActualQty counts as 0, and no matching details give 0.
            return asnDetails.Sum(p => p.ActualQty.GetValueOrDefault());
        }
        /// <summary>
        /// 获取生产单号
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetNo(int qty = 1)
        {
            // Reads the number rule configured for ProductionNote; a missing config or rule throws
            // before any number is generated.
            var config = ConfigService.GetConfig<ProductionNoteNoConfigValue>(new ProductionNoteNoConfig(), typeof(ProductionNote));
            if (config == null || config.BacodeRule == null) throw new ValidationException("未找到生产通知单单号生成规则,请检查生产通知单的配置项".L10N());

            // Asks the number rule controller for qty numbers in one call; qty defaults to 1.
            var codes = AppRuntime.Service.Resolve<Common.NumberRules.NumberRuleController>()
                .GenerateSegment(config.BacodeRule.Id, qty, null);
            return codes.ToList();
        }
        /// <summary>
        /// 获取生产通知单单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetProductionNoteNo()
        {
            // Same configuration check as GetNo, for a single number.
            var config = ConfigService.GetConfig<ProductionNoteNoConfigValue>(new ProductionNoteNoConfig(), typeof(ProductionNote));
            if (config == null || config.BacodeRule == null) throw new ValidationException("未找到生产通知单单号生成规则,请检查生产通知单的配置项".L10N());
            // Takes the first generated number, or null if the rule generated none.
            var code = AppRuntime.Service.Resolve<Common.NumberRules.NumberRuleController>()
                .GenerateSegment(config.BacodeRule.Id, 1, null).FirstOrDefault();
            return code;
        }

        /// <summary>
        /// 获取曲丝团重上限
        /// </summary>
        /// <returns></returns>
        public virtual decimal GetProductionNoteGroupWeightMax()
        {
            // The limit is read from configuration keyed to SilkWOProdNote; a zero or negative
            // value counts as not configured and throws, so any value returned is above zero.
            var config = ConfigService.GetConfig<SilkNoteGroupWeightConfigValue>(new SilkNoteGroupWeightConfig(), typeof(SilkWOProdNote));
            if (config == null || config.GroupWeightMax <= 0) throw new ValidationException("没有配置生产通知单的[曲丝团重上限(KG)],请检查草丝生产通知单的配置项".L10N());
            return config.GroupWeightMax;
        }
        #endregion

    }
}
