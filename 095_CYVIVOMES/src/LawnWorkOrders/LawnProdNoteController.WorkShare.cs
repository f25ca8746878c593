/*
 * Builds work-share records from a production note and serves lookups around it. CreateWorkShare
 * and CreateHybridWorkShare both take the note's linked lawn work orders and keep only BOM
 * components whose item group is S000003 or S000008. They then write a HybridWorkShare for each
 * over-production number, component and lot, with WorkShareDetail rows per work order under it.
 * CreateWorkShare creates or updates these records through CreateWorkShareData and recomputes
 * quantities each run, while CreateHybridWorkShare only acts when no share exists yet for the
 * note's over-production number. The remaining methods fetch a note's work order, a sibling work
 * order's silk name, production details, note volumes and print templates.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.LawnProdNotes;
using CYVIVO.Items;
using CYVIVO.Items.ItemGroups;
using CYVIVO.MES.Configs;
using CYVIVO.MES.HybridWorkShares;
using CYVIVO.MES.HybridWorkShares.Enum;
using CYVIVO.MES.LawnWorkOrders.Configs;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.SilkWorkOrders.Configs;
using CYVIVO.MES.WorkOrders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.LawnWorkOrders
{
    public partial class LawnProdNoteController : DomainController, ILawnProdNote
    {
        /// <summary>
        /// 创建工单份额
        /// </summary>
        /// <param name="productionNote"></param>
        public virtual void CreateWorkShare(ProductionNote productionNote)
        {
            // 根据生产通知单查找工单
            var prodNotes = this.Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == productionNote.Id).ToList();
            // A note with no linked LawnWOProdNote rows stops the run here, before any share is
            // read or saved.
            if (prodNotes == null || prodNotes.Count == 0)
            {
                throw new ValidationException("生产通知单[{0}]找不到工单".L10nFormat(productionNote.No));
            }
            //工单Id
            List<double> lawnWorkOrderIdList = prodNotes.Where(p => p.LawnWorkOrderId > 0).Select(p => p.LawnWorkOrderId).Distinct().ToList();
            //根据工单查找组件
            var bomList = this.Query<WorkOrderBom>().Join<Item>((a, b) => a.ItemId == b.Id).Join<Item, ItemGroup>((b, c) => b.ItemGroupId == c.Id && (c.Code == "S000003" || c.Code == "S000008")).Where(p => lawnWorkOrderIdList.Contains(p.WorkOrderId)).ToList();
            // This query joins Item and ItemGroup, so only components in item groups S000003 and
            // S000008 count here.
            if (bomList.Count == 0)
            {
                // Throws when none of the note's work orders has a component in those two groups;
                // nothing has been written at this point.
                throw new ValidationException("查询不到物料组为[S000003]或者[S000008]的组件".L10N());
            }
            //组件物料 Id
            List<double> bomItemIdList = bomList.Select(p => p.ItemId).Distinct().ToList();
            //组件批号信息
            var bomProdNoteBatchList = this.Query<ProductNoteBatch>().Where(p => p.ProductionNoteId == productionNote.Id && bomItemIdList.Contains(p.ItemId)).ToList();
            // Holds over-production numbers generated during this call, keyed by work order id, so
            // several components of one work order share a single new number; the map lives only
            // for this call.
            var newOverProductionNoMap = new Dictionary<double, string>();
            //循环工单组件，考虑存在物料不同，但是原材料批次相同
            foreach (var woBom in bomList)
            {
                //超产条码
                string no = "";
                //通过工单查找排产，超产条码取排产的超产条码，没有就新生成
                var scheduling = this.Query<Scheduling>().Where(p => p.Process == SchedulingProcess.Tufting && p.WorkOrderId == woBom.WorkOrderId).FirstOrDefault();
                // Every component needs a tufting scheduling for its own work order, and the first
                // component without one throws.
                if (scheduling == null)
                {
                    throw new ValidationException("查询不到簇绒排产".L10N());
                }
                //超产条码
                if (scheduling.OverProductionNo.IsNullOrEmpty())
                {
                    // Example: work order 10 has components A and B and its scheduling has no
                    // number; A draws one via GetOverProductionNo(1) and stores it, then B finds
                    // it in the map and reuses it.
                    if (!newOverProductionNoMap.TryGetValue(woBom.WorkOrderId, out no))
                    {
                        // Asks for one code and takes the first element of the returned list.
                        var codeList = GetOverProductionNo(1);
                        no = codeList[0];
                        newOverProductionNoMap[woBom.WorkOrderId] = no;
                    }

                }
                else
                {
                    // A number already on the scheduling always wins and the map is not consulted.
                    no = scheduling.OverProductionNo;
                }
                //处理一下组件数据（合并（ItemId,Lot)相同的数据）
                var bomProdNoteBatch = bomProdNoteBatchList.Where(x => x.ItemId == woBom.ItemId).GroupBy(x => (x.ItemId, x.Lot));
                //组件需求总数,给Item的Properties赋值
                var totalRequireQty = bomList.Where(p => p.ItemId == woBom.ItemId).Sum(p => p.RequireQty);
                // bomProdNoteBatch groups only this component's batches on the note. So each
                // component gets one share per distinct (ItemId, Lot)
                // pair of its own lots.
                if (bomProdNoteBatch.Count() == 0)
                {
                    // No lot is recorded on the note for this component, so a single share is
                    // written with an empty batch number.
                    CreateWorkShareData(productionNote, woBom, "", totalRequireQty, no);
                }
                else
                {
                    // bomList can list the same item under several work orders, and
                    // totalRequireQty sums all of them. Example: item X needs 30 in work order 1
                    // and 70 in work order 2, so each lot of X is written with a total of 100 for
                    // both work orders.
                    foreach (var item in bomProdNoteBatch)
                    {
                        //批号
                        string strBatchNo = item.Key.Lot;
                        CreateWorkShareData(productionNote, woBom, strBatchNo, totalRequireQty, no);
                    }
                }
            }
        }

        /// <summary>
        /// Creates or updates the share keyed by over-production number, item and batch, setting
        /// its RequireQty to the component total. It then creates or updates the matching detail
        /// for this note and work order, deriving plan area and required quantity from the work
        /// order's production details.
        /// </summary>
        private void CreateWorkShareData(ProductionNote productionNote, WorkOrderBom woBom, string strBatchNo, decimal totalRequireQty, string overProductionNo)
        {
            // Receives the id of the share found or created below, so the detail can point to it.
            double hybridWorkShareId = 0;
            // The lookup key ignores the work order, so components of different work orders that
            // share a number, item and lot land on one share.
            var hybridWorkShare = this.Query<HybridWorkShare>().Where(p => p.OverProductionNo == overProductionNo && p.ItemId == woBom.ItemId && p.BatchNo == strBatchNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (hybridWorkShare == null)
            {
                var createEntity = new HybridWorkShare();
                createEntity.GenerateId();
                createEntity.OverProductionNo = overProductionNo;
                createEntity.ItemId = woBom.ItemId;
                createEntity.BatchNo = strBatchNo;
                createEntity.RequireQty = totalRequireQty;
                createEntity.WorkShareState = WorkShareState.New;
                createEntity.ApprovalState = ApprovalState.PendingReview;
                //直接保存
                RepositoryFactory.Save(createEntity);
                // The id comes from GenerateId above and is what a newly created detail stores as
                // HybridWorkShareId.
                hybridWorkShareId = createEntity.Id;
            }
            else
            {
                // For an existing share only RequireQty is overwritten; its work-share and
                // approval states stay as they were.
                hybridWorkShare.RequireQty = totalRequireQty;
                RepositoryFactory.Save(hybridWorkShare);
                hybridWorkShareId = hybridWorkShare.Id;
            }

            // Both sums stay 0 when the work order has no production details.
            decimal sumArea = 0;
            decimal sumRequireQty = 0;
            //工单明细
            var prodWoDetailList = this.Query<ProductionWorkOrderDtl>().Where(n => n.WorkOrder.Id == woBom.WorkOrderId).ToList(new EagerLoadOptions().LoadWithViewProperty());

            // sumArea accumulates every detail's Area, but sumRequireQty is reassigned on each
            // pass, so only the last detail's OrderArea counts. Example: areas 20 and 30, last
            // OrderArea 100, component RequireQty 40 gives sumArea 50 and sumRequireQty 50/100*40
            // = 20. A zero OrderArea throws DivideByZeroException under decimal division.
            foreach (var prodWoDetail in prodWoDetailList)
            {
                //订单面积累计
                sumArea += prodWoDetail.Area;
                //需求数量累计=（当前面积累计/订单面积）*需求总数 
                sumRequireQty = (sumArea / prodWoDetail.OrderArea) * woBom.RequireQty;
            }
            // The key adds note No and work order to the share's key, so running again for the
            // same note updates this row instead of adding another.
            var workshareDetail = this.Query<WorkShareDetail>().Where(p => p.OverProductionNo == overProductionNo && p.ProductionNote.No == productionNote.No && p.WorkOrderId == woBom.WorkOrderId && p.ItemId == woBom.ItemId && p.BatchNo == strBatchNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (workshareDetail == null)
            {
                // On create the detail is linked to its share by id and starts with ShareQty 0.
                var createEntity = new WorkShareDetail();
                createEntity.GenerateId();
                createEntity.HybridWorkShareId = hybridWorkShareId;
                //跳过状态检查
                createEntity.PersistenceStatus = PersistenceStatus.New;
                createEntity.OverProductionNo = overProductionNo;
                createEntity.ItemId = woBom.ItemId;
                createEntity.ProductionNoteId = productionNote.Id;
                createEntity.WorkOrderId = woBom.WorkOrderId;
                createEntity.BatchNo = strBatchNo;
                createEntity.PlanArea = sumArea;
                createEntity.RequireQty = sumRequireQty;
                //需求比（占比）= 累计需求数量 / 需求总数
                if (totalRequireQty > 0)
                    createEntity.RequireQtyPer = Math.Round(createEntity.RequireQty / totalRequireQty, 3);
                // The ratio above is set only when the total is positive, e.g. 20 / 100 = 0.2;
                // with a total of 0 it keeps its default.
                createEntity.ShareQty = 0;
                //直接保存
                RepositoryFactory.Save(createEntity);
            }
            else
            {
                // The update branch refreshes area, quantity and ratio but leaves ShareQty and the
                // share link untouched.
                workshareDetail.PlanArea = sumArea;
                workshareDetail.RequireQty = sumRequireQty;
                //需求比（占比）= 累计需求数量 / 需求总数
                if (totalRequireQty > 0)
                    workshareDetail.RequireQtyPer = Math.Round(workshareDetail.RequireQty / totalRequireQty, 3);
                //直接保存
                RepositoryFactory.Save(workshareDetail);
            }
        }

        /// <summary>
        /// 创建混合工单份额
        /// </summary>
        /// <param name="productionNote"></param>
        public virtual void CreateHybridWorkShare(ProductionNote productionNote)
        {
            #region 校验
            //1.校验生产通知单对应的超产条码不为空
            //2.生产通知单工序是簇绒工序

            if (productionNote == null || productionNote.OverProductionNo.IsNullOrEmpty() || productionNote.ProcessName != "簇绒")
            {

                // Returns silently, saving nothing, for a null note, a note without an
                // over-production number, or any process name other than the fixed one.
                return;
            }
            #endregion

            #region 检验WorkShare是否存在工单份额
            //创建工单份额明细集合
            EntityList<WorkShareDetail> workShareDetailList = new EntityList<WorkShareDetail>();

            // Existence is checked by over-production number alone, so any existing share skips
            // all creation; this method never updates records.
            EntityList<HybridWorkShare> hybridWorkShares = this.Query<HybridWorkShare>().Where(p => p.OverProductionNo == productionNote.OverProductionNo).ToList();

            // Shares are built only on this first pass, when none exists yet for the number.
            if (hybridWorkShares.Count == 0)
            {
                //获取生产通知单工单
                var prodNotes = this.Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == productionNote.Id).ToList();

                //工单Id
                List<double> lawnWorkOrderIdList = prodNotes.Where(p => p.LawnWorkOrderId > 0).Select(p => p.LawnWorkOrderId).Distinct().ToList();

                // Same component filter as CreateWorkShare, but an empty result here ends the
                // method without an error.
                var bomList = this.Query<WorkOrderBom>()
                    .Join<Item>((a, b) => a.ItemId == b.Id)
                    .Join<Item, ItemGroup>((b, c) => b.ItemGroupId == c.Id && (c.Code == "S000003" || c.Code == "S000008"))
                    .Where(p => lawnWorkOrderIdList.Contains(p.WorkOrderId)).ToList();
                // Like CreateWorkShare, this method limits components to item groups S000003 and
                // S000008.
                if (bomList.Count > 0)
                {
                    //生产通知单批次
                    var lawnBatch = this.Query<ProductNoteBatch>().Where(p => p.ProductionNoteId == productionNote.Id).ToList();

                    //循环工单组件，考虑存在物料不同，但是原材料批次相同
                    foreach (var woBom in bomList)
                    {
                        //根据物料Id获取生产通知单批次
                        var lawnProdBatches = lawnBatch.Where(p => p.ItemId == woBom.ItemId).ToList();
                        // Lots are grouped per (ItemId, Lot), so duplicate batch rows for one lot
                        // yield one detail per work order.
                        if (lawnProdBatches.Count > 0)
                        {
                            //处理一下组件数据（合并（ItemId,Lot)相同的数据）
                            var groupBatch = lawnProdBatches.GroupBy(x => (x.ItemId, x.Lot));
                            //循环每个组件，创建工单份额明细
                            foreach (var item in groupBatch)
                            {

                                // Details made here carry no area, quantity, ratio or
                                // HybridWorkShareId; they are tied to a share only by being added
                                // to its detail list below.
                                var createEntity = new WorkShareDetail();
                                createEntity.GenerateId();
                                createEntity.PersistenceStatus = PersistenceStatus.New;
                                createEntity.OverProductionNo = productionNote.OverProductionNo;
                                createEntity.ItemId = woBom.ItemId;
                                createEntity.ProductionNoteId = productionNote.Id;
                                createEntity.WorkOrderId = woBom.WorkOrderId;
                                createEntity.BatchNo = item.Key.Lot;
                                //添加工单份额明细
                                workShareDetailList.Add(createEntity);
                            }
                        }
                        else
                        {
                            // Without a lot on the note, BatchNo is left unset, so such details
                            // group together by item alone.
                            var createEntity = new WorkShareDetail();
                            createEntity.GenerateId();
                            //跳过状态检查
                            createEntity.PersistenceStatus = PersistenceStatus.New;
                            createEntity.OverProductionNo = productionNote.OverProductionNo;
                            createEntity.ItemId = woBom.ItemId;
                            createEntity.ProductionNoteId = productionNote.Id;
                            createEntity.WorkOrderId = woBom.WorkOrderId;
                            //添加工单份额明细
                            workShareDetailList.Add(createEntity);
                        }

                    }

                    //按组件和批次创建工单份额，明细随份额保存
                    foreach (var group in workShareDetailList.GroupBy(p => (p.ItemId, p.BatchNo)))
                    {
                        // Groups across all work orders, so one share collects every work order's
                        // detail for the same component and lot; RequireQty is not set on the
                        // share here.
                        var hybridWorkShare = new HybridWorkShare { OverProductionNo = productionNote.OverProductionNo, ItemId = group.Key.ItemId, BatchNo = group.Key.BatchNo, WorkShareState = WorkShareState.New, ApprovalState = ApprovalState.PendingReview };
                        hybridWorkShare.WorkShareDetailList.AddRange(group);
                        RepositoryFactory.Save(hybridWorkShare);
                    }
                }
            }

            #endregion
        }


        /// <summary>
        /// Returns the work order behind one LawnWOProdNote linked to the note, or null when there
        /// is no link or no matching work order.
        /// </summary>
        public virtual WorkOrder GetSupermarketGrassNoteWorkOrder(double productionNoteId)
        {
            WorkOrder workOrder = null;
            var lawnWOProdNote = this.Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == productionNoteId).FirstOrDefault();
            if (lawnWOProdNote != null)
            {
                workOrder = this.Query<WorkOrder>().Where(p => p.Id == lawnWOProdNote.LawnWorkOrderId).FirstOrDefault();
            }

            return workOrder;
        }

        /// <summary>
        /// 超市面巡检单巡检
        /// </summary>
        /// <param name="workOrder"></param>
        /// <returns></returns>
        public virtual string GetMarketPatrolInspBillSilkName(WorkOrder workOrder)
        {
            // A null workOrder throws NullReferenceException here.
            var workOrderId = workOrder.Id;
            var mrp = "A02";
            var no = workOrder.SaleOrderNo;
            var lineNo = workOrder.SaleOrderLineNo;
            // Looks for another work order on the same sale order and line whose MRP is "A02",
            // excluding the one passed in; its SilkName is returned, otherwise null.
            WorkOrder tmpWorkOrder = Query<WorkOrder>().Where(p => p.SaleOrderNo == no && p.SaleOrderLineNo == lineNo && p.MRP == mrp && p.Id != workOrderId).FirstOrDefault();
            if (tmpWorkOrder != null)
            {
                return tmpWorkOrder.SilkName;
            }
            return null;
        }

        public virtual EntityList<ProductionWorkOrderDtl> GetProductionWorkOrderDtlByNoteId(double id)
        {
            // Walks from the note's ProductNoteVolume rows to their ProductionVolume and then to
            // the production work-order details that reference it.
            var query = this.Query<ProductionWorkOrderDtl>()
                           .Join<ProductionVolume>((p, v) => p.ProductionVolumeId == v.Id).Join<ProductionVolume, ProductNoteVolume>((v, nv) => v.Id == nv.ProductionVolumeId)
                           .Where<ProductNoteVolume>((p, nv) => nv.ProdNoteId == id);
            // View properties are eagerly loaded for the returned details.
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<ProductNoteVolume> GetProductNoteVolume(List<double> ids)
        {
            // SplitContains hands subsets of the ids to the lambda, and each call loads the
            // volumes whose Id is in that subset.
            return ids.SplitContains((splitIds) =>
            {
                var options = new EagerLoadOptions().LoadWithViewProperty();
                // Also eagerly loads each volume's ProdNote reference, beyond the view properties.
                options.LoadWith(ProductNoteVolume.ProdNoteProperty);
                return this.Query<ProductNoteVolume>().Where(p => splitIds.Contains(p.Id)).ToList(null, options);
            });
        }

        public virtual EntityList<LawnFacProdNote> GetLawnFacProdNoteByIds(List<double> ids)
        {
            return ids.SplitContains((splitIds) =>
            {
                //开启继承字段加载
                var options = new EagerLoadOptions().LoadWithViewProperty();
                // Loads lawn factory notes for each id subset with view properties included.
                return this.Query<LawnFacProdNote>().Where(p => splitIds.Contains(p.Id)).ToList(null, options);
            });
        }

        public virtual EntityList<ProductionNote> GetProductNote(double id)
        {
            //开启继承字段加载
            var options = new EagerLoadOptions().LoadWithViewProperty();
            // Returns a list holding the note with this id, or an empty list if none matches.
            return this.Query<ProductionNote>().Where(p => p.Id == id).ToList(null, options);
        }

        /// <summary>
        /// 苏市草标签模板
        /// </summary>
        /// <returns></returns>
        public virtual PrintTemplate GetProdNoteVolumePrintTemplate()
        {
            // Reads the label generation config registered for LawnFacProdNote and throws when it
            // or its bag template is missing.
            LabelGenerationConfigValue lawnWorkOrdLabelGenConfig = ConfigService.GetConfig(new LabelGenerationConfig(), typeof(LawnFacProdNote));
            if (lawnWorkOrdLabelGenConfig == null || lawnWorkOrdLabelGenConfig.LabelBagTemplate == null)
                throw new ValidationException("未配置标签袋打印模板。".L10N());

            return lawnWorkOrdLabelGenConfig.LabelBagTemplate;
        }


        /// <summary>
        /// 苏市草标签模板
        /// </summary>
        /// <returns></returns>
        public virtual PrintTemplate GetBagTemplate()
        {
            // Matches by a fixed file name and returns null when no template has it, unlike the
            // config-based getter above, which throws.
            return this.Query<PrintTemplate>().Where(p => p.FileName == "超市草标签袋.siedev").FirstOrDefault();
        }

        /// <summary>
        /// 花版签标签模板
        /// </summary>
        /// <returns></returns>
        public virtual PrintTemplate GetPatternGrassNoteLabelConfig()
        {
            // Reads the pattern label config registered for SilkWOProdNote; a template with Id of
            // zero or less also counts as not configured.
            PatternGrassNoteLabelConfigValue patternGrassNoteLabelConfig = ConfigService.GetConfig(new PatternGrassNoteLabelConfig(), typeof(SilkWOProdNote));
            if (patternGrassNoteLabelConfig == null || patternGrassNoteLabelConfig.PatternGrassTemplate == null || patternGrassNoteLabelConfig.PatternGrassTemplate.Id <= 0)
            {
                // Uses the same message text as the bag template check in
                // GetProdNoteVolumePrintTemplate.
                throw new ValidationException("未配置标签袋打印模板。".L10N());
            }

            return patternGrassNoteLabelConfig.PatternGrassTemplate;
        }
    }
}
