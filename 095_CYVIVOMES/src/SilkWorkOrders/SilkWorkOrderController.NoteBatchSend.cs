/*
 * Releases a batch of silk production notes to the shop floor in three stages. First, every note
 * is validated up front, and any rule failure stops the whole batch. Second, inside one MES
 * transaction scope, each note is marked as sent and the follow-on records for its work order are
 * produced: a fixture demand, dispatch tasks, the silk work order's machine and market flags, a
 * material stock plan and the work order's state. Third, after the scope, a grass silk summary is
 * saved for each note whose process is 溶纱.
 */
using SaleOrder = CYVIVO.SO.SaleOrders.SaleOrder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.GrassSilkSummarys;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WorkOrders._Routing_;
using CYVIVO.Core;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.EventMessages.MES.DispatchTasks;
using CYVIVO.Fixtures.FixtureDemands;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.SO.SaleOrders;
using CYVIVO.Tech.Routings;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.WMS.Shipment.Shipment.SaleOutSO;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController : DomainController
    {

        /// <summary>
        /// noteIds may come from any selection; every id must resolve to a note in state ToBeSend
        /// with a machine and a process. All notes must share that one process, and each note needs
        /// a SilkWOProdNote link to a work order that has SAP routing rows.
        /// </summary>
        public virtual void SendSilkProductionNotes(List<double> noteIds)
        {
            // Loaded with view properties because the later steps read the navigations Process and
            // Machine directly from each note.
            var notes = Query<ProductionNote>().Where(p => noteIds.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            List<ProductionNote> productionNotes;
            if (notes.Count <= 0)
                throw new ValidationException("没有找到生产通知单".L10N());
            // Rejects the whole batch if any note is not in ToBeSend, so a note that was already
            // sent cannot be sent twice; the message lists every offending note number.
            var abNormalNotes = notes.Where(p =>!(p.State == ProdNoteState.ToBeSend)).ToList();
            if (abNormalNotes.Count > 0)
            {
                var returnStr = string.Join(",", abNormalNotes.Select(p => p.No).ToList());
                throw new ValidationException("以下通知单【{0}】不是【待下发】状态，不能下发".L10nFormat(returnStr));
            }
            productionNotes = notes.Where(p =>!p.MachineId.HasValue || p.MachineId <= 0).ToList();
            if (productionNotes.Count > 0)
            {
                var returnStr = string.Join(",", productionNotes.Select(p => p.No).ToList());
                throw new ValidationException("以下通知单【{0}】没有【机台号】，不能下发".L10nFormat(returnStr));
            }
            //工序非必须填，如果下发时，工序为空，则报错
            productionNotes = notes.Where(p => !p.ProcessId.HasValue || p.ProcessId <= 0).ToList();
            if (productionNotes.Count > 0)
            {
                var returnStr = string.Join(",", productionNotes.Select(p => p.No).ToList());
                throw new ValidationException("以下通知单【{0}】没有关联工序，不能下发".L10nFormat(returnStr));
            }
            // Notes are grouped by ProcessId, and more than one group means mixed processes.
            // Example: ProcessIds 5, 5, 7 give two groups, so the batch is refused.
            var processNames = notes.GroupBy(p => p.ProcessId);
            if (processNames.Count() > 1)
                throw new ValidationException("所选的通知单的工序不一致，不能下发".L10N());
            // These note-to-work-order rows are reused inside the loop and again in the summary
            // loop, where each note looks up its own work order.
            var workOrderNotes = Query<SilkWOProdNote>().Where(p => noteIds.Contains(p.ProductionNoteId)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            if (workOrderNotes.Count <= 0)
                throw new ValidationException("没有找到生产通知单与工单的对应关系".L10N());
            //找sap属性
            List<double> workOrderIds = workOrderNotes.Select(p => p.WorkOrderId).Distinct().ToList();
            // The lambda queries SapWorkOrdersRouting for a subset of the distinct work order ids
            // and keeps only the ids that have routing rows.
            var sapRoutings = workOrderIds.SplitContains((splitWoIds) =>
            {
                return Query<SapWorkOrdersRouting>()
                               .Where(p=> splitWoIds.Contains(p.WorkOrderId))
                               .Select(p => p.WorkOrderId).Distinct().ToList();
            });
            var sapRoutingWoIds = sapRoutings.Select(p => p.WorkOrderId).Distinct().ToList();
            // Any note whose work order has no SAP routing is reported by its note number, and
            // nothing is written for the batch.
            var noSapWos = workOrderNotes.Where(p => !sapRoutingWoIds.Contains(p.WorkOrderId)).Select(p => p.ProductNoteNo).Distinct().ToList();
            if (noSapWos.Count > 0)
                throw new ValidationException("生产通知单[{0}],SAP工单与工序清单为空，不允许下发。".L10nFormat(string.Join(",", noSapWos)));
            // Every write in the loop happens inside this scope, and Complete is reached only
            // after all notes pass. An exception on a later note therefore leaves the scope
            // without completing, including the per-note checks on recipes, crafts and spin
            // plates.
            using (var ts = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                foreach (ProductionNote productionNote in notes)
                {
                    SilkWOProdNote woExt = workOrderNotes.FirstOrDefault(p => p.ProductionNoteId == productionNote.Id);
                    if (woExt == null)
                        throw new ValidationException("没有找到生产通知单【{0}】与工单的对应关系".L10nFormat(productionNote.No));
                    // Any note not flagged 是, including a null flag, must have batch recipes when
                    // its process is one of the listed dissolving, centrifuge or PET blending
                    // processes.
                    if(productionNote.IsSampleOrderNew != YesNo.是)
                    {
                        if (productionNote.Process.PrimaryName == ProcessNameEnum.溶纱 ||
                            productionNote.Process.PrimaryName == ProcessNameEnum.溶后网格溶纱 ||
                            productionNote.Process.PrimaryName == ProcessNameEnum.优化溶纱 ||
                            productionNote.Process.PrimaryName == ProcessNameEnum.油轮离心 ||
                            productionNote.Process.PrimaryName == ProcessNameEnum.班轮离心  ||
                            productionNote.Process.PrimaryName == ProcessNameEnum.钢带离心  ||
                            productionNote.Process.PrimaryName == ProcessNameEnum.滚筒离心  ||
                            productionNote.Process.PrimaryName == ProcessNameEnum.PET助剂调配)
                        {//判断批次配方是否存在
                            var productBatchRecipes = AppRuntime.Service.Resolve<ProductionNoteController>().GetProductBatchRecipes(productionNote.Id);
                            if (productBatchRecipes.Count <= 0)
                                throw new ValidationException("批次配方数据不能为空。".L10N());
                        }
                    }
                    
                    // The craft parameter check applies only when the flag is null or 否, and only
                    // if the process demands a craft card.
                    if (productionNote.IsSampleOrderNew == null || productionNote.IsSampleOrderNew == YesNo.否)
                    { //校验工艺参数信息
                        if (productionNote.Process?.NeedStCraftCard == YesNo.是)
                        {
                            var productBatchCrafts = AppRuntime.Service.Resolve<ProductionNoteController>().GetProductBatchCraftList(productionNote.Id);
                            if (productBatchCrafts.Count == 0)
                            {
                                throw new ValidationException("生产通知单[{0}]没有[工艺参数信息]，请先保存[工艺参数信息]后再下发通知单".L10nFormat(productionNote.No));
                            }
                        }
                    }
                    double workOrderId = woExt.WorkOrderId;
                    productionNote.State = ProdNoteState.Sended;
                    productionNote.ReleaserId = AppRuntime.IdentityId;
                    productionNote.ReleaseDate = DateTime.Now;
                    // Both flags stay false for sample orders, because the sale order lookup below
                    // runs only for non-sample notes; the work order update then writes false.
                    bool isMega = false;
                    bool isAustralia = false;
                    if (productionNote.IsSampleOrderNew == null || productionNote.IsSampleOrderNew == YesNo.否)
                    {
                        //*如果工序是 溶纱、溶后网格溶纱 ，且不是网格溶纱 则自动生成工治具需求
                        //* 不是网格溶纱
                        FixtureDemand fd = null;
                        // Only 溶纱 and 溶后网格溶纱 notes that are not mesh need spin plates and a
                        // fixture demand.
                        if ((productionNote.Process.PrimaryName == ProcessNameEnum.溶纱 || productionNote.Process.PrimaryName == ProcessNameEnum.溶后网格溶纱) &&
                            productionNote.IsMesh == YesNo.否)
                        {
                            var productSpinPlates = AppRuntime.Service.Resolve<ProductionNoteController>().GetProductSpinPlateList(productionNote.Id);
                            if (productSpinPlates.Count == 0)
                                throw new ValidationException("生产通知单[{0}]没有[喷丝板信息]，请先保存[喷丝板信息]后再下发通知单".L10nFormat(productionNote.No));
                            // An open demand is one with Close false or null. If one exists, fd
                            // stays null, so no second demand is made and FixtureDemandNo is left
                            // as it was.
                            var existDemand = Query<FixtureDemand>().Where(p => p.ProdNoteId == productionNote.Id && (p.Close == false || p.Close == null)).Count() > 0;
                            if (!existDemand)
                            {
                                fd = new FixtureDemand();
                                fd.No = AppRuntime.Service.Resolve<CommonController>().GetNo<FixtureDemand>("工治具需求清单单号".L10N());
                                fd.WorkShopId = woExt.ProductionNote.Machine.WorkShopId.GetValueOrDefault();
                                // The cast depends on the earlier check that rejected notes
                                // without a MachineId.
                                fd.ResourceId = (double)woExt.ProductionNote.MachineId;
                                fd.WorkOrderId = woExt.WorkOrderId;
                                fd.ProcessId = woExt.ProductionNote.ProcessId;
                                fd.ProdNoteId = woExt.ProductionNote.Id;
                                fd.ProdNoteNo = woExt.ProductionNote.No;
                                fd.DemandState = DemandState.新增;
                                fd.ReceiveState = ReceiveState.新增;
                                fd.Billsource = CYVIVO.Fixtures.Enums.BillSource.生产通知单;
                                fd.DemandTime = RepositoryFactory.Find<FixtureDemand>().GetDbTime();
                                // Each spin plate becomes one detail line with quantity 1, so
                                // three plates give three lines. A plate without an encode id
                                // throws before fd is saved.
                                foreach (var dic in productSpinPlates)
                                {
                                    if (dic.FixtureEncodeId == null || dic.FixtureEncodeId <= 0)
                                        throw new ValidationException("喷丝板编码不能为空".L10nFormat(productionNote.No));
                                    var dd = new FixtureDemandDetail();
                                    dd.FixtureEncodeId = (double)dic.FixtureEncodeId;
                                    dd.FixtureModelId = dic.FixtureEncode?.FixtureModelId;
                                    dd.FixtureTypeId = dic.FixtureEncode?.FixtureModel?.FixtureTypeId;
                                    dd.DemandQty = 1;
                                    dd.UnloadQty = 0;
                                    dd.MachineId = productionNote.MachineId;
                                    fd.DetailList.Add(dd);
                                }
                            }
                        }
                        // Finds the sale orders whose contract number matches a scheduling row for
                        // this work order; their customers' countries decide the market flags.
                        var transaction = Query<SaleOrder>().LeftJoin<SchedulingBase>((x, y) => x.Code == y.ContractNo).Where<SchedulingBase>((x, y) => y.WorkOrderId == workOrderId).ToList();
                        // Uses a substring match on the country text: 美国 or 加拿大 sets isMega, and
                        // 澳大利亚 sets isAustralia. Both can be true at once.
                        if (transaction.Where(p => p.Customer.Country.Contains("美国") || p.Customer.Country.Contains("加拿大")).Count() > 0)
                            isMega = true;
                        if (transaction.Where(p => p.Customer.Country.Contains("澳大利亚")).Count() > 0)
                            isAustralia = true;
                        //保存治具需求
                        if (fd!=null)
                        {
                            // The demand is saved before the note so that the demand number is
                            // written when the note itself is saved.
                            RepositoryFactory.Save(fd);
                            productionNote.FixtureDemandNo = fd.No;
                        }
                    }
                    RepositoryFactory.Save(productionNote); //保存生产通知单

                    //生成订单跟踪表中的调度信息
                    AppRuntime.Service.Resolve<IGenerateDispatchTask>().GenerateDispatchTask(workOrderId);
                    // Copies the note's machine and workshop onto the silk work order together
                    // with the market flags; this overwrites any earlier values for that work
                    // order.
                    DB.Update<SilkWorkOrder>()
                    .Set(p => p.ResourceId, productionNote.MachineId)
                    .Set(p => p.WorkShopId, productionNote.Machine?.WorkShopId)
                    .Set(p => p.IsMega, isMega)
                    .Set(p => p.IsAustralia, isAustralia)
                    .Where(p => p.Id == workOrderId).Execute();

                    // Receives the full link row, not just the id; the stock plan is created once
                    // for each note, inside the same scope.
                    AppRuntime.Service.Resolve<MaterialStockPlanController>().CreateMaterialStockPlan(woExt);

                    //需求2733提出由MES生成的工单由新建状态变为已下达状态
                    var wo = Query<WorkOrder>().Where(p => p.Id == workOrderId).FirstOrDefault();
                    // Only a work order in 新建 moves to 已下达, and its previous state is kept in
                    // OldState. Work orders in any other state are left unchanged.
                    if (wo != null && wo.State == CYVIVO.Core.WorkOrders.WorkOrderState.新建)
                    {
                        DB.Update<WorkOrder>().Set(p => p.OldState, wo.State).
                            Set(p => p.State, CYVIVO.Core.WorkOrders.WorkOrderState.已下达).
                            Where(p => p.Id == workOrderId).Execute();
                    }

                    //创建生产派工中的缸丝生产派工
                    AppRuntime.Service.Resolve<IGenerateDispatchTask>().SilkUpdateDispatchTask(workOrderId, productionNote.Process.Id);

                }

                // Marks the scope complete; nothing after this point runs inside the transaction.
                ts.Complete();
            }

            //溶纱工序保存草丝汇总
            foreach (ProductionNote productionNote in notes)
            {
                // Runs after the scope, so a failure here does not undo the notes already sent,
                // and notes later in the list get no summary.
                if (productionNote.Process.PrimaryName == ProcessNameEnum.溶纱)
                {
                    SilkWOProdNote woExt = workOrderNotes.FirstOrDefault(p => p.ProductionNoteId == productionNote.Id);
                    if (woExt == null)
                        throw new ValidationException("没有找到生产通知单【{0}】与工单的对应关系".L10nFormat(productionNote.No));
                    double workOrderId = woExt.WorkOrderId;
                    // Uses the work order's product and the note's machine; the cast relies on the
                    // MachineId check at the start.
                    AppRuntime.Service.Resolve<GrassSilkSummaryController>().SaveGrassSilkSummary(workOrderId, woExt.WorkOrder.ProductId, (double)productionNote.MachineId);
                }

            }
        }
    }
}
