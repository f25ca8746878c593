/*
 * Reads and writes instrument data-acquisition records. GetInstrumentDaqs is reached from
 * InstrumentDaqCriteria.Fetch and builds a filtered, ordered, paged query. GenerateInstrumentDaqs
 * turns one energy interface response into records for a production note and saves them together.
 * GetLastInstrumentDaqs loads a note's records for given instruments at exact collection times.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.ECEMS.Datas;
using CYVIVO.MES.Instruments;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.InstrumentDaqs
{
    public class InstrumentDaqController : DomainController
    {
        /// <summary>
        /// 查询仪表数采记录
        /// </summary>
        /// <param name="criteria">条件</param>
        /// <returns>仪表数采记录列表</returns>
        public virtual EntityList<InstrumentDaq> GetInstrumentDaqs(InstrumentDaqCriteria criteria)
        {
            var query = Query<InstrumentDaq>();

            // Both bounds are inclusive and each is optional, so an unset bound leaves that side
            // of the range open.
            if (criteria.CollectTime.BeginValue.HasValue)
                query.Where(p => p.CollectTime >= criteria.CollectTime.BeginValue);

            if (criteria.CollectTime.EndValue.HasValue)
                query.Where(p => p.CollectTime <= criteria.CollectTime.EndValue);

            if (criteria.InstrumentId.HasValue)
            {
                // The id is unwrapped into a plain Double local, so the expression compares
                // against a fixed value rather than the nullable criteria property.
                var instrumentId = criteria.InstrumentId.Value;
                query.Where(p => p.InstrumentId == instrumentId);
            }

            if (!String.IsNullOrEmpty(criteria.ProductionNoteNo))
            {
                // Wraps the entered text in % wildcards; for example "123" becomes "%123%" before
                // it reaches Contains.
                var prodNoteNo = "%{0}%".FormatArgs(criteria.ProductionNoteNo);
                // Only one matching note is taken, so records of any other note whose number also
                // contains the text are left out.
                var prodNote = Query<ProductionNote>().Where(p => p.No.Contains(prodNoteNo)).FirstOrDefault();
                if (prodNote != null)
                {
                    var prodNoteId = prodNote.Id;
                    query.Where(p => p.ProductionNoteId == prodNoteId);
                }
                else
                {
                    // With no matching note no record can qualify, so an empty list is returned
                    // without running the main query or applying paging.
                    return new EntityList<InstrumentDaq>();
                }
            }

            query.OrderBy(criteria.OrderInfoList);
            // Applies the criteria's paging and eagerly loads view properties so ProductionNoteNo,
            // MachineNo and the instrument fields are filled.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 生成仪表数采记录
        /// </summary>
        /// <param name="productionNote">通知单</param>
        /// <param name="instruments">仪表资料</param>
        /// <param name="ecemsBaseReturn">能源返回值</param>
        public virtual void GenerateInstrumentDaqs(ProductionNote productionNote, EntityList<Instrument> instruments, EcemsBaseReturn ecemsBaseReturn)
        {
            EntityList<InstrumentDaq> instrumentDaqs = new EntityList<InstrumentDaq>();
            // Collects distinct, non-empty circuit ids. If the response or its data is null, the
            // chain yields null. For example ids "A", "A", "" give ["A"].
            var fCircuitidList = ecemsBaseReturn?.data?.Select(p => p.fCircuitid)?.Where(p => !String.IsNullOrEmpty(p))?.Distinct()?.ToList();
            // A null or empty id list rejects the whole call before any instrument is queried or
            // anything is saved.
            if (fCircuitidList == null || !(fCircuitidList.Count > 0))
            {
                throw new ValidationException("能源接口没有返回设备编码".L10N());
            }
            // One query loads every instrument whose CircuitNo is among the ids, rather than one
            // lookup per reading.
            var instrumentList = Query<Instrument>().Where(p => fCircuitidList.Contains(p.CircuitNo)).ToList();

            // Produces one record per returned entry, so repeated readings for the same circuit
            // each become a record.
            ecemsBaseReturn.data.ForEach(rtnData =>
            {
                // If several loaded instruments share the circuit number, the first one is used.
                var instrument = instrumentList.FirstOrDefault(p => p.CircuitNo == rtnData.fCircuitid);
                if (instrument == null)
                {
                    // One unmatched circuit aborts the whole batch, because the exception is
                    // thrown before Save and nothing from this response is stored.
                    throw new ValidationException("没有找到【监测回路编号】为【{0}】的仪表".L10nFormat(rtnData.fCircuitid));
                }

                var instrumentDaq = new InstrumentDaq()
                {
                    CollectTime = rtnData.fCollecttime,
                    ProductionNoteId = productionNote.Id,
                    CollectValue = rtnData.fConsumeValue,
                    InstrumentId = instrument.Id
                };
                instrumentDaqs.Add(instrumentDaq);
            });
            // Saves all built records together, and only after every entry has found its
            // instrument.
            RepositoryFactory.Save(instrumentDaqs);
        }

        /// <summary>
        /// 取最后一个时间点的仪表数采记录
        /// </summary>
        /// <param name="productionNote">通知单</param>
        /// <param name="instruments">仪表资料</param>
        /// <param name="dateTimes">采集时间列表</param>
        /// <returns>某个时间点的数采记录</returns>
        public virtual EntityList<InstrumentDaq> GetLastInstrumentDaqs(ProductionNote productionNote, EntityList<Instrument> instruments, List<DateTime> dateTimes)
        {
            // The instrument ids go to SplitContains, whose callback receives a set of ids. A
            // record matches only when its note is this note, its instrument is in that set and
            // its CollectTime equals one of dateTimes exactly. View properties are loaded eagerly.
            return instruments.Select(p => p.Id).SplitContains(ids =>
                                Query<InstrumentDaq>().Where(p => p.ProductionNoteId == productionNote.Id
                                                                  && ids.Contains(p.InstrumentId)
                                                                  && dateTimes.Contains(p.CollectTime)).ToList(new EagerLoadOptions().LoadWithViewProperty()));
        }
    }
}
