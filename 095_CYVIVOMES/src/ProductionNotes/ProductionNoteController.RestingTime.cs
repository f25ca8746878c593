/*
 * Reverses a batch repeal on a production note and measures machine downtime in the current shift.
 * CancelBatchRepeal puts matching inventory reservations back into the 已预留 state and clears the
 * batch's IsRepeal flag. It then rebuilds the note's batch summary through UpdateNoteBatchInfo and
 * clears LotScrad on matching feed-record details of the tufting note that has the same No, all
 * inside one MES transaction scope. GetRestingTime totals andon stoppage hours read with raw SQL,
 * and GetRestingTimeNew sums AbnormalTime from abnormal records. Both use a 12-hour shift window,
 * 07:00–19:00 or 19:00–07:00.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.AbnormalRecords;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;

namespace CYVIVO.MES.ProductionNotes
{
    public partial class ProductionNoteController : DomainController
    {
        /// <summary>
        /// Throws ValidationException when batchId matches no batch. Reservation states are changed
        /// in memory before the transaction opens, but they are saved only inside it.
        /// </summary>
        public virtual void CancelBatchRepeal(double productionNoteId, double batchId)
        {
            var batch = this.Query<ProductNoteBatch>().Where(p => p.Id == batchId).FirstOrDefault();
            if (batch == null)
                throw new ValidationException("没有找到Id[{0}]的【指定批次】".L10nFormat(batchId));

            double itemId = batch.ItemId;
            double? warehouseId = batch.WarehouseId;
            string lotCode = batch.Lot;

            // Reservations are matched on the batch's warehouse, item and lot, and only those in
            // the 已出仓 state are picked up.
            var query = this.Query<CYVIVO.WMS.InvReservations.InvReservation>().Where(p => p.State == CYVIVO.WMS.InvReservations.StateEnum.已出仓 && p.WarehouseId == warehouseId && p.ItemId == itemId
            && p.LotCode == lotCode).ToList();
            foreach (var q in query)
            {
                q.State = CYVIVO.WMS.InvReservations.StateEnum.已预留;
            }

            // The reservation save, the flag reset, the summary rebuild and the feed-record update
            // sit in one scope, and scope.Complete is reached only if every step before it
            // finished without throwing.
            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                // The save is skipped when no reservation matched.
                if (query.Count > 0)
                    RepositoryFactory.Save(query);
                DB.Update<ProductNoteBatch>()
                .Set(p => p.IsRepeal, false)
                .Where(p => p.Id == batchId)
                .Execute();

                // This must run after the IsRepeal reset so the rebuilt summary moves the batch's
                // lot from the cancel lists into the active lists.
                UpdateNoteBatchInfo(productionNoteId);
                //取消撤销时将批次回填到化纤车间后整
                var Lawnnote = GetById<ProductionNote>(productionNoteId);
                if (Lawnnote != null)
                {
                    // The 化纤后整 process narrows the tufting-note lookup below to that process.
                    var process = Query<CYVIVO.Tech.Processs.Process>().Where(p => p.PrimaryName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.化纤后整).FirstOrDefault();
                    // The tufting note is linked only by sharing the production note's No, with
                    // type LawnWorkShop and the process found above.
                    var Tunote = Query<TuftingProdNote>().Where(p => p.NoteType == CYVIVO.MES.ProductionNotes.Enum.ProdNoteType.LawnWorkShop && p.ProcessId == process.Id && p.No == Lawnnote.No).FirstOrDefault();
                    if (Tunote != null)
                    {
                        // Feed-record ids are pulled into memory so they can drive the Contains
                        // filter on the details.
                        var productFeedRecordIds = this.Query<ProductFeedRecord>().Where(p => p.ProductionNoteId == Tunote.Id).ToList().Select(p => p.Id).Distinct().ToList();
                        if (productFeedRecordIds.Count > 0)
                        {
                            // A detail matches only when all four batch attributes agree: item,
                            // lot, product batch and colour master batch.
                            var FeedRecordDetails = this.Query<FeedRecordDetail>().Where(x => productFeedRecordIds.Contains(x.ProductFeedRecordId)
                                   && x.ProductId == batch.ItemId && x.LotNo == batch.Lot && x.ProductLot == batch.ProductBatch && x.ColorMasterBatch == batch.ColorMasterBatch).ToList();
                            if (FeedRecordDetails != null)
                            {
                                var ids = FeedRecordDetails.Select(p => p.Id).ToList();
                                DB.Update<FeedRecordDetail>()
                                    .Set(p => p.LotScrad, "")
                                    .Where(p => ids.Contains(p.Id))
                                    .Execute();

                            }
                        }
                    }
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// Returns hours of andon stoppage for the note, process and machine since the current
        /// shift began, rounded to two decimals. Example at 10:30 with startTime 07:00: an andon
        /// opened at 06:00 and still open adds 3.5, and one from 08:00 to 09:15 adds 1.25, for a
        /// total of 4.75.
        /// </summary>
        public virtual decimal GetRestingTime(double productionNoteId, double processId, double machineId)
        {

            DateTime dt = DateTime.Now;
            //当前日期的七点
            DateTime todaySeven = new DateTime(dt.Year, dt.Month, dt.Day, 7, 0, 0);
            //当前日期的十九点
            DateTime todayNineteen = new DateTime(dt.Year, dt.Month, dt.Day, 19, 0, 0);
            //当前日期的二十三点五十九
            DateTime todayTwentyThree = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59);

            DateTime startTime;
            // The second branch's bound, todayTwentyThree plus one second, is the next midnight,
            // so every time from 19:00 onward uses today's 19:00 as the start.
            if (dt >= todaySeven && dt < todayNineteen)
            {
                startTime = todaySeven;
            }
            else if (dt >= todayNineteen && dt < todayTwentyThree.AddSeconds(1))
            {
                startTime = todayNineteen;
            }
            else
            {
                // Between midnight and 07:00 the window starts at yesterday's 19:00, the start of
                // the night shift.
                startTime = todayNineteen.AddDays(-1);
            }
            double restingTotalTime = 0;
            // Formatted as text because it is compared against CLOSE_TIME inside the SQL string.
            string startTimeStr = startTime.ToString("yyyy-MM-dd HH:mm:ss");
            List<AndonDetail> andon = new List<AndonDetail>();
            using (var db = DbAccesserFactory.Create("MES"))
            {
                // Keeps andons that are still open or closed after the shift start, filtered by
                // process, note, machine and the current inventory org from AppRuntime.InvOrg.
                var sql = $"SELECT CREATE_DATE,CLOSE_TIME,PRODUCTION_NOTE_ID FROM MES_ANDONMANAGE WHERE STATE <> 50 AND PROCESS_ID = {processId} AND PRODUCTION_NOTE_ID = {productionNoteId} AND WIP_RESOURCE_ID = {machineId} AND (CLOSE_TIME is null or CLOSE_TIME > '{startTimeStr}') AND IS_PHANTOM = 0 and inv_org_id = {AppRuntime.InvOrg}";
                var data = db.ExecuteDataTable(sql);
                if (data.Rows.Count > 0)
                {

                    for (int i = 0; i < data.Rows.Count; i++)
                    {
                        AndonDetail andonDetail = new AndonDetail();
                        // CREATE_DATE is cast directly, so a value that is not a DateTime throws
                        // InvalidCastException.
                        andonDetail.StartTime = (DateTime)data.Rows[i]["CREATE_DATE"];
                        if (data.Rows[i]["CLOSE_TIME"] != null)
                        {
                            // CLOSE_TIME is parsed from its text. A database NULL arrives as
                            // DBNull, whose text is empty and fails to parse, so EndTime is then
                            // left unassigned.
                            if (DateTime.TryParse(data.Rows[i]["CLOSE_TIME"].ToString(), out DateTime endTime))
                            {
                                andonDetail.EndTime = endTime;
                            }
                        }
                        else
                        {
                            andonDetail.EndTime = null;
                        }
                        andonDetail.ProductionNoteId = Convert.ToDouble(data.Rows[i]["PRODUCTION_NOTE_ID"]);
                        andon.Add(andonDetail);
                    }

                }
                if (andon.IsNotEmpty())
                {
                    foreach (var item in andon)
                    {
                        // Open andons count up to now and closed ones up to their close time. In
                        // both cases the start is clamped to startTime, so time before the shift
                        // is not counted.
                        if (item.EndTime == null)
                        {
                            if (item.StartTime > startTime)
                            {
                                var diffHour = (DateTime.Now - item.StartTime).TotalHours;
                                restingTotalTime = restingTotalTime + diffHour;
                            }
                            else
                            {
                                var diffHour = (DateTime.Now - startTime).TotalHours;
                                restingTotalTime = restingTotalTime + diffHour;
                            }
                        }
                        else
                        {
                            if (item.StartTime > startTime)
                            {
                                // Subtracting nullable DateTimes gives a TimeSpan?, and the cast
                                // unwraps it because EndTime is non-null in this branch.
                                var diffHour = (TimeSpan)(item.EndTime - item.StartTime);
                                restingTotalTime = restingTotalTime + diffHour.TotalHours;
                            }
                            else
                            {
                                var diffHour = (TimeSpan)(item.EndTime - startTime);
                                restingTotalTime = restingTotalTime + diffHour.TotalHours;
                            }
                        }

                    }
                }
                // The double total is converted to decimal and rounded to two places, so 4.756
                // becomes 4.76.
                return decimal.Round((decimal)restingTotalTime, 2);
            }

        }
        /// <summary>
        /// Sums AbnormalTime from ProdNoteAbnormalRecord instead of reading andons. The window here
        /// also has an end, and a record counts only when it lies wholly inside that window.
        /// </summary>
        public virtual decimal GetRestingTimeNew(double productionNoteId, double processId, double machineId)
        {

            DateTime nowTime = DateTime.Now;
            //当前日期的七点
            DateTime todaySeven = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 7, 0, 0);
            //当前日期的十九点
            DateTime todayNineteen = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 19, 0, 0);
            //当前日期的二十三点五十九
            DateTime todayTwentyThree = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 23, 59, 59);

            DateTime startTime;
            DateTime endTime;
            // Each branch sets a 12-hour window. At 02:00, for example, the window runs from
            // yesterday 19:00 to today 07:00.
            if (nowTime >= todaySeven && nowTime < todayNineteen)
            {
                startTime = todaySeven;
                endTime = todayNineteen;
            }
            else if (nowTime >= todayNineteen && nowTime < todayTwentyThree.AddSeconds(1))
            {
                //处在生产单当天晚班
                startTime = todayNineteen;
                // An evening shift ends at 07:00 the next day.
                endTime = todaySeven.AddDays(1);
            }
            else
            {
                //处在生产单次日晨班（0-7）点
                startTime = todayNineteen.AddDays(-1);
                endTime = todaySeven;
            }

            double restingTotalTime = 0;
            // Records must begin at or after startTime and end before endTime plus one minute. A
            // record ending up to a minute past shift end is therefore included, and one that
            // began before startTime is dropped entirely rather than clipped.
            var prodNoteAbnormalRecords = this.Query<ProdNoteAbnormalRecord>().Where(p => p.ProductionNoteId == productionNoteId && p.MachineId == machineId && p.MachineId == machineId && p.BeginTime >= startTime && p.EndTime < endTime.AddMinutes(1)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            if (prodNoteAbnormalRecords.Count() > 0)
            {
                restingTotalTime = prodNoteAbnormalRecords.Select(p => p.AbnormalTime).Sum().ToDouble();
            }
            return decimal.Round((decimal)restingTotalTime, 2);
        }
        /// <summary>
        /// 更新生产单批次号
        /// </summary>
        /// <param name="productionNoteId"></param>
        public virtual List<string> UpdateNoteBatchInfo(double productionNoteId)
        {
            // All batches of the note are loaded once, and the six lists are built from them in
            // memory.
            var ProductNoteBatchs = this.Query<ProductNoteBatch>().Where(p => p.ProductionNoteId == productionNoteId).ToList();
            // Lot lists are made Distinct but the product-batch lists on 217 and 224 are not. For
            // example, two flat, unrepealed rows with lot A and product batch P1 give "A" for the
            // silk list and "P1,P1" for the product list.
            var StraightSilkBatch = ProductNoteBatchs.Where(p => p.BatchCurvature == CYVIVO.MES.ProductionNotes.Enum.BatchCurvature.Flat && p.IsRepeal == false).Select(p => p.Lot).Distinct().ToList();

            string StraightSilkBatchUpdate = string.Join(",", StraightSilkBatch);
            var StraightProductBatchs = ProductNoteBatchs.Where(p => p.BatchCurvature == CYVIVO.MES.ProductionNotes.Enum.BatchCurvature.Flat && p.IsRepeal == false).Select(p => p.ProductBatch).ToList();
            string StraightProductBatchUpdate = string.Join(",", StraightProductBatchs);

            // Cancel lists hold the lots of repealed batches, and there is no cancel list for
            // product batches.
            var StraightSilkCancelBatchs = ProductNoteBatchs.Where(p => p.BatchCurvature == CYVIVO.MES.ProductionNotes.Enum.BatchCurvature.Flat && p.IsRepeal == true).Select(p => p.Lot).Distinct().ToList();
            string StraightSilkCancelBatchUpdate = string.Join(",", StraightSilkCancelBatchs);
            var CurveSilkBatchs = ProductNoteBatchs.Where(p => p.BatchCurvature == CYVIVO.MES.ProductionNotes.Enum.BatchCurvature.Curved && p.IsRepeal == false).Select(p => p.Lot).Distinct().ToList();
            string CurveSilkBatchUpdate = string.Join(",", CurveSilkBatchs);
            var CurveProdBatchs = ProductNoteBatchs.Where(p => p.BatchCurvature == CYVIVO.MES.ProductionNotes.Enum.BatchCurvature.Curved && p.IsRepeal == false).Select(p => p.ProductBatch).ToList();
            string CurveProdBatchUpdate = string.Join(",", CurveProdBatchs);
            var CurveSilkCancelBatch = ProductNoteBatchs.Where(p => p.BatchCurvature == CYVIVO.MES.ProductionNotes.Enum.BatchCurvature.Curved && p.IsRepeal == true).Select(p => p.Lot).Distinct().ToList();
            string CurveSilkCancelBatchUpdate = string.Join(",", CurveSilkCancelBatch);
            // Empty lists join to empty strings, so a note with no batches has all six fields
            // cleared.
            DB.Update<ProductionNote>()
            .Set(p => p.CurveSilkBatch, CurveSilkBatchUpdate)
            .Set(p => p.CurveProdBatch, CurveProdBatchUpdate)
            .Set(p => p.CurveSilkCancelBatch, CurveSilkCancelBatchUpdate)
            .Set(p => p.StraightSilkBatch, StraightSilkBatchUpdate)
            .Set(p => p.StraightProdBatch, StraightProductBatchUpdate)
            .Set(p => p.StraightSilkCancelBatch, StraightSilkCancelBatchUpdate)
            .Where(p => p.Id == productionNoteId).Execute();


            var note1 = this.GetById<ProductionNote>(productionNoteId);
            // The returned order (straight silk, straight cancel, curve silk, curve cancel,
            // straight product, curve product) differs from the update order, and callers reading
            // by position depend on it.
            List<string> strings = new List<string> { StraightSilkBatchUpdate, StraightSilkCancelBatchUpdate, CurveSilkBatchUpdate, CurveSilkCancelBatchUpdate , StraightProductBatchUpdate , CurveProdBatchUpdate };

            return strings;
        }
    }
}
