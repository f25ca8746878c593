/*
 * Turns stored production-note data into view data and keeps a note's batch allocations in step
 * with inventory reservations. Energy records get unit names from the first instrument of each
 * energy type, and a note is filled in with work-order and product fields from its linked silk
 * work-order note. SelectProductNoteBatches checks the submitted rows, merges them into the note's
 * stored batches and stages one reservation per row. It then saves the batches, recomputes batch
 * info and upserts the reservations in one MES transaction. BatchRepeal does the reverse for a
 * single batch: it rejects reservations, flags the batch and marks the matching feed-record
 * details as scrapped.
 */
using ProcessName = CYVIVO.Core.Processs.Enums.ProcessNameEnum;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using System.Data;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.EnergyRecords;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.Silks.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
using CYVIVO.Tech.Processs;
using CYVIVO.WMS.InvReservations;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.CurvedSluggish;
using CYVIVO.EventMessages.QMS.CurvedCheckAgains;
using CYVIVO.MES.ProductionNotes.Configs;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.Instruments;
using CYVIVO.MES.Instruments.Enum;

namespace CYVIVO.MES.ProductionNotes
{
    public partial class ProductionNoteController
    {
        #region
        /// <summary>
        /// 获取干丝生产通知单下所有能源记录
        /// </summary>
        /// <param name="id">生产通知单Id</param>
        /// <returns></returns>
        public virtual EntityList<EnergyRecordViewModel> GetEnergyRecords(double id)
        {
            EntityList<EnergyRecordViewModel> results = new EntityList<EnergyRecordViewModel>();
            // Energy records are loaded with view properties; with none, an empty list is returned
            // and no instrument query runs.
            EntityList<EnergyRecord> energyRecords = Query<EnergyRecord>().Where(p => p.ProductionNoteId == id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            if (energyRecords.Count > 0)
            {
                // Each energy type takes its unit name from the first instrument of that type, so
                // all records of one type share one unit.
                var performanceStandardWater = Query<Instrument>().Where(p => p.EnergyType == EnergyType.Water).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                var performanceStandardElectricity = Query<Instrument>().Where(p => p.EnergyType == EnergyType.Electricity).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                var performanceStandardCompressedAir = Query<Instrument>().Where(p => p.EnergyType == EnergyType.CompressedAir).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                var performanceStandardVapour = Query<Instrument>().Where(p => p.EnergyType == EnergyType.Vapour).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                foreach (var item in energyRecords)
                {
                    EnergyRecordViewModel viewModel = new EnergyRecordViewModel();
                    viewModel.MachineNo = item.MachineNo;
                    viewModel.EnergyType = item.EnergyType;
                    viewModel.BeginTime = item.BeginTime;
                    viewModel.EndTime = item.EndTime;
                    viewModel.TotalConsume = item.TotalConsume;
                    viewModel.InstrumentCode = item.InstrumentCode;
                    viewModel.InstrumentName = item.InstrumentName;
                    // A record whose type is not among these four, or whose type has no
                    // instrument, keeps a null UnitName.
                    switch (item.EnergyType)
                    {
                        case EnergyType.Electricity:
                            viewModel.UnitName = performanceStandardElectricity?.UnitName;
                            break;
                        case EnergyType.Water:
                            viewModel.UnitName = performanceStandardWater?.UnitName;
                            break;
                        case EnergyType.CompressedAir:
                            viewModel.UnitName = performanceStandardCompressedAir?.UnitName;
                            break;
                        case EnergyType.Vapour:
                            viewModel.UnitName = performanceStandardVapour?.UnitName;
                            break;
                    }
                    results.Add(viewModel);
                }
            }

            return results;
        }
        #endregion

        #region 卷烟制丝大料罐、生产建议、批次分配
        /// <summary>
        /// 获取生产通知单原料数据
        /// </summary>
        /// <param name="id">生产通知单Id</param>
        /// <returns></returns>
        public virtual ProductionNote GetProductionNoteRawMaterialData(double id)
        {
            // The link row is looked up separately; when it is missing, the null-conditional chain
            // below leaves the work order and product fields null instead of throwing.
            var productionNote = Query<ProductionNote>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            var productNoteWO = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (productionNote != null)
            {
                productionNote.WorkOrderNo = productNoteWO?.WorkOrder?.No;
                productionNote.ProductCode = productNoteWO?.WorkOrder?.Product?.Code;
                productionNote.ProductName = productNoteWO?.WorkOrder?.Product?.Name;
                productionNote.ProductModel = productNoteWO?.WorkOrder?.Product?.SpecificationModel;
            }
            // Null is returned when no note has the given id.
            return productionNote;
        }
        #endregion

        #region 卷烟厂/打叶复烤生产通知单批次分配接口
        /// <summary>
        /// 批次明细变更操作
        /// </summary>
        /// <param name="productNoteBatchList">批次明细对象</param>
        /// <param name="curvature">是否弯曲状态 0：不弯曲；1：弯曲；</param>
        public virtual List<string> SelectProductNoteBatches(List<ProductNoteBatch> productNoteBatchList, BatchCurvature? curvature)
        {
            #region 明细数据验证
            // Rows that carry an assigned quantity and are not the "合计" total row count as real
            // allocations.
            if (productNoteBatchList == null || productNoteBatchList.Count == 0)
            {
                throw new ValidationException("请选择批次".L10N());
            }

            List<ProductNoteBatch> productNoteBatchs = productNoteBatchList.Where(p => p.AssignQty.HasValue && p.ItemName != "合计").ToList();
            if (productNoteBatchs.Count == 0)
                throw new ValidationException("需要存在任一行（除合计外）的分配数量大于0".L10N());

            // At least one real row must be positive: rows with 5 and 0 pass, while rows with 0
            // and -2 are rejected.
            if (productNoteBatchs.All(p => p.AssignQty <= 0))
                throw new ValidationException("需要存在任一行（除合计外）的分配数量大于0".L10N());
            #endregion

            #region 大料罐库区
            // Every reservation made here goes to the feed-tank warehouse from the LawnFacProdNote
            // batch config, not to each row's own warehouse.
            var dalingguan = AppRuntime.Service.Resolve<ProductNoteBatchController>().GetProductNoteBatchConfig<LawnFacProdNote>();
            var invWHID = dalingguan.WarehouseId.Value;
            #endregion

            // From here on, zero or negative rows are dropped, so they are neither saved nor
            // reserved, and their stored batches stay unchanged.
            productNoteBatchList = productNoteBatchList.Where(p => p.AssignQty.HasValue && p.AssignQty > 0 && p.ItemName != "合计").ToList();

            #region 数据验证
            foreach (ProductNoteBatch batch in productNoteBatchList)
            {
                // When Qty is null, the lifted comparison is false and the row passes the check.
                if (batch.AssignQty.HasValue && batch.AssignQty > batch.Qty)
                {
                    //物料[{0}]的分配数量[{1}]不能超过库存数量[{2}]
                    throw new ValidationException("物料[{0}]的分配数量[{1}]不能超过库存数量[{2}]".L10nFormat(batch.ItemName, batch.AssignQty, batch.Qty));
                }
            }
            #endregion

            #region 获取生产通知单数据
            // The production note is taken from the first remaining row; the other rows are not
            // checked against it.
            var productionNoteId = productNoteBatchList.FirstOrDefault().ProductionNoteId;
            var productionNote = GetById<ProductionNote>(productionNoteId);
            if (productionNote == null) throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(productionNoteId));
            #endregion

            #region 获取审核日期和批次生产日期的字典
            Dictionary<string, DateTime?> lotDict = null;
            Dictionary<string, DateTime?> curvedRecheckDict = null;
            // Production dates and recheck dates are looked up only for curved batches; otherwise
            // both dictionaries stay null and are never read.
            if (curvature == BatchCurvature.Curved)
            {
                //获取批次号列表
                var lotList = productNoteBatchList.Select(p => p.Lot).Distinct().ToList();
                lotDict = AppRuntime.Service.Resolve<LotController>().GetLotProdDateDict(lotList);
                curvedRecheckDict = AppRuntime.Service.Resolve<ICurvedCheckAgain>().GetRecheckDateDict(productionNoteId);
            }
            #endregion

            #region 于6.4.4 新增数据转换为修改数据
            // All stored batches of the note are loaded once, so new rows added to this list are
            // saved together with the updated ones in one Save call.
            EntityList<ProductNoteBatch> productNoteBatches = Query<ProductNoteBatch>().Where(p => p.ProductionNoteId == productionNoteId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            EntityList<InvReservation> invReservations = new EntityList<InvReservation>();
            foreach (ProductNoteBatch productNoteBatch in productNoteBatchList)
            {
                //需要增加生产日期和复检日期以及超期标志
                DateTime? prodDate = null;
                DateTime? recheckDate = null;
                OverdueFlag? overdueFlag = null;
                // For non-curved input, prodDate, recheckDate and overdueFlag stay null, so
                // updated batches have any earlier values cleared.
                if (curvature == BatchCurvature.Curved)
                {
                    lotDict.TryGetValue(productNoteBatch.Lot, out prodDate);
                    // Recheck dates are keyed by product batch and item id joined with a hyphen,
                    // e.g. batch "PB01" and item 5 give "PB01-5"; a missing key leaves the date
                    // null.
                    curvedRecheckDict.TryGetValue(productNoteBatch.ProductBatch + "-" + productNoteBatch.ItemId.ToString(), out recheckDate);
                    bool isOverdue = AppRuntime.Service.Resolve<CurvedSluggishOnhandController>().IsCurvedSluggishOnhandForProdDate(productNoteBatch.WarehouseId.Value, productNoteBatch.ItemId, productNoteBatch.Lot);
                    overdueFlag = isOverdue ? OverdueFlag.Yes : OverdueFlag.No;
                }

                // A stored batch counts as the same row only when item, lot, warehouse, production
                // scheme code and colour master batch all match.
                var existProductNoteBatch = productNoteBatches.Where(p => p.ItemId == productNoteBatch.ItemId && p.Lot == productNoteBatch.Lot && p.WarehouseId == productNoteBatch.WarehouseId
                && p.ProductionSchemeCode == productNoteBatch.ProductionSchemeCode && p.ColorMasterBatch == productNoteBatch.ColorMasterBatch).FirstOrDefault();

                if (existProductNoteBatch != null)
                {
                    //存在对应的记录：RequireQty、Lot、Qty、AssignQty
                    existProductNoteBatch.RequireQty = productNoteBatch.RequireQty;
                    existProductNoteBatch.Lot = productNoteBatch.Lot;
                    existProductNoteBatch.Qty = productNoteBatch.Qty;
                    existProductNoteBatch.AssignQty = productNoteBatch.AssignQty;
                    //assign时需要填值
                    existProductNoteBatch.BatchCurvature = curvature;
                    existProductNoteBatch.WarehouseId = productNoteBatch.WarehouseId;
                    existProductNoteBatch.ProductBatch = productNoteBatch.ProductBatch;
                    existProductNoteBatch.ProductionScheme = productNoteBatch.ProductionScheme;
                    existProductNoteBatch.ProductionSchemeCode = productNoteBatch.ProductionSchemeCode;
                    existProductNoteBatch.ColorMasterBatch = productNoteBatch.ColorMasterBatch;
                    existProductNoteBatch.VolumeQty = productNoteBatch.VolumeQty;
                    existProductNoteBatch.ProdDate = prodDate;
                    existProductNoteBatch.ReCheckDate = recheckDate;
                    existProductNoteBatch.OverdueFlag = overdueFlag;
                    // Clearing IsRepeal lets a batch that was repealed earlier become active again
                    // when it is reassigned.
                    existProductNoteBatch.IsRepeal = false;
                    //生成预配数据
                    InvReservation reservation = new InvReservation();
                    reservation.ProductionNoteNo = productionNote.No;
                    reservation.ItemId = existProductNoteBatch.ItemId;
                    reservation.LotCode = existProductNoteBatch.Lot;
                    reservation.WarehouseId = invWHID;
                    reservation.State = StateEnum.Normal;
                    // The staged reservation only carries lookup keys and the quantity; state and
                    // the rest are settled against the database inside the transaction.
                    reservation.PreQty = existProductNoteBatch.AssignQty ?? 0;
                    invReservations.Add(reservation);
                }
                else
                {
                    //需要赋值RequireQty、Lot、Qty、AssignQty
                    ProductNoteBatch batch = new ProductNoteBatch();
                    // New batches are bound to the note id taken from the first row, not to each
                    // row's own ProductionNoteId.
                    batch.ProductionNoteId = productionNoteId;
                    batch.ItemId = productNoteBatch.ItemId;
                    batch.Item = productNoteBatch.Item;
                    batch.RequireQty = productNoteBatch.RequireQty;
                    batch.Lot = productNoteBatch.Lot;
                    batch.Qty = productNoteBatch.Qty;
                    batch.AssignQty = productNoteBatch.AssignQty;
                    //assign时需要填值
                    batch.BatchCurvature = curvature;
                    batch.WarehouseId = productNoteBatch.WarehouseId;
                    batch.ProductBatch = productNoteBatch.ProductBatch;
                    batch.ProductionScheme = productNoteBatch.ProductionScheme;
                    batch.ProductionSchemeCode = productNoteBatch.ProductionSchemeCode;
                    batch.ColorMasterBatch = productNoteBatch.ColorMasterBatch;
                    batch.VolumeQty = productNoteBatch.VolumeQty;
                    batch.ProdDate = prodDate;
                    batch.ReCheckDate = recheckDate;
                    batch.OverdueFlag = overdueFlag;
                    // Adding the batch to the loaded list is what gets it inserted by the Save
                    // below.
                    productNoteBatches.Add(batch);
                    //生成预配数据
                    InvReservation reservation = new InvReservation();
                    reservation.ProductionNoteNo = productionNote.No;
                    reservation.ItemId = batch.ItemId;
                    reservation.LotCode = batch.Lot;
                    reservation.WarehouseId = invWHID;
                    reservation.State = StateEnum.Normal;
                    reservation.PreQty = batch.AssignQty ?? 0;
                    invReservations.Add(reservation);
                }
            }
            #endregion

            List<string> lots = new List<string>();

            // Batch save, batch-info recompute and reservation upserts share this MES transaction;
            // Complete is reached only after every write succeeds.
            using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope("MES"))
            {
                #region 数据保存和预配写入
                //可根据保存生产通知单批次后返回的批次结果集，来判断当前是否存在合并批次（这将关乎着标签打印的次数）
                RepositoryFactory.Save(productNoteBatches);
                // Batch info is recomputed after the save so it sees the rows just written; the
                // lots it returns are passed back to the caller.
                lots = UpdateNoteBatchInfo(productionNoteId);

                if (invReservations.Count > 0)
                {
                    #region 预配写入

                    foreach (InvReservation invItem in invReservations)
                    {
                        // An existing Normal reservation for the same note number, item, lot and
                        // feed-tank warehouse is reused instead of adding a second one.
                        InvReservation reservation = Query<InvReservation>().Where(p => p.ProductionNoteNo == invItem.ProductionNoteNo && p.ItemId == invItem.ItemId
                        && p.LotCode == invItem.LotCode && p.WarehouseId == invWHID && p.State == StateEnum.Normal).FirstOrDefault();

                        // On-hand rows are loaded per reservation for the item in the warehouse,
                        // then narrowed to the lot below.
                        List<LotLpnOnhand> onhands = Query<LotLpnOnhand>().Where(p => p.WarehouseId == invWHID && p.ItemId == invItem.ItemId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

                        // A new reservation gets a fresh number, a storer code, the on-hand
                        // available quantity and NotSentQty equal to the full PreQty, since
                        // nothing has been sent yet.
                        if (reservation == null)
                        {
                            reservation = new InvReservation();
                            reservation.No = AppRuntime.Service.Resolve<InvReservationController>().GetInvReservationNo();
                            // Only one inventory organisation code gets a storer code from the
                            // reservation controller; every other organisation uses "*".
                            if (AppRuntime.InvOrg.Value.ToString() == "1610")
                                reservation.StorerCode = AppRuntime.Service.Resolve<InvReservationController>().GetInvReservationStorerCode();
                            else reservation.StorerCode = "*";
                            reservation.State = StateEnum.Normal;
                            reservation.ProductionNoteNo = invItem.ProductionNoteNo;
                            reservation.ItemId = invItem.ItemId;
                            reservation.LotCode = invItem.LotCode;
                            reservation.WarehouseId = invWHID;
                            reservation.PreQty = invItem.PreQty;
                            decimal onhandsAvailableQty = 0;
                            // Available quantity sums every on-hand row of this item and lot in
                            // the warehouse, e.g. rows of 40 and 25 give 65; with no rows it is 0.
                            List<LotLpnOnhand> lotOnhands = onhands.Where(p => p.ItemId == invItem.ItemId && p.LotCodeView == invItem.LotCode && p.WarehouseId == invWHID).ToList();
                            if (lotOnhands.Count > 0)
                                onhandsAvailableQty = lotOnhands.Sum(p => p.AvailableQty);
                            reservation.AvailableQty = onhandsAvailableQty;
                            reservation.NotSentQty = invItem.PreQty;
                        }
                        else
                        {
                            // PreQty is replaced, not added to: reassigning 100 with 30 already
                            // sent sets NotSentQty to 70.
                            reservation.PreQty = invItem.PreQty;
                            reservation.NotSentQty = reservation.PreQty - reservation.HasSentQty;
                        }
                        RepositoryFactory.Save(reservation);
                    }
                    #endregion
                }



                #endregion
                transaction.Complete();
            }
            // The lots list stays empty only if the transaction block is left early by an
            // exception, which then propagates.
            return lots;
        }

        /// <summary>
        /// 卷烟厂生产通知单批次撤销
        /// </summary>
        /// <param name="productionNoteId">生产通知单ID</param>
        /// <param name="batchId">批次ID</param>
        public virtual void BatchRepeal(double productionNoteId, double batchId)
        {
            //生产通知单批次数据
            ProductNoteBatch productNoteBatch = Query<ProductNoteBatch>().Where(p => p.Id == batchId).FirstOrDefault();
            // The batch is loaded before anything else, because its item, lot, product batch and
            // colour master batch drive every later lookup.
            if (productNoteBatch == null) throw new ValidationException("没有找到Id[{0}]的【指定批次】".L10nFormat(batchId));
            //预配数据
            double itemId = productNoteBatch.ItemId;
            // The warehouse comes from the same LawnFacProdNote config used for allocation, so
            // rejection hits exactly the reservations that allocation created.
            double? warehouseId = AppRuntime.Service.Resolve<ProductNoteBatchController>().GetProductNoteBatchConfig<LawnFacProdNote>().WarehouseId;
            string lotCode = productNoteBatch.Lot;
            // Reservations are linked by note number, not id, so the note is read only to get its
            // No.
            string noteNo = GetById<ProductionNote>(productionNoteId)?.No;
            // Only the Normal reservations of this production note for this item, lot and
            // feed-tank warehouse are rejected.
            EntityList<InvReservation> invReservations = Query<InvReservation>().Where(p => p.State == StateEnum.Normal && p.ProductionNoteNo == noteNo && p.WarehouseId == warehouseId && p.ItemId == itemId && p.LotCode == lotCode).ToList();
            // Rejection is only set in memory here; it is saved inside the transaction below.
            foreach (var invReservation in invReservations)
            {
                invReservation.State = StateEnum.Rejected;
            }

            // Rejected reservations, the repeal flag, the batch-info recompute and the feed-detail
            // scrap marks are written in one MES transaction.
            using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope("MES"))
            {
                if (invReservations.Count > 0)
                    RepositoryFactory.Save(invReservations);
                //变更生产通知单批次数据为已撤销状态
                DB.Update<ProductNoteBatch>().Set(p => p.IsRepeal, true).Where(p => p.Id == batchId).Execute();
                // Recompute runs after the direct update, so the repealed batch is already flagged
                // when batch info is rebuilt.
                UpdateNoteBatchInfo(productionNoteId);

                //生产通知单的生产投料记录中将当前物料自动标记为报废
                ProductionNote Lawnnote = GetById<ProductionNote>(productionNoteId);
                // Feed records are reached through the LawnWorkShop tufting note of the Broken
                // process that has the same No as this production note.
                if (Lawnnote != null)
                {
                    //碎烟工序
                    Process process = Query<Process>().Where(p => p.PrimaryName == ProcessName.Broken).FirstOrDefault();
                    TuftingProdNote Tunote = Query<TuftingProdNote>().Where(p => p.NoteType == ProdNoteType.LawnWorkShop && p.ProcessId == process.Id && p.No == Lawnnote.No).FirstOrDefault();
                    if (Tunote != null)
                    {
                        // Feed records hang off the tufting note's id, not off the production
                        // note's id.
                        List<double> productFeedRecordIds = Query<ProductFeedRecord>().Where(p => p.ProductionNoteId == Tunote.Id).ToList().Select(p => p.Id).Distinct().ToList();
                        if (productFeedRecordIds.Count > 0)
                        {
                            // Only details matching the repealed batch's item, lot, product batch
                            // and colour master batch are scrapped; other lots of the same item
                            // stay as they are.
                            EntityList<FeedRecordDetail> feedRecordDetails = Query<FeedRecordDetail>().Where(x =>
                            productFeedRecordIds.Contains(x.ProductFeedRecordId) && x.ProductId == productNoteBatch.ItemId
                            && x.LotNo == productNoteBatch.Lot && x.ProductLot == productNoteBatch.ProductBatch
                            && x.ColorMasterBatch == productNoteBatch.ColorMasterBatch).ToList();
                            if (feedRecordDetails != null)
                            {
                                List<double> ids = feedRecordDetails.Select(p => p.Id).ToList();
                                // The scrap time is read from the database clock, so it does not
                                // depend on the application server's time.
                                DateTime dateTime = RepositoryFactory.Find<FeedRecordDetail>().GetDbTime();
                                DB.Update<FeedRecordDetail>().Set(p => p.LotScrad, "是").Set(p => p.LotScradTime, dateTime).Where(p => ids.Contains(p.Id)).Execute();
                            }
                        }
                    }
                }


                // Without Complete none of the writes above is kept, including the rejected
                // reservations and the repeal flag.
                transaction.Complete();
            }
        }
        #endregion
    }
}
