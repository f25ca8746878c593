/*
 * Pulls a production note's energy readings from the ECEMS service and writes totals into the
 * note's open energy records. ReportEnergy finds the enabled instruments on the note's machine. It
 * then gets two inputs: one merged ECEMS result with the energy types that returned rows, from
 * GetEcemsDatasByNoteHalfHour, and recent local readings used as a fallback, from
 * GetLastInstrumentDaq. A nonzero ECEMS return code moves the note's unfinished records to Finish
 * and stops. Otherwise each open record of a reported type gets its total, rated value and
 * over-limit flag in its own update statement, and a closed note's records also get an end time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Logging;
using CYVIVO.EventMessages.ECEMS;
using CYVIVO.MES.InstrumentDaqs;
using CYVIVO.MES.Instruments;
using CYVIVO.MES.Instruments.Enum;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.RatedEnergyMaints;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.EventMessages.ECEMS.Datas;
using CYVIVO.MES.SilkWorkOrders;
using WorkOrderState = CYVIVO.Core.WorkOrders.WorkOrderState;

namespace CYVIVO.MES.EnergyRecords
{
    partial class EnergyRecordController
    {
        #region 能耗上报&结单

        /// <summary>
        /// Nothing happens unless the note has a machine with at least one enabled instrument;
        /// productId picks the rated-energy rows used for the rated value and the over-limit check.
        /// </summary>
        public virtual void ReportEnergy(ProductionNote productionNote, Nullable<double> productId)
        {
            //获取能源仪表
            var instruments = this.Query<Instrument>()
                .Where(p => p.State == InstrumentState.Enable
                            && productionNote.MachineId.HasValue
                            && p.ResourceId == productionNote.MachineId.Value).ToList();

            if (instruments.Count > 0)
            {

                var energyDb = RepositoryFactory<EnergyRecord>.EntityList;

                //获取每半个小时能源
                var getEnergyDatas = GetEcemsDatasByNoteHalfHour(productionNote, instruments, energyDb);

                //获取上一次仪表采集记录
                var lastInstrumentDaqs = GetLastInstrumentDaq(energyDb, instruments);

                // Item1 is the merged ECEMS result and Item2 holds the energy types of the
                // instruments that returned at least one row.
                var ecemsBaseReturn = getEnergyDatas.Item1;

                int ecemsReturncode = ecemsBaseReturn.returncode;

                // On a nonzero code no consumption is written: every record of this note whose
                // state is not Finish is set to Finish and saved, a warning is logged, and the
                // method returns.
                if (ecemsReturncode != 0)
                {
                    var noEnergyRecords = Query<EnergyRecord>()
                        .Where(p => p.State != EnergyState.Finish
                                && p.ProductionNoteId == productionNote.Id)
                                .ToList();

                    noEnergyRecords.ForEach(p => p.State = EnergyState.Finish);

                    noEnergyRecords.Save();

                    LogManager.Logger.Warn(nameof(ReportEnergy) + "获取制令单能耗数据失败" + productionNote.No);

                    return;
                }

                // Rows for this product and rows with no product both qualify; the later lookup
                // takes the first row per energy type with no ordering applied, so which one wins
                // when both exist follows the query's result order.
                var ratedEnergyMaints = this.Query<RatedEnergyMaint>().Where(x => x.IsDeleted == false && (x.ProductId == productId || x.ProductId == null)).ToList();

                decimal finishQty = decimal.Zero;
                var types = getEnergyDatas.Item2;
                //每半个小时获取能源记录

                if (types.Count() > 0)
                {
                    // Only records still open are updated: this note, an energy type that got
                    // ECEMS data, TotalConsume still zero and no EndTime, which matches what
                    // GenerateEnergyRecords creates.
                    var energyRecords = Query<EnergyRecord>()
                    .Where(p => p.ProductionNoteId == productionNote.Id && types.Contains(p.EnergyType) && p.TotalConsume == decimal.Zero && p.EndTime == null)
                    .ToList();

                    energyRecords.ForEach(p =>
                    {
                        // The fallback reading must match energy type, circuit and a collect time
                        // equal to the record's BeginTime, so only a reading taken exactly at the
                        // record's start qualifies.
                        var lastInstrumentDaq = lastInstrumentDaqs.FirstOrDefault(x => x.Instrument.EnergyType == p.EnergyType && x.CircuitNo == p.Instrument.CircuitNo && x.CollectTime == p.BeginTime);
                        var data = ecemsBaseReturn.data?.FirstOrDefault(x => x.fCircuitid == p.Instrument.CircuitNo);
                        DateTime recordTime = data?.fCollecttime ?? Repo<EnergyRecord>().GetDbTime();
                        // The ECEMS row's consume value is used first; without a row the fallback
                        // reading is negated, and with neither the total is zero. Example: no row
                        // and a reading of 250 gives -250.
                        decimal total = data?.fConsumeValue ?? (-lastInstrumentDaq?.CollectValue) ?? 0;

                        // Vapour and water totals are scaled by 1000 before saving and before the
                        // rated comparison, e.g. 2.5 becomes 2500.
                        if (p.EnergyType.Belongs(EnergyType.Vapour, EnergyType.Water))
                            total *= 1000;

                        // One update statement per record; the Set calls below add columns and
                        // Execute sends it.
                        var single = DB.Update<EnergyRecord>().Where(x => x.Id == p.Id);

                        // A total above 90% of the rated quantity sets IsOver, e.g. rated 100 and
                        // total 95 gives 95 > 90. With no matching rated row the value is null,
                        // the lifted comparison is false, and IsOver is left as it was.
                        var ratedEnergyMaint = ratedEnergyMaints?.FirstOrDefault(x => x.EnergyType == p.EnergyType)?.EnergyQty;

                        if (ratedEnergyMaint != null) //保养值
                            single.Set(set => set.RatedConsume, ratedEnergyMaint);

                        //结单,判断是否完工
                        if (productionNote.State == ProdNoteState.Close)
                        {
                            //完成记录时间
                            single.Set(set => set.EndTime, recordTime);
                        }

                        //总能耗
                        single.Set(set => set.TotalConsume, total);

                        if (finishQty != decimal.Zero)
                            single.Set(set => set.AloneConsume, Math.Round((total) / finishQty, 3));

                        //判断是否超标

                        if (total > ratedEnergyMaint * 0.9m)
                            single.Set(set => set.IsOver, true);

                        single.Execute();
                    }
                    );



                }
            }
        }

        #endregion 能耗上报&结单


        #region 私有方法

        /// <summary>
        /// Queries ECEMS once per instrument, filtered by the instrument's circuit number and the
        /// BeginTime of its last energy record for this note, and merges the returned rows into one
        /// result. Instruments with no such record are logged and skipped, and so are instruments
        /// that return no rows. For a closed note it also adds the linked silk work order's id to
        /// WoIdCaches unless that order is cancelled or frozen.
        /// </summary>
        private Tuple<EcemsBaseReturn, IEnumerable<EnergyType>> GetEcemsDatasByNoteHalfHour(ProductionNote productionNote
            , EntityList<Instrument> instruments
            , EntityList<EnergyRecord> energyEntityList)
        {
            EcemsBaseReturn mergedEcemsReturn = new EcemsBaseReturn();

            List<EnergyType> types = new List<EnergyType>();

            foreach (var instrument in instruments)
            {
                EcemsMerDetailQueryCriteria ecemsMerDetailQueryCriteria = new EcemsMerDetailQueryCriteria();

                ecemsMerDetailQueryCriteria.Equals(m => m.metercode, instrument.CircuitNo);

                // LastOrDefault takes the last match in the list's own order.
                var energyRecord = energyEntityList
                    .Where(p => p.ProductionNoteId == productionNote.Id && p.InstrumentId == instrument.Id)
                    .LastOrDefault();

                if (energyRecord == null)
                {
                    LogManager.Logger.Error("获取生产通知单" + productionNote.No + "下的仪表：" + instrument.Code + "的未完结能源记录为空");
                    continue;
                }
                else
                {
                    // BeginTime, formatted to the second, becomes the collect-time filter of the
                    // query.
                    string beginTime = energyRecord.BeginTime.ToString("yyyy-MM-dd HH:mm:ss");

                    ecemsMerDetailQueryCriteria.Equals(m => m.collecttime, beginTime);

                    var ecemsReturn =
                        RF.Resolve<ECEMSBaseController>().GetEcemsBaseReturns(ecemsMerDetailQueryCriteria);

                    if (ecemsReturn.data != null && ecemsReturn.data.Any())
                    {
                        // The last returned row's collect time is replaced by its service time
                        // before the rows are merged.
                        ecemsReturn.data.Last().fCollecttime = ecemsReturn.data.Last().servicetime;
                        mergedEcemsReturn.data.AddRange(ecemsReturn.data);

                        // A type is added once per instrument with data, so two instruments of one
                        // type add it twice; the caller only uses Contains and Count, which this
                        // does not disturb.
                        types.Add(instrument.EnergyType);
                    }
                }
            }

            if (productionNote.State == ProdNoteState.Close)
            {
                // Only the first silk link found for the note is checked.
                var silkProductionNote = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == productionNote.Id).FirstOrDefault();

                if (silkProductionNote!=null && silkProductionNote.WorkOrder.State != WorkOrderState.Cancel &&
                                                   silkProductionNote.WorkOrder.State != WorkOrderState.Frozen)
                {
                    WoIdCaches.Instance.TryAdd(silkProductionNote.WorkOrderId);
                }
            }
            
            return new Tuple<EcemsBaseReturn, IEnumerable<EnergyType>>(mergedEcemsReturn, types);
        }

        /// <summary>
        /// Returns readings from the five days up to database time for the given instruments,
        /// loaded with view properties, keeping only readings at each circuit's newest collect
        /// time.
        /// </summary>
        private EntityList<InstrumentDaq> GetLastInstrumentDaq(EntityList<EnergyRecord> energyEntityList,
            EntityList<Instrument> instrumentEntityList)
        {
            var queryCriteria = Query<InstrumentDaq>();

            var dbTime = Repo<EnergyRecord>().GetDbTime();
            var beginTime = dbTime.AddDays(-5);
            queryCriteria.Where(x => x.CollectTime >= beginTime && x.CollectTime <= dbTime);

            // The latest reading time per circuit of the instruments.
            var instrumentIds = instrumentEntityList.Select(x => x.Id).ToList();
            var daqs = queryCriteria.Where(x => instrumentIds.Contains(x.InstrumentId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // A reading is kept when its time equals any circuit's newest time. Example: circuit
            // A's newest is 10:00 and B's is 10:30, so readings at either time pass, whatever
            // their circuit.
            var lastTimes = daqs.GroupBy(x => x.CircuitNo).Select(g => g.Max(x => x.CollectTime)).ToList();

            return new EntityList<InstrumentDaq>(daqs.Where(x => lastTimes.Contains(x.CollectTime)));
        }

        #endregion 私有方法
    }
}
