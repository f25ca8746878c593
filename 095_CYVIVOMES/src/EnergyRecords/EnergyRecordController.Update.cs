/*
 * Refreshes the running totals of open energy records. It loads the unfinished records of one
 * production note for the given instruments, matches each record to its instrument's circuit
 * number in the energy interface data, and overwrites TotalConsume with the summed consumption
 * before saving all loaded records.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ECEMS.Datas;
using CYVIVO.MES.Instruments;
using CYVIVO.MES.ProductionNotes;

namespace CYVIVO.MES.EnergyRecords
{
    public partial class EnergyRecordController
    {
        /// <summary>
        /// 生产维护：按能源接口返回的各回路能耗，更新通知单下各仪表未结束能耗记录的总能耗
        /// </summary>
        public virtual EntityList<EnergyRecord> UpdateEnergyRecords(ProductionNote productionNote,
            EntityList<Instrument> instruments, EcemsBaseReturn ecemsBaseReturn)
        {
            var noteId = productionNote.Id;
            var instrumentIds = instruments.Select(p => p.Id).ToList();
            var records = Query<EnergyRecord>()
                .Where(p => p.ProductionNoteId == noteId && p.EndTime == null && instrumentIds.Contains(p.InstrumentId.Value))
                .ToList();
            // A null reply or null data list is treated as no data, so every record is skipped and
            // saved unchanged.
            var datas = ecemsBaseReturn?.data ?? new System.Collections.Generic.List<EcemsData>();
            foreach (var record in records)
            {
                var instrument = instruments.FirstOrDefault(p => p.Id == record.InstrumentId);
                var circuitDatas = datas.Where(p => p.fCircuitid == instrument?.CircuitNo).ToList();
                if (circuitDatas.Count == 0) continue;
                // Replaces rather than adds: circuit rows of 12.5 and 7.5 set TotalConsume to 20
                // whatever it held before.
                record.TotalConsume = circuitDatas.Sum(p => p.fConsumeValue);
            }
            RepositoryFactory.Save(records);
            return records;
        }
    }
}
