/*
 * Loads the records tied to a production note and fills display fields on a ProductionNote for
 * several kinds of note. Each Get...Data method loads the note by id, finds the first
 * SilkWOProdNote link for it, reads the linked WorkOrder and Product, and copies work order
 * number, product, colour and quantities onto the model. Some of them also call
 * GetSilkWeightRange, getSpinPlateInfo or GetWireMachineName, which run their own queries by id,
 * so they can also be called on their own. Remarks, unproduced quantity, inspection range and
 * lawn-detail selection come from other controllers and services resolved through
 * AppRuntime.Service. Two raw-SQL helpers return a dictionary with the fixed keys
 * "WireMachineName" and "LsWoId", which GetProductionNoteRingSpinningData reads back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.ProductionNotes.Silks.ViewModels;
using CYVIVO.Inventory.Transactions;
using CYVIVO.EventMessages.QMS.ItemInspections;
using CYVIVO.MES.SilkWorkOrders.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Data;

namespace CYVIVO.MES.ProductionNotes
{
    public partial class ProductionNoteController : DomainController
    {
        /// <summary>
        /// 获取此生产批次关联的纱锭记录
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <returns></returns>
        public virtual EntityList<ProductSpinPlate> GetProductSpinPlateList(double productionNoteId)
        {
            // Eager-loads view properties so the display fields of each ProductSpinPlate are
            // filled. Returns an empty list when no row has this note id.
            var items = this.Query<ProductSpinPlate>()
                .Where(p => p.ProductionNoteId == productionNoteId)
                .ToList(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            return items;
        }
        /// <summary>
        /// 获取此生产批次关联的工艺明细记录
        /// </summary>
        /// <param name="productionNoteId"></param>
        public virtual EntityList<ProductBatchCraft> GetProductBatchCraftList(double productionNoteId)
        {
            // Same pattern as the spin plate query, for the craft detail rows of the note.
            var items = this.Query<ProductBatchCraft>()
                .Where(p => p.ProductionNoteId == productionNoteId)
                .ToList(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            return items;
        }
        /// <summary>
        /// 获取此生产批次对应的工单
        /// </summary>
        /// <param name="noteId"></param>
        /// <returns></returns>
        public virtual WorkOrder GetWorkOrderBySilk(double noteId)
        {
            // Only the first link row is used, and no ordering is applied. If a note had several
            // SilkWOProdNote rows, this code does not decide which one is picked.
            var silkData = this.Query<SilkWOProdNote>()
                .Where(p => p.ProductionNoteId == noteId).FirstOrDefault();
            // A note with no silk link yields null, so callers must handle a null work order.
            if (silkData == null) return null;
            // A second query loads the work order itself with view properties. It may still return
            // null if the id no longer matches a row.
            var workOrder = this.Query<WorkOrder>()
                .Where(p => p.Id == silkData.WorkOrderId)
                .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            return workOrder;
        }
        /// <summary>
        /// 获取体产明细单区域最大投料产量来赋值该工单号
        /// </summary>
        /// <param name="volumeId"></param>
        /// <returns></returns>
        public virtual WorkOrder GetWorkOrdersByLawn(double volumeId)
        {
            WorkOrder workOrder = null;
            // The detail row is chosen by LawnProdNoteController.GetMaxAreaProductionWorkOrderDtl.
            // Only its WorkOrderId is used here.
            var wodtl = AppRuntime.Service.Resolve<LawnProdNoteController>().GetMaxAreaProductionWorkOrderDtl(volumeId);
            // With no detail row, workOrder stays null and is returned as null.
            if (wodtl != null)
            {
                workOrder = this.Query<WorkOrder>()
               .Where(p => p.Id == wodtl.WorkOrderId)
               .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            }
            return workOrder;
        }
        /// <summary>
        /// 获取工单对应的体产明细单
        /// </summary>
        /// <param name="noteId"></param>
        /// <returns></returns>
        public virtual EntityList<LawnWOProdNote> GetLawnWoProdNotes(double noteId)
        {
            // Selects only the listed fields, reaching through LawnWorkOrder and its Product,
            // instead of eager-loading whole entities. ToList turns the projected rows into the
            // returned EntityList<LawnWOProdNote>.
            var items = this.Query<LawnWOProdNote>()
                .Where(p => p.ProductionNoteId == noteId)
                .Select(p => new
                {
                    LAWN_WORK_ORDER_ID = p.LawnWorkOrderId,
                    WORK_ORDER_NO_VIEW = p.LawnWorkOrder.No,
                    PRODUCT_ID_VIEW = p.LawnWorkOrder.ProductId,
                    PRODUCT_CODE_VIEW = p.LawnWorkOrder.Product.Code,
                    PRODUCT_NAME_VIEW = p.LawnWorkOrder.Product.Name,
                    PRODUCTION_NOTE_ID = p.ProductionNoteId,
                    PRODUCT_GAUGE_VIEW = p.LawnWorkOrder.Product.Gauge,
                    PRODUCT_STITCH_RATE_VIEW = p.LawnWorkOrder.Product.StitchRate,
                    PRODUCT_MODEL_VIEW = p.LawnWorkOrder.Product.SpecificationModel,

                }).ToList();
            return items;
        }
        /// <summary>
        /// 根据生产批次编号获得生产批次
        /// </summary>
        /// <param name="codes"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionNote> GetProductionNoteByNO(List<string> codes)
        {
            // SplitContains calls the lambda with nos. A note is matched when either its No or its
            // OANo appears in nos, so a caller may pass either kind of number.
            return codes.SplitContains(nos =>
            {
                var query = this.Query<ProductionNote>()
                    .Where(p => nos.Contains(p.No) || nos.Contains(p.OANo));
                return query.ToList(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 拉丝单获取绢丝数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual ProductionNote GetProductionNoteWireDrawingData(double id)
        {
            // Returns null when no note has this id. The lookups below still run before that
            // check.
            var model = this.Query<ProductionNote>()
                     .Where(p => p.Id == id)
                     .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            // The link is eager-loaded so that WorkOrder and WorkOrder.Product can be read through
            // navigation below, without separate queries.
            var silkWoProdNote = this.Query<SilkWOProdNote>()
                    .Where(p => p.ProductionNoteId == id)
                    .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            // Runs before the model null check. When there is no link, 0 is passed as the work
            // order id.
            var remarks = AppRuntime.Service.Resolve<SchedulingController>().GetGrasssilkSchedulingRemarks(silkWoProdNote?.WorkOrderId??0);
            if (model != null)
            {
              // GetSilkWeightRange reloads the same note by id and queries inspection data on its
              // own. The string it returns always contains the ± sign.
              string silkWeight= GetSilkWeightRange(id);
                // Each null-conditional chain leaves its field null when the link, the work order
                // or the product is missing, instead of throwing.
                model.WorkOrderNo = silkWoProdNote?.WorkOrder?.No;
                model.SilkModel = silkWoProdNote?.WorkOrder?.Product?.SpecificationModel;
                model.ProductCode = silkWoProdNote?.WorkOrder?.Product?.Code;
                model.ProductName = silkWoProdNote?.WorkOrder?.Product?.Name;
                model.Color= silkWoProdNote?.WorkOrder?.Product?.Color;
                // A transaction from SilkWorkOrderController is passed to GetUnproducedQty
                // together with the link. The link can be null at this point.
                Transaction trans = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetTransaction();
                var noteUnproduceQty = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetUnproducedQty(silkWoProdNote, trans);
                model.NoteUnproducedQty = noteUnproduceQty;
                //水控备注
                model.WaterControlRemark = remarks;
                model.SilkWeightRange = silkWeight;
            }

            return model;
        }
        /// <summary>
        /// 获取绢丝重量范围
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual string GetSilkWeightRange(double id)
        {
            // Loads the note itself rather than taking a model, so it works when called alone. The
            // model may be null, in which case the weight part formats as empty.
            var model = this.Query<ProductionNote>()
                    .Where(p => p.Id == id)
                    .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            string silkWeight = "";
            // Stays 0 when no inspection event is found. If one is found, StandardRange may itself
            // be null.
            decimal? silkScope= 0.0m;
            // The inspection request is keyed only by production note id.
            ItemInspectionEvent qeEvent = new ItemInspectionEvent();
            qeEvent.ProductionNoteId = id;
            var itemEvent = AppRuntime.Service.Resolve<IItemInspection>().GetItemInspection(qeEvent);
            if (itemEvent != null)
            {
                silkScope = itemEvent.StandardRange;
            }
            // The "####.#" pattern keeps at most one decimal and drops a zero that is the only
            // digit. For example, 125.46 gives "125.5", and 0 or null gives "".
            var pan = string.Format("{0:####.#}", model?.SilkWeight);
            var jiannong = string.Format("{0:####.#}", silkScope);
            // Example: a weight of 125.46 and a range of 2.5 give "125.5±2.5", while a missing
            // weight gives "±2.5". The separator is always present, so the result is never empty.
            silkWeight = $"{pan}±{jiannong}";

            return silkWeight;
        }

        /// <summary>
        /// 根据生产批次获取关联工单的合同信息
        /// </summary>
        public virtual EntityList<LawnInfoViewModel> GetLawnInfos(double id)
        {
            // Returned as-is, and empty, when neither branch below applies.
            var lawnInfoList = new EntityList<LawnInfoViewModel>();
            var silkWOProdNote = this.Query<SilkWOProdNote>()
                  .Where(p => p.ProductionNoteId == id)
                  .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            // Contract lines come from twisting schedules for QS notes, and from grass-silk
            // schedules for every other process. Both branches apply only when the product's MRP
            // person code starts with "B". WorkOrder and Product are dereferenced
            // without null checks here. Any other case returns an empty list.
            if (silkWOProdNote != null && silkWOProdNote.PrimaryNameView == ProcessNameEnum.QS
                && silkWOProdNote.WorkOrder.Product.MrpPerson?.StartsWith("B") == true)
            {
                // Joins associated plans to twisting schedules of the link's work order. Each
                // row's Scheduling navigation then supplies the contract and lawn item fields.
                var datas = this.Query<AssociatedPlan>()
                             .RightJoin<TwistingScheduling>((x, y) => x.AssociatedId == y.Id)
                             .Where((x, y) => y.Process == SchedulingProcess.Twisting
                               && y.WorkOrderId == silkWOProdNote.WorkOrderId)
                             .ToList();
                // One view model per row, with no deduplication, so repeated rows give repeated
                // entries. Missing navigations leave fields null instead of skipping the row.
                datas.ForEach(t =>
                {
                    var lawnInfo = new LawnInfoViewModel();
                    lawnInfo.ContractNo = t.Scheduling?.ContractNo;
                    lawnInfo.CustomerName = t.Scheduling?.CustName;
                    lawnInfo.LawnModel = t.Scheduling?.IawnItem?.ProductType;
                    lawnInfo.ItemGroup = t.Scheduling?.IawnItem?.ItemGroup?.Name;
                    lawnInfo.ItemGroupCode = t.Scheduling?.IawnItem?.ItemGroup?.Code;
                    lawnInfo.ProductCode = t.Scheduling?.IawnItem?.Code;
                    lawnInfo.ProductName = t.Scheduling?.IawnItem?.Name;
                    lawnInfo.WeavingWay = t.Scheduling?.IawnItem?.WeavingWay;
                    lawnInfo.ExternalCode = t.Scheduling?.IawnItem?.ExternalCode;
                    lawnInfo.ExternalName = t.Scheduling?.IawnItem?.ExternalName;
                    lawnInfoList.Add(lawnInfo);
                });

            }
            else if (silkWOProdNote != null && silkWOProdNote.PrimaryNameView != ProcessNameEnum.QS
                && silkWOProdNote.WorkOrder.Product.MrpPerson?.StartsWith("B") == true)
            {
                // In this branch the grass-silk schedule rows of the work order carry the contract
                // fields directly, so no join is needed.
                var datas= this.Query<GrasssilkScheduling>()
                     .Where(p => p.Process == SchedulingProcess.GrassSilk && p.WorkOrderId == silkWOProdNote.WorkOrderId).ToList();
                datas.ForEach(t =>
                {
                    var lawnInfo = new LawnInfoViewModel();
                    lawnInfo.ContractNo = t.ContractNo;
                    lawnInfo.CustomerName = t.CustName;
                    lawnInfo.LawnModel = t.IawnItem?.ProductType;
                    lawnInfo.ItemGroup = t.IawnItem?.ItemGroup?.Name;
                    lawnInfo.ItemGroupCode = t.IawnItem?.ItemGroup?.Code;
                    lawnInfo.ProductCode = t.IawnItem?.Code;
                    lawnInfo.ProductName = t.IawnItem?.Name;
                    lawnInfo.WeavingWay = t.IawnItem?.WeavingWay;
                    lawnInfo.ExternalCode = t.IawnItem?.ExternalCode;
                    lawnInfo.ExternalName = t.IawnItem?.ExternalName;
                    lawnInfoList.Add(lawnInfo);
                });
            }
           

            return lawnInfoList;
        }

        /// <summary>
        /// 翘丝单获取绢丝数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual ProductionNote GetProductionNoteCurveSilkData(double id)
        {
            // Returns null when no note has this id, and the note unchanged when it has no silk
            // link.
            var model = this.Query<ProductionNote>()
                     .Where(p => p.Id == id)
                     .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            // Unlike the wire drawing method, the link is not eager-loaded. The work order is
            // queried separately below.
            var silkWOProdNote = this.Query<SilkWOProdNote>()
                     .Where(p => p.ProductionNoteId == id)
                     .FirstOrDefault();
            // Runs before any null check. When there is no link, 0 is passed as the work order id.
            var remarks = AppRuntime.Service.Resolve<SchedulingController>().GetGrasssilkSchedulingRemarks(silkWOProdNote?.WorkOrderId??0);
            // Nothing is filled unless both the note and its silk link exist.
            if (model != null && silkWOProdNote!=null)
            {
                var workOrder = this.Query<WorkOrder>()
                    .Where(p => p.Id == silkWOProdNote.WorkOrderId)
                    .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
                if (workOrder != null)
                {                    
                    // Weight range and unproduced quantity are computed only when the work order
                    // row is found.
                    string silkWeight = GetSilkWeightRange(id);                   
                    model.WorkOrderNo = workOrder.No;
                    model.ProductCode = workOrder.ProductCode;
                    model.ProductName = workOrder.ProductName;
                    model.SilkModel = workOrder.Product?.SpecificationModel;
                    model.Color = workOrder?.Product?.Color;
                    // FinishQty is copied here but not in the wire drawing method.
                    model.FinishQty = workOrder.FinishQty;
                    Transaction trans = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetTransaction();
                    var noteUnproduceQty = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetUnproducedQty(silkWOProdNote, trans);
                    model.NoteUnproducedQty = noteUnproduceQty;
                    model.WaterControlRemark = remarks;
                    model.SilkWeightRange = silkWeight;
                }
                // Runs even when the work order was not found. It tests the note's ProcessCode
                // string, whereas GetLawnInfos tests the link's PrimaryNameView enum.
                if (model.ProcessCode == "QS")
                {
                    // getSpinPlateInfo reloads the note and its latest spin plate record by id.
                    var spininfo = getSpinPlateInfo(id);
                    model.SpinPlateTime = spininfo.SpinPlateTime;
                    model.SpinPlateOver = spininfo.SpinPlateOver;
                }
            }

            return model;
        }
        /// <summary>
        /// 获取纱锭机吊锭时间信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual SpinPlateInfo getSpinPlateInfo(double id)
        {
            // Returned with default values when the note has no spin plate record. SpinPlateOver
            // is only ever set to "1" in this method, never cleared.
            SpinPlateInfo SpinPlateInfo = new SpinPlateInfo();
           var  model = this.Query<ProductionNote>()
                     .Where(p => p.Id == id)
                     .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            // The most recently updated spin plate record of the note gives the reference time.
            var productNote = this.Query<ProductSpinPlate>()
                    .Where(p => p.ProductionNoteId == id).OrderByDescending(p => p.UpdateDate)
                    .FirstOrDefault();
            if (productNote != null)
            {
                bool lifu = false;
                SpinPlateInfo.SpinPlateTime = productNote.UpdateDate;
                //调用纱锭配置
                var config = CYVIVO.Common.Configs.ConfigService.GetConfig<QsWarnAlertConfigValue>(new QsWarnAlertConfig(), typeof(SilkWOProdNote));
                // Both configs are read with the SilkWOProdNote type. QsWarnAlertConfigValue holds
                // the hour limits GaoMiHour and PuTongHour, and ColdWindMachineConfigValue holds a
                // MachineCode list.
                var maxtime = CYVIVO.Common.Configs.ConfigService.GetConfig<ColdWindMachineConfigValue>(new ColdWindMachineConfig(), typeof(SilkWOProdNote));
                if (config != null)
                {
                    // Whole hours since the spin plate time, truncated by the int cast. For
                    // example, 2.9 hours becomes 2.
                    var total = (int)(System.DateTime.Now - Convert.ToDateTime(SpinPlateInfo.SpinPlateTime)).TotalHours;

                    // If the machine config is missing or its list is "", lifu stays false and the
                    // PuTongHour limit applies.
                    if (maxtime != null && maxtime.MachineCode != "")
                    {
                        //替换全角尺寸逗号为半角
                        string materialAttrVal = maxtime.MachineCode.Replace("，", ",");
                        //比如：冷风机1，冷风机2
                        var materialSpanCodes = materialAttrVal.Split(',').ToList();
                        // Match is exact and case-sensitive after splitting. Spaces next to commas
                        // are not trimmed, so "A, B" holds " B" rather than "B".
                        if (materialSpanCodes.Contains(model.MachineCode))
                        {
                            lifu = true;
                        }
                    }

                    // The comparison is strict. With GaoMiHour 48, 49 elapsed hours set "1" and 48
                    // do not. A null or zero limit turns the check off.
                    if (lifu && config.GaoMiHour.HasValue && Convert.ToDecimal(config.GaoMiHour) > 0 && total > Convert.ToDecimal(config.GaoMiHour))
                    {
                        SpinPlateInfo.SpinPlateOver = "1";
                    }
                    // Only one of the two checks can apply, because they test lifu oppositely. A
                    // non-listed machine is compared against PuTongHour.
                    if (!lifu && config.PuTongHour.HasValue && Convert.ToDecimal(config.PuTongHour) > 0 && total > Convert.ToDecimal(config.PuTongHour))
                    {
                        SpinPlateInfo.SpinPlateOver = "1";
                    }
                }
            }
            return SpinPlateInfo;
        }

        /// <summary>
        /// 环锭单获取绢丝数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual ProductionNote GetProductionNoteRingSpinningData(double id)
        {
            // Returns null when no note has this id, and the note unchanged when it has no link or
            // work order.
            var model = this.Query<ProductionNote>()
                     .Where(p => p.Id == id)
                     .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            var silkWOProdNote = this.Query<SilkWOProdNote>()
                     .Where(p => p.ProductionNoteId == id)
                     .FirstOrDefault();
            // The link is read without eager loading, so the work order is loaded by id below.
            if (model != null && silkWOProdNote !=null) {
                var workOrder = this.Query<WorkOrder>()
                   .Where(p => p.Id == silkWOProdNote.WorkOrderId)
                   .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
                if (workOrder != null)
                {
                    // Computed before the other fields are copied. It queries the note and
                    // inspection data again by id.
                    string silkWeight = GetSilkWeightRange(id);
                    model.WorkOrderNo = workOrder.No;
                    model.ProductCode = workOrder.ProductCode;
                    model.ProductName = workOrder.ProductName;
                    model.SilkModel = workOrder.Product?.SpecificationModel;
                    model.FinishQty = workOrder.FinishQty;

                    //若生产批次上没有关联纱锭记录，则根据工单号去纱锭工单里抓取锭号机台名称
                    var machineName = GetWireMachineName(workOrder.No);
                    // GetWireMachineName always adds both keys. The name is "" when the query
                    // finds no row.
                    model.WireMachineName = machineName["WireMachineName"].ToString();
                    //绢丝备注
                    double lsWoId =Extension_Number.ToDouble(machineName["LsWoId"]);
                    // LsWoId is the work order of a silk note whose associated plan points to a
                    // grass-silk schedule of this work order. It is 0 when no row matched.
                    var remarks = AppRuntime.Service.Resolve<SchedulingController>().GetGrasssilkSchedulingRemarks(lsWoId);
                    model.WaterControlRemark = remarks;
                    model.SilkWeightRange = silkWeight;
                }
            }

            return model;
        }
        /// <summary>
        /// 根据工单号获取绢丝机台
        /// </summary>
        /// <param name="WorkNo"></param>
        /// <returns></returns>
        public virtual Dictionary<string, object> GetWireMachineName(string WorkNo)
        {
            // Both keys are always added, even when no row is found.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            string machine = "";
            double ls = 0;
            // Walks from production notes through the silk link, machine, note work order w and
            // associated plan to the grass-silk schedule and its work order sw. WHERE conditions
            // on cs and sw drop rows the left joins left unmatched. Single quotes in WorkNo are
            // doubled.
            string strSql = $@"SELECT distinct 
                                sw.ID as wid,pno.MACHINE_ID as mid,
                                r.CODE as mcode,r.NAME as mname,w.ID as woid                        
                           FROM PROD_NOTE_ORDER pno     
                      LEFT JOIN SILK_PROD_NOTE spn on pno.ID=spn.PRODUCTION_NOTE_ID 
                      LEFT JOIN RES_WIP_SCHE r on r.ID=pno.MACHINE_ID
                      LEFT JOIN WO w on w.ID=spn.WORK_ORDER_ID
                      LEFT JOIN ZENNOTIA_ASSOCIATED_PLAN cap on cap.ORDER_NO=w.NO
                      LEFT JOIN ZENNOTIA_SCHEDULING cs on cs.ID=cap.ASSOCIATED_ID
                      LEFT JOIN WO sw on sw.ID=cs.WORK_ORDER_ID
                     WHERE cs.PROCESS={(int)SchedulingProcess.GrassSilk} 
                       AND sw.IS_PHANTOM=0 AND pno.IS_PHANTOM=0 
	                   AND sw.INV_ORG_ID={AppRuntime.InvOrg} AND pno.INV_ORG_ID={AppRuntime.InvOrg}
                       AND sw.NO='" + WorkNo?.Replace("'", "''") + "'";

            // Opens the "MES" connection, which the using block disposes after the query.
            using (IDbAccesser db = DbAccesserFactory.Create("MES"))
            {
                DataTable dt = db.ExecuteDataTable(strSql);
                // Only the first row is read. DISTINCT with no ORDER BY does not fix which row
                // that is.
                if (dt.Rows.Count > 0)
                {
                    // A DBNull column turns into "" through ToString, so a missing machine name
                    // gives an empty string.
                    machine = dt.Rows[0]["mname"].ToString();
                    ls = Extension_Number.ToDouble(dt.Rows[0]["woid"]);
                }
            }

            dic.Add("WireMachineName", machine);
            dic.Add("LsWoId", ls);
            return dic;
        }
        /// <summary>
        /// Runs the same query as GetWireMachineName but filters on sw.ID instead of sw.NO. It
        /// returns the same two keys.
        /// </summary>
        public virtual Dictionary<string, object> GetWireProductionNote(double WorkOrderId)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            string machine = "";
            double ls = 0;
            string strSql = $@"SELECT distinct 
                                sw.ID as wid,pno.MACHINE_ID as mid,
                                r.CODE as mcode,r.NAME as mname,w.ID as woid                        
                           FROM PROD_NOTE_ORDER pno     
                      LEFT JOIN SILK_PROD_NOTE spn on pno.ID=spn.PRODUCTION_NOTE_ID 
                      LEFT JOIN RES_WIP_SCHE r on r.ID=pno.MACHINE_ID
                      LEFT JOIN WO w on w.ID=spn.WORK_ORDER_ID
                      LEFT JOIN ZENNOTIA_ASSOCIATED_PLAN cap on cap.ORDER_NO=w.NO
                      LEFT JOIN ZENNOTIA_SCHEDULING cs on cs.ID=cap.ASSOCIATED_ID
                      LEFT JOIN WO sw on sw.ID=cs.WORK_ORDER_ID
                     WHERE cs.PROCESS={(int)SchedulingProcess.GrassSilk} 
                       AND sw.IS_PHANTOM=0 AND pno.IS_PHANTOM=0 
	                   AND sw.INV_ORG_ID={AppRuntime.InvOrg} AND pno.INV_ORG_ID={AppRuntime.InvOrg}
                       AND sw.ID="+ WorkOrderId.ToString();

            // Opens its own "MES" connection, disposed at the end of the using block.
            using (IDbAccesser db = DbAccesserFactory.Create("MES"))
            {
                DataTable dt = db.ExecuteDataTable(strSql);
                // As in GetWireMachineName, only the first row of an unordered DISTINCT result is
                // used. Both values keep their defaults when no row matches.
                if (dt.Rows.Count > 0)
                {
                    machine = dt.Rows[0]["mname"].ToString();
                    ls = Extension_Number.ToDouble(dt.Rows[0]["woid"]);
                }
            }

            dic.Add("WireMachineName", machine);
            dic.Add("LsWoId", ls);
            return dic;
        }
        /// <summary>
        /// 勾毛卡单-获取绢丝数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual ProductionNote GetProductionNoteKdkWeaveData(double id)
        {
            // Copies only number, product code, name, model and colour from the eager-loaded link.
            // No weight range, remarks or quantities are computed.
            var model = this.Query<ProductionNote>()
                     .Where(p => p.Id == id)
                     .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            var silkWOProdNote = this.Query<SilkWOProdNote>()
                     .Where(p => p.ProductionNoteId == id)
                     .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            if (model != null)
            {
                model.WorkOrderNo = silkWOProdNote?.WorkOrder?.No;
                model.ProductCode = silkWOProdNote?.WorkOrder?.Product?.Code;
                model.ProductName = silkWOProdNote?.WorkOrder?.Product?.Name;
                model.ProductModel = silkWOProdNote?.WorkOrder?.Product?.SpecificationModel;
                model.Color = silkWOProdNote?.WorkOrder?.Product?.Color;
            }

            return model;
        }
        /// <summary>
        /// 勾毛卡单-勾毛-热定型 毛条获取数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual ProductionNote GetProductionNoteKdkHeatTreatData(double id)
        {
            // Same as the weave method but without Color. It returns null when the note is missing
            // and leaves fields null when there is no link.
            var model = this.Query<ProductionNote>()
                     .Where(p => p.Id == id)
                     .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            var silkWOProdNote = this.Query<SilkWOProdNote>()
                     .Where(p => p.ProductionNoteId == id)
                     .FirstOrDefault(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            if (model != null)
            {
                model.WorkOrderNo = silkWOProdNote?.WorkOrder?.No;
                model.ProductCode = silkWOProdNote?.WorkOrder?.Product?.Code;
                model.ProductName = silkWOProdNote?.WorkOrder?.Product?.Name;
                model.ProductModel = silkWOProdNote?.WorkOrder?.Product?.SpecificationModel;
            }
            return model;
        }
    }

}
