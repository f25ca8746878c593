/*
 * Queries instrument records and combines them with meter readings fetched from an
 * IInstrumentGather service resolved at runtime. List and lookup methods build a query step by
 * step, adding one Where per filled criterion, then page it, order it or eager-load view
 * properties. The report method pages instruments, sends their circuit numbers in one call, and
 * joins the readings back by circuit number. The daily job sums yesterday's consumption per
 * instrument group and per rule, and writes the totals so a rerun for the same day replaces
 * earlier results rather than adding to them.
 */
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.ECEMS;
using CYVIVO.EventMessages.ECEMS.Datas;
using CYVIVO.MES.Instruments.Enum;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.Instruments
{
    /// <summary>
    /// Read and aggregation operations over instruments, their energy readings and energy rules,
    /// inherited query and repository access coming from DomainController.
    /// </summary>
    public class Instrumentcontroller : DomainController
    {
        /// <summary>
        /// Filters are combined with AND because each Where is applied to the same query; a
        /// criterion left null or empty adds no condition.
        /// </summary>
        public virtual EntityList<Instrument> GetInstrumentList(InstrumentCriteria criteria)
        {
            var q = Query<Instrument>();
            if (!criteria.Code.IsNullOrEmpty())
            {
                var code = "%{0}%".FormatArgs(criteria.Code);
                q.Where(p => p.Code.Contains(code));
            }
            if (!criteria.Name.IsNullOrEmpty())
            {
                var name = "%{0}%".FormatArgs(criteria.Name);
                q.Where(p => p.Name.Contains(name));
            }
            if (criteria.InstrumentId != null)
            {
                q.Where(p => p.Id == criteria.InstrumentId);
            }
            //能源类型
            if (criteria.JoinEnergyTypeStr.IsNotEmpty())
            {
                List<EnergyType?> EnumList = new List<EnergyType?>();
                var energys = criteria.JoinEnergyTypeStr.Split(',');
                EnumList = energys.Select(p => (EnergyType?)Convert.ToInt32(p)).ToList();
                q.Where(p => EnumList.Contains(p.EnergyType));
            }
            if (criteria.EquipAccountId != null)
            {
                q.Where(p => p.EquipAccountId != null && p.EquipAccountId == criteria.EquipAccountId);
            }
            // Resource ids arrive as comma-separated text and are parsed to nullable doubles so
            // they compare with the nullable double ResourceId column.
            if (criteria.ResourceId.IsNotEmpty())
            {
                var structrid = criteria.ResourceId.Split(',');
                List<Nullable<double>> resourceDoubles = structrid.Select(m => (double?)Convert.ToDouble(m)).ToList();
                q.Where(p => resourceDoubles.Contains(p.ResourceId));
            }
            if (criteria.JoinRegionStr.IsNotEmpty())
            {
                List<InstrumentRegion?> EnumList = new List<InstrumentRegion?>();
                var regions = criteria.JoinRegionStr.Split(',');
                EnumList = regions.Select(p => (InstrumentRegion?)Convert.ToInt32(p)).ToList();
                q.Where(p => EnumList.Contains(p.Region));
            }
            if (criteria.State != null)
            {
                q.Where(p => p.State == criteria.State);
            }
            // Results are ordered by SerialNumber before paging so page boundaries stay stable
            // between requests.
            EntityList<Instrument> instruments = q.OrderBy(m => m.SerialNumber).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            return instruments;
        }

        public virtual Instrument GetInstrument(string code)
        {
            var q = Query<Instrument>();
            // A one-row page keeps the database from returning more than the first match; the
            // result is null when no instrument has this code.
            var spec = q.Where(p => p.Code == code).ToList(new PagingInfo(1, 1), new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            return spec;
        }

        /// <summary>
        /// 根据资源Id获取仪器列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<Instrument> GetInstruments(double machineId)
        {
            var q = Query<Instrument>();
            EntityList<Instrument> instruments = q.Where(p => p.ResourceId == machineId).ToList();
            return instruments;
        }

        /// <summary>
        /// 工序树型结构带根目录的
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<CYVIVO.Tech.Processs.Process> Getprocesss_Import()
        {
            var q = Query<CYVIVO.Tech.Processs.Process>();
            EntityList<CYVIVO.Tech.Processs.Process> flds = q.ToList();
            // Clearing the parent id on every loaded process means none of the returned items
            // refers to a parent.
            flds.ForEach(x => x.TreePId = null);
            return flds;
        }

        /// <summary>
        /// Builds one report row per instrument on the requested page, taking begin, end and
        /// consumption values from the gather service for the selected time range.
        /// </summary>
        public virtual EntityList<InstrumentReport> GetInstrumentReportList(InstrumentReportCriteria criteria)
        {
            EntityList<InstrumentReport> instrumentReports = new EntityList<InstrumentReport>();
            var q = Query<Instrument>();
            if (criteria.JoinRegionStr.IsNotEmpty())
            {
                List<InstrumentRegion?> EnumList = new List<InstrumentRegion?>();
                var regions = criteria.JoinRegionStr.Split(',');
                EnumList = regions.Select(p => (InstrumentRegion?)Convert.ToInt32(p)).ToList();
                q.Where(p => EnumList.Contains(p.Region));
            }
            if (criteria.JoinWorkShopId.IsNotEmpty())
            {
                var shopids = criteria.JoinWorkShopId.Split(',');
                List<Nullable<double>> workShopIdDoubles = shopids.Select(m => (double?)Convert.ToDouble(m)).ToList();
                q.Where(p => workShopIdDoubles.Contains(p.WorkShopId));
            }
            if (criteria.EnergyType != null)
            {
                q.Where(p => p.EnergyType == criteria.EnergyType);
            }
            if (criteria.ProcessId.IsNotEmpty())
            {
                var processids = criteria.ProcessId.Split(',');
                List<Nullable<double>> processDoubles = processids.Select(m => (double?)Convert.ToDouble(m)).ToList();
                q.Where(p => processDoubles.Contains(p.ProcessId));
            }

            if (criteria.ResourceId.IsNotEmpty())
            {
                var resourceids = criteria.ResourceId.Split(',');
                List<Nullable<double>> resourceDoubles = resourceids.Select(m => (double?)Convert.ToDouble(m)).ToList();
                q.Where(p => resourceDoubles.Contains(p.ResourceId));
            }
            if (criteria.InstrumentId.IsNotEmpty())
            {
                var instrumentids = criteria.InstrumentId.Split(',');
                List<Nullable<double>> instrumentDoubles = instrumentids.Select(m => (double?)Convert.ToDouble(m)).ToList();
                q.Where(p => instrumentDoubles.Contains(p.Id));
            }

            // Both range ends are checked before any database or service call, so a missing date
            // fails fast with a validation message.
            if (criteria.SelectDateDateRange.BeginValue == null)
            {
                throw new ValidationException("请选择开始时间".L10N());
            }

            DateTime endOfDay = DateTime.Now;
            // The end time is capped at the current time: a requested end of tomorrow becomes now,
            // while an earlier end is kept as given.
            if (criteria.SelectDateDateRange.EndValue != null)
            {
                endOfDay = Convert.ToDateTime(criteria.SelectDateDateRange.EndValue.Value) > DateTime.Now
                                            ? DateTime.Now
                                            : Convert.ToDateTime(criteria.SelectDateDateRange.EndValue.Value);
            }
            else
            {
                throw new ValidationException("请选择结束时间".L10N());
            }

            // Only the current page of instruments is loaded, so only those instruments' circuits
            // are sent to the gather service.
            EntityList<Instrument> instruments = q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            var circuitNos = instruments.Select(m => m.CircuitNo).ToList();
            EcemsBaseReturn rtnData = new EcemsBaseReturn();
            // With an empty page the service is not called and rtnData keeps its default instance,
            // whose data is handled as empty below.
            if (circuitNos.Count > 0)
            {
                // All circuit numbers of the page go in one request joined by "-", e.g.
                // "C1-C2-C3", with both times formatted as "yyyy-MM-dd HH:mm:ss".
                rtnData = AppRuntime.Service.Resolve<IInstrumentGather>().GetEcemsGather(string.Join("-", circuitNos), criteria.SelectDateDateRange.BeginValue.Value.ToString("yyyy-MM-dd HH:mm:ss"), endOfDay.ToString("yyyy-MM-dd HH:mm:ss"));
            }

            // Readings are keyed by circuit id and only the first record per circuit is kept, so a
            // circuit that returns several records contributes just one.
            var dic_rtnData = (rtnData.data ?? Enumerable.Empty<EcemsData>()).GroupBy(m => m.fCircuitid).ToDictionary(m => m.Key, m => m.FirstOrDefault());

            // The total count comes from the filtered query, not the page, so paging controls see
            // every matching instrument.
            int count = q.Count();
            instrumentReports.SetTotalCount(count);
            // Line numbers start at 1 on every page rather than continuing across pages.
            int line = 1;
            instruments.ForEach(m =>
            {
                InstrumentReport instrumentReport = new InstrumentReport();
                instrumentReport.LineNo = line;
                instrumentReport.Region = m.Region;
                instrumentReport.WorkShopId = m.WorkShopId;
                instrumentReport.EnergyType = m.EnergyType;
                instrumentReport.WorkShopName = m.WorkShop == null ? "" : m.WorkShop.Name;
                instrumentReport.ResourceName = m.ResourceName;
                instrumentReport.Process = m.Process;
                instrumentReport.ProcessName = m.Process == null ? "" : m.Process.Name;
                instrumentReport.Code = m.Code;
                instrumentReport.Name = m.Name;
                instrumentReport.UnitName = m.UnitName;
                instrumentReport.EquipAccountName = m.EquipAccountName;
                instrumentReport.CircuitNo = m.CircuitNo;
                // An instrument with no circuit number, or whose circuit returned nothing, keeps
                // empty reading fields instead of failing the whole report.
                if (m.CircuitNo != null && dic_rtnData.ContainsKey(m.CircuitNo))
                {
                    if (dic_rtnData[m.CircuitNo] != null)
                    {
                        instrumentReport.BeginValue = dic_rtnData[m.CircuitNo].fOrigValueStart;
                        instrumentReport.EndValue = dic_rtnData[m.CircuitNo].fOrigValueEnd;
                        instrumentReport.Cost = dic_rtnData[m.CircuitNo].fConsumeValue;
                        if (m.EnergyType.Belongs(EnergyType.Water, EnergyType.Vapour))  //蒸汽和水单位化为吨
                            instrumentReport.Cost = instrumentReport.Cost * 1000;
                    }
                }
                instrumentReports.Add(instrumentReport);
                line++;
            });

            instrumentReports.MarkSaved();
            return instrumentReports;
        }

        /// <summary>
        /// 统计昨日能耗数据
        /// </summary>
        public virtual void UpdateInstrumentEnergy()
        {
            // Flagged instruments are grouped by process, energy type and unit, and each group's
            // circuit numbers are joined with "-", so circuits A and B give one group keyed "A-B".
            var instrumentList = Query<Instrument>().Where(p => p.IsCalculate == true).ToList(new EagerLoadOptions().LoadWithViewProperty()).GroupBy(p => new { p.ProcessId, p.EnergyType, p.UnitId }).Select(p => new { p.Key.ProcessId, p.Key.EnergyType, p.Key.UnitId, CircuitNo = string.Join("-", p.Select(y => y.CircuitNo)) }).ToList();

            var now = DateTime.Now;
            var startOfDay = now.AddDays(-1).Date;
            var endOfDay = now.Date;

            var en = new EntityList<InstrumentEnergy>();
            foreach (var j in instrumentList)
            {
                // Splitting the joined key recovers each circuit; a null circuit number joins as
                // an empty string and is skipped by the empty check below.
                var circuitNos = j.CircuitNo.Split('-');
                decimal total = 0;
                foreach (var c in circuitNos)
                {
                    if (c == "")
                        continue;

                    EcemsBaseReturn rtnData = new EcemsBaseReturn();
                    decimal energy = 0;
                    // Midnight plus seven hours sets the window to 07:00 yesterday through 07:00
                    // today; each circuit is queried separately so its own readings can be
                    // retried.
                    rtnData = AppRuntime.Service.Resolve<IInstrumentGather>().GetEcemsGather(c, startOfDay.AddHours(7).ToString("yyyy-MM-dd HH:mm:ss"), endOfDay.AddHours(7).ToString("yyyy-MM-dd HH:mm:ss"));
                    if (rtnData.data != null)
                    {
                        energy = rtnData.data.Sum(m => m.fConsumeValue);
                    }
                    // A zero sum, whether from no data or from readings that sum to zero, triggers
                    // the same query with both ends moved five minutes earlier.
                    if (energy == 0)   //若上一天没有仪器数据，就抓上一天前5分钟的数据
                    {
                        rtnData = AppRuntime.Service.Resolve<IInstrumentGather>().GetEcemsGather(c, startOfDay.AddHours(7).AddMinutes(-5).ToString("yyyy-MM-dd HH:mm:ss"), endOfDay.AddHours(7).AddMinutes(-5).ToString("yyyy-MM-dd HH:mm:ss"));
                        if (rtnData.data != null)
                        {
                            energy = rtnData.data.Sum(m => m.fConsumeValue);
                        }
                    }
                    // A second retry moves both ends ten minutes earlier; if that is also zero,
                    // the circuit adds nothing to the group total.
                    if (energy == 0)
                    { //若上一天没有仪器数据，就抓上一天前10分钟的数据
                        rtnData = AppRuntime.Service.Resolve<IInstrumentGather>().GetEcemsGather(c, startOfDay.AddHours(7).AddMinutes(-10).ToString("yyyy-MM-dd HH:mm:ss"), endOfDay.AddHours(7).AddMinutes(-10).ToString("yyyy-MM-dd HH:mm:ss"));
                        if (rtnData.data != null)
                        {
                            energy = rtnData.data.Sum(m => m.fConsumeValue);
                        }
                    }
                    total += energy;
                }

                //第二次查询昨日数据
                InstrumentEnergy instrumentEnergy = new InstrumentEnergy();
                var query = Query<InstrumentEnergy>();
                // The existing record is found by the group's joined circuit key and yesterday's
                // midnight date, so this lookup decides between updating and inserting.
                var instrumentEnergys = query.Where(p => p.CircuitNo == j.CircuitNo && p.CalculateDate == DateTime.Parse(startOfDay.ToString("yyyy-MM-dd HH:mm:ss"))).FirstOrDefault();
                if (instrumentEnergys == null)
                {
                    instrumentEnergy.GenerateId();
                    instrumentEnergy.ProcessId = j.ProcessId;
                    instrumentEnergy.EnergyType = j.EnergyType;
                    instrumentEnergy.UnitId = j.UnitId;
                    instrumentEnergy.CircuitNo = j.CircuitNo;
                    instrumentEnergy.CalculateDate = DateTime.Parse(startOfDay.ToString("yyyy-MM-dd HH:mm:ss")); //统计结果是昨天日期
                    instrumentEnergy.Energy = total;
                    en.Add(instrumentEnergy);
                }
                else
                {
                    // Reusing the stored row keeps its id and other fields and replaces only its
                    // Energy with the new total.
                    instrumentEnergys.Energy = total;
                    en.Add(instrumentEnergys);
                }
            }
            // Every group's record is saved in one call after the loop, and only when at least one
            // group produced a record.
            if (en.Count > 0)
                RepositoryFactory.Save(en);


            var instrumentRules = DB.Query<InstrumentRule>().ToList(new EagerLoadOptions().LoadWithViewProperty());
            if (instrumentRules.Any())
            {
                // Yesterday's rule energy rows are deleted first so the inserts below replace
                // them; with no rules defined nothing is deleted.
                DB.Delete<InstrumentRuleEnergy>().Where(p => p.CalculateDate == DateTime.Parse(startOfDay.ToString("yyyy-MM-dd HH:mm:ss"))).Execute();
                foreach (var item in instrumentRules)
                {
                    var instrumentRule = item;
                    var instrumentRuleDetails = instrumentRule.InstrumentRuleDetailList;
                    decimal rule = 0;
                    if (instrumentRuleDetails.Any())
                    {
                        foreach (var detail in instrumentRuleDetails)
                        {
                            var energy = new EcemsBaseReturn();
                            // The format writes a literal 07 for the hour while minutes and
                            // seconds come from midnight, giving 07:00:00 on each date, the same
                            // window as above.
                            energy = AppRuntime.Service.Resolve<IInstrumentGather>().GetEcemsGather(detail.CircuitNo, startOfDay.ToString("yyyy-MM-dd 07:mm:ss"), endOfDay.ToString("yyyy-MM-dd 07:mm:ss"));
                            // Add details increase the total and Subtract details decrease it,
                            // e.g. Add 100 and Subtract 30 give 70; any other rule type and any
                            // empty response leave the total unchanged.
                            if (detail.RuleType == RuleType.Add)
                            {
                                if (energy.data != null)
                                {
                                    rule += energy.data.Sum(m => m.fConsumeValue);
                                }
                            }
                            if (detail.RuleType == RuleType.Subtract)
                            {
                                if (energy.data != null)
                                {
                                    rule -= energy.data.Sum(m => m.fConsumeValue);
                                }
                            }

                        }
                    }
                    // The rule's own Energy column is overwritten with the latest daily figure,
                    // while the row saved below keeps a per-day history.
                    DB.Update<InstrumentRule>().Set(p => p.Energy, rule).Where(p => p.Id == instrumentRule.Id).Execute();
                    var instrumentRuleEnergy = new InstrumentRuleEnergy()
                    {
                        EnergyType = instrumentRule.EnergyType,
                        Region = instrumentRule.Region,
                        WorkShopId = instrumentRule.WorkShopId,
                        ResourceId = instrumentRule.ResourceId,
                        ProcessId = instrumentRule.ProcessId,
                        Energy = rule,
                        CalculateDate = DateTime.Parse(startOfDay.ToString("yyyy-MM-dd HH:mm:ss"))
                    };
                    RepositoryFactory.Save(instrumentRuleEnergy);
                }
            }
        }
    }
}
