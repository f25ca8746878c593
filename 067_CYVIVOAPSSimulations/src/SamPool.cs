/*
 * Builds in-memory SAM lookup tables and uses them to answer which facilities can run a scheduling
 * task, or one of its details, and at what SAM. Load, or the lighter SimpleLoad, fills several
 * sources: per-order SAMs for the simulation window, mould resource lists with mould-item SAMs,
 * and a set of rule tables. Each rule row goes to one table according to which of process tech,
 * item, machine, machine type, item property and parameter category it sets. Mould-based tasks
 * read the mould tables. Other tasks use a per-order value when their order has one; otherwise
 * GetSamByRuleBase walks the rule tables from most to least specific and finally falls back to the
 * process tech's own SAM. ClearMemoryData nulls every table, so a load must run again before the
 * next lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.APS.ProcessTechs;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Items.ProductBoms;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Services;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.SubResources.ViewModel;
using CYVIVO.APS.SubResources;

namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// Uses From, To, Sim, KeyDivision and GetFacility from the DataPool base. Lookups only read
    /// the tables, so after a load the tables change only through another load or ClearMemoryData.
    /// </summary>
    public class SamPool : DataPool
    {
        /// <summary>
        /// DicSamFromPT starts as an empty map, so a lookup made before Load finds no
        /// order-specific SAMs rather than a null map. The rule tables start empty through their
        /// initializers. DicMouldRes, DicSamFromMouldeItem, TechSamList and DicProcessTech stay
        /// null until Load or SimpleLoad runs.
        /// </summary>
        public SamPool(DateTime from, DateTime to, Simulation sim) : base(from, to, sim)
        {
            DicSamFromPT = new Dictionary<double, Dictionary<double, ProcessTechSamInfo>>();
        }

        //********** Key 说明： P:ProcessTechID;M:ItemID;W:WipResourceId;WT:ResourceType;K:ItemExtProp;C:TechParamCategory
        private Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<string, ProcessTechSamInfo>>>> DicSAM_P_M_W_K { get; set; } = new Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<string, ProcessTechSamInfo>>>>();
        /// <summary>
        /// Same shape as DicSAM_P_M_W_K, but the third level is the machine type text; filled only
        /// from rules that name a type and no machine.
        /// </summary>
        private Dictionary<double, Dictionary<double, Dictionary<string, Dictionary<string, ProcessTechSamInfo>>>> DicSAM_P_M_WT_K { get; set; } = new Dictionary<double, Dictionary<double, Dictionary<string, Dictionary<string, ProcessTechSamInfo>>>>();
        //****************************************

        private Dictionary<double, Dictionary<double, Dictionary<double, ProcessTechSamInfo>>> DicSAM_P_M_W { get; set; } = new Dictionary<double, Dictionary<double, Dictionary<double, ProcessTechSamInfo>>>();
        /// <summary>
        /// Process tech → item → machine type → first rule of that type, for rows with item and
        /// type but no machine and no property.
        /// </summary>
        private Dictionary<double, Dictionary<double, Dictionary<string, ProcessTechSamInfo>>> DicSAM_P_M_WT { get; set; } = new Dictionary<double, Dictionary<double, Dictionary<string, ProcessTechSamInfo>>>();
        /// <summary>
        /// Process tech → item → property text → first rule, for rows with item and property but
        /// neither machine nor type; the lookup matches these by property intersection, not by
        /// exact key.
        /// </summary>
        private Dictionary<double, Dictionary<double, Dictionary<string, ProcessTechSamInfo>>> DicSAM_P_M_K { get; set; } = new Dictionary<double, Dictionary<double, Dictionary<string, ProcessTechSamInfo>>>();

        /// <summary>
        /// Flat tables keyed by two parts joined with KeyDivision; for example, process tech 12 and
        /// item 3001 give "12", KeyDivision, "3001". The lookup builds its key with
        /// StringBuilder.Append, which formats the doubles with the current culture just as
        /// ToString does here.
        /// </summary>
        private Dictionary<string, ProcessTechSamInfo> DicSAM_P_M { get; set; } = new Dictionary<string, ProcessTechSamInfo>();
        /// <summary>
        /// Key is process tech plus machine id, from rows with a machine but no item, type,
        /// property or category. Built without checking whether the machine is active.
        /// </summary>
        private Dictionary<string, ProcessTechSamInfo> DicSAM_P_W { get; set; } = new Dictionary<string, ProcessTechSamInfo>();
        /// <summary>
        /// Key is process tech plus machine type text, from rows that name only a process tech and
        /// a type.
        /// </summary>
        private Dictionary<string, ProcessTechSamInfo> DicSAM_P_WT { get; set; } = new Dictionary<string, ProcessTechSamInfo>();

        /// <summary>
        /// Process tech → parameter category → machine → first rule, active machines only; from
        /// rows with a category and machine but no item, type or property.
        /// </summary>
        private Dictionary<double, Dictionary<string, Dictionary<double, ProcessTechSamInfo>>> DicSAM_P_C_W { get; set; } = new Dictionary<double, Dictionary<string, Dictionary<double, ProcessTechSamInfo>>>();
        /// <summary>
        /// Process tech → parameter category → machine type → first rule, from rows with category
        /// and type but no machine, item or property.
        /// </summary>
        private Dictionary<double, Dictionary<string, Dictionary<string, ProcessTechSamInfo>>> DicSAM_P_C_WT { get; set; } = new Dictionary<double, Dictionary<string, Dictionary<string, ProcessTechSamInfo>>>();

        /// <summary>
        /// Key is process tech plus parameter category, from rows that set nothing else.
        /// </summary>
        private Dictionary<string, ProcessTechSamInfo> DicSAM_P_C { get; set; } = new Dictionary<string, ProcessTechSamInfo>();

        /// <summary>
        /// Process-tech-only rules, one per process tech (the first row found); the last rule table
        /// GetSamByRuleBase consults.
        /// </summary>
        private Dictionary<double, ProcessTechSamInfo> DicSAM_P { get; set; } = new Dictionary<double, ProcessTechSamInfo>();

        /// <summary>
        /// Per-order SAMs: process tech order id → machine id → value, for the Load window. When an
        /// order has an entry here, the rule tables are never consulted for it, even if its inner
        /// map is empty.
        /// </summary>
        private Dictionary<double, Dictionary<double, ProcessTechSamInfo>> DicSamFromPT { get; set; }

        /// <summary>
        /// Mould-item SAM keyed by mould id and item id joined with KeyDivision; one value per
        /// pair.
        /// </summary>
        private Dictionary<string, double> DicSamFromMouldeItem { get; set; }

        /// <summary>
        /// Mould id → its resource rows, kept in ascending Priority order by Load.
        /// </summary>
        private Dictionary<double, List<MouldResourceViewModel>> DicMouldRes { get; set; }

        /// <summary>
        /// Raw rule rows that every rule table is built from. Fetched once and reused by later
        /// CreateSamRuleObject calls until ClearMemoryData nulls the list.
        /// </summary>
        private List<ProcessTechSamInfo> TechSamList { get; set; }

        /// <summary>
        /// Process tech id → its info. It supplies the process tech type used to match facilities
        /// and the last-resort SAM. ToDictionary throws if the service returns two infos with the
        /// same id.
        /// </summary>
        public Dictionary<double, ProcessTechInfo> DicProcessTech { get; private set; }

        /// <summary>
        /// Full load: mould data first, then the rule tables, then order SAMs for From..To, then
        /// the process tech map if it is still missing.
        /// </summary>
        public override void Load()
        {
            List<MouldResourceViewModel> mouldResources = AppRuntime.Service.Resolve<SubResourceController>().GetMouldResByMould(new List<double>()).ToList();
            // Ordering by MouldId and then Priority before grouping keeps each mould's list in
            // ascending priority. GetMouldeSAM returns candidates in that order.
            mouldResources = mouldResources.OrderBy(x => x.MouldId).ThenBy(x => x.Priority).ToList();

            var arrs = mouldResources.GroupBy(x => x.MouldId);
            DicMouldRes = new Dictionary<double, List<MouldResourceViewModel>>();
            // One entry per mould id; GroupBy keeps the sorted order inside each group.
            foreach (var item in arrs)
            {
                DicMouldRes[item.Key] = item.ToList();
            }

            List<MouldMainItemInfo> mouldItems = AppRuntime.Service.Resolve<SubResourceController>().GetMouldMainItemInfos();
            // Several rows for one mould and item collapse to a single SAM; the first row of the
            // group wins.
            var arr2 = mouldItems.GroupBy(x => new { x.MouldId, x.ItemId });
            DicSamFromMouldeItem = new Dictionary<string, double>();
            // One builder is reused for every key; the Clear before each Append stops keys from
            // running together.
            StringBuilder builder = new StringBuilder();
            foreach (var item in arr2)
            {
                builder.Clear();
                // Same key format GetMouldeSAM builds; for example, mould 5 and item 3001 give
                // "5", KeyDivision, "3001".
                string key = builder.Append(item.Key.MouldId).Append(KeyDivision).Append(item.Key.ItemId).ToString();
                DicSamFromMouldeItem[key] = (double)item.First().Sam;
            }
            // Builds every rule table. It also loads DicProcessTech when that map is still null,
            // which normally makes the check at the end of Load a no-op.
            CreateSamRuleObject();

            // Recreated on every Load so orders from an earlier window do not linger.
            DicSamFromPT = new Dictionary<double, Dictionary<double, ProcessTechSamInfo>>();
            var samEntities = AppRuntime.Service.Resolve<PlanTaskController>().GetProcessTechOrderSam(From, To);
            var arrs2 = samEntities.GroupBy(x => x.ProcessTechOrderId);
            foreach (var item in arrs2)
            {
                // The inner map is created before any facility check. An order whose machines are
                // all inactive or unknown therefore still gets an empty entry. GetSAM then returns
                // no candidates for it, and GetSamBase returns null instead of falling back to the
                // rules.
                DicSamFromPT[item.Key] = new Dictionary<double, ProcessTechSamInfo>();
                foreach (var item2 in item)
                {
                    Facility facility = GetFacility(item2.WipResourceId);
                    // Keyed by machine id; a later row for the same order and machine overwrites
                    // an earlier one, so the last row read wins.
                    if (facility != null && facility.IsActivity)
                        DicSamFromPT[item.Key][item2.WipResourceId] = new ProcessTechSamInfo
                        {
                            WipResourceId = item2.WipResourceId,
                            Priority = item2.Priority,
                            Sam = item2.Sam,
                            Details = new List<ProcessTechSamInfoDetail>()
                        };
                }
            }

            // Loads the process tech map only when it is still null or empty; CreateSamRuleObject
            // above has usually filled it already.
            if (DicProcessTech.IsNullOrEmpty())
            {
                var processTechInfos = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechInfos();
                DicProcessTech = processTechInfos.ToDictionary(x => x.ProcessTechId);
            }
        }

        /// <summary>
        /// Lighter load without mould data or order SAMs. Both are reset to empty maps, so every
        /// lookup goes through the rule tables and mould lookups yield nothing (an empty list or
        /// 0). processTechIds reaches the rule fetch only if TechSamList is still null.
        /// </summary>
        public void SimpleLoad(List<double> processTechIds = null)
        {
            DicSamFromMouldeItem = new Dictionary<string, double>();

            DicMouldRes = new Dictionary<double, List<MouldResourceViewModel>>();

            DicSamFromPT = new Dictionary<double, Dictionary<double, ProcessTechSamInfo>>();

            CreateSamRuleObject(processTechIds);

            // Always refetched here, replacing any earlier process tech map.
            var processTechInfos = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechInfos();
            DicProcessTech = processTechInfos.ToDictionary(x => x.ProcessTechId);
        }

        /// <summary>
        /// TechSamList and DicProcessTech are fetched only when null, so after the first call the
        /// same rows are reused and processTechIds has no effect. The nested tables are recreated
        /// only if ClearMemoryData nulled them; otherwise the Init methods add or replace entries
        /// per process tech. The flat tables P_M, P_W, P_WT, P_C and P are replaced wholesale.
        /// </summary>
        private void CreateSamRuleObject(List<double> processTechIds = null)
        {
            if (TechSamList == null)
                TechSamList = AppRuntime.Service.Resolve<ProcessTechController>().GetAllProcessTechSamInfo(processTechIds);

            if (DicProcessTech == null)
            {
                List<ProcessTechInfo> processTechInfos = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechInfos();
                DicProcessTech = processTechInfos.ToDictionary(x => x.ProcessTechId);
            }

            // Needed after ClearMemoryData, which sets these tables to null; the Init methods
            // index into them without a null check.
            DicSAM_P_M_W_K = DicSAM_P_M_W_K ?? new Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<string, ProcessTechSamInfo>>>>();
            DicSAM_P_M_WT_K = DicSAM_P_M_WT_K ?? new Dictionary<double, Dictionary<double, Dictionary<string, Dictionary<string, ProcessTechSamInfo>>>>();
            DicSAM_P_M_W = DicSAM_P_M_W ?? new Dictionary<double, Dictionary<double, Dictionary<double, ProcessTechSamInfo>>>();
            DicSAM_P_M_WT = DicSAM_P_M_WT ?? new Dictionary<double, Dictionary<double, Dictionary<string, ProcessTechSamInfo>>>();
            DicSAM_P_M_K = DicSAM_P_M_K ?? new Dictionary<double, Dictionary<double, Dictionary<string, ProcessTechSamInfo>>>();
            DicSAM_P_C_W = DicSAM_P_C_W ?? new Dictionary<double, Dictionary<string, Dictionary<double, ProcessTechSamInfo>>>();
            DicSAM_P_C_WT = DicSAM_P_C_WT ?? new Dictionary<double, Dictionary<string, Dictionary<string, ProcessTechSamInfo>>>();

            // Each Init method selects the rows whose pattern of set and empty fields fits its
            // table. The patterns exclude one another, so a rule row lands in at most one table.
            // For example, a row with item and machine goes to P_M_W_K only when it has a
            // property, and otherwise to P_M_W.
            Init_P_M_W_K(TechSamList);
            Init_P_M_WT_K(TechSamList);

            Init_P_M_W(TechSamList);
            Init_P_M_WT(TechSamList);

            Init_P_M_K(TechSamList);

            Init_P_M(TechSamList);            
            Init_P_W(TechSamList);
            Init_P_WT(TechSamList);

            Init_P(TechSamList);

            Init_P_C_W(TechSamList);
            Init_P_C_WT(TechSamList);

            Init_P_C(TechSamList);
        }

        /// <summary>
        /// Takes rows with process tech, item, machine and property but no type; TechParamCategory
        /// is not checked. A machine that GetFacility does not find, or reports inactive, gets no
        /// key, but its process tech and item levels are still created and may stay empty.
        /// </summary>
        private void Init_P_M_W_K(List<ProcessTechSamInfo> techSamList)
        {
            List<ProcessTechSamInfo> samList = techSamList.Where(x => x.ProcessTechId > 0 && x.WipResourceId != null && x.ItemId != null && !string.IsNullOrEmpty(x.ItemExtProp) && string.IsNullOrEmpty(x.ResourceType)).ToList();

            var arrs = samList.GroupBy(x => x.ProcessTechId);

            foreach (var item in arrs)
            {
                // Assigning a fresh map replaces any earlier entry for this process tech, so a
                // rebuild drops that process tech's stale items.
                DicSAM_P_M_W_K[item.Key] = new Dictionary<double, Dictionary<double, Dictionary<string, ProcessTechSamInfo>>>();
                var arrs2 = item.GroupBy(x => x.ItemId);
                foreach (var item2 in arrs2)
                {
                    var arrs3 = item2.GroupBy(x => x.WipResourceId);

                    // Key.Value cannot be null here, because the filter kept only rows with ItemId
                    // set.
                    DicSAM_P_M_W_K[item.Key][item2.Key.Value] = new Dictionary<double, Dictionary<string, ProcessTechSamInfo>>();

                    foreach (var item3 in arrs3)
                    {
                        var facility = GetFacility(item3.Key.Value);
                        if (facility != null && facility.IsActivity)
                        {
                            // Properties are grouped within the machine group, and each property
                            // key stores the first rule of that machine with that property.
                            var arrs4 = item3.GroupBy(x => x.ItemExtProp);
                            DicSAM_P_M_W_K[item.Key][item2.Key.Value][item3.Key.Value] = new Dictionary<string, ProcessTechSamInfo>();
                            foreach (var item4 in arrs4)
                            {
                                // With several rows for one machine and property text, list order
                                // decides which one is stored.
                                var sam = item4.First();
                                DicSAM_P_M_W_K[item.Key][item2.Key.Value][item3.Key.Value][item4.Key] = sam;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Machine-type counterpart of Init_P_M_W_K. It has no facility check, so every type name
        /// in the rows is kept.
        /// </summary>
        private void Init_P_M_WT_K(List<ProcessTechSamInfo> techSamList)
        {
            //获取ItemId不为空且ProcessTechId > 0  ResourceType不为空 ItemExtProp不为空 WipResourceId为空的
            //获取 ItemExtProp不可以为null
            List<ProcessTechSamInfo> samList = techSamList.Where(x => x.ItemId != null && x.ProcessTechId > 0 && !string.IsNullOrEmpty(x.ResourceType) && !string.IsNullOrEmpty(x.ItemExtProp) && x.WipResourceId == null).ToList();

            var arrs = samList.GroupBy(x => x.ProcessTechId);

            foreach (var item in arrs)
            {
                DicSAM_P_M_WT_K[item.Key] = new Dictionary<double, Dictionary<string, Dictionary<string, ProcessTechSamInfo>>>();
                var arrs2 = item.GroupBy(x => x.ItemId);
                foreach (var item2 in arrs2)
                {
                    var arrs3 = item2.GroupBy(x => x.ResourceType);

                    DicSAM_P_M_WT_K[item.Key][item2.Key.Value] = new Dictionary<string, Dictionary<string, ProcessTechSamInfo>>();

                    foreach (var item3 in arrs3)
                    {
                        // As in Init_P_M_W_K, each property key for a machine type maps to the
                        // first rule of that type with that property.
                        var arrs4 = item3.GroupBy(x => x.ItemExtProp);
                        DicSAM_P_M_WT_K[item.Key][item2.Key.Value][item3.Key] = new Dictionary<string, ProcessTechSamInfo>();
                        foreach (var item4 in arrs4)
                        {
                            var sam = item4.First();
                            DicSAM_P_M_WT_K[item.Key][item2.Key.Value][item3.Key][item4.Key] = sam;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Machine-level rules for an item with no property: one rule per machine, the first in
        /// list order, for active machines only.
        /// </summary>
        private void Init_P_M_W(List<ProcessTechSamInfo> techSamList)
        {
            List<ProcessTechSamInfo> samList = techSamList.Where(x => x.ProcessTechId > 0 && x.WipResourceId != null && x.ItemId != null && string.IsNullOrEmpty(x.ItemExtProp) && string.IsNullOrEmpty(x.ResourceType)).ToList();

            var arrs = samList.GroupBy(x => x.ProcessTechId);

            foreach (var item in arrs)
            {
                DicSAM_P_M_W[item.Key] = new Dictionary<double, Dictionary<double, ProcessTechSamInfo>>();
                var arrs2 = item.GroupBy(x => x.ItemId);
                foreach (var item2 in arrs2)
                {
                    var arrs3 = item2.GroupBy(x => x.WipResourceId);

                    DicSAM_P_M_W[item.Key][item2.Key.Value] = new Dictionary<double, ProcessTechSamInfo>();

                    foreach (var item3 in arrs3)
                    {
                        var facility = GetFacility(item3.Key.Value);
                        if (facility != null && facility.IsActivity)
                        {
                            // Key.Value is non-null because the filter required WipResourceId.
                            DicSAM_P_M_W[item.Key][item2.Key.Value][item3.Key.Value] = item3.First();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One rule per process tech, item and machine type. There is no activity check here; the
        /// lookup matches against the requested facility's ResourceType instead.
        /// </summary>
        private void Init_P_M_WT(List<ProcessTechSamInfo> techSamList)
        {
            //获取ItemId不为空且ProcessTechId > 0  ResourceType不为空
            List<ProcessTechSamInfo> samList = techSamList.Where(x => x.ItemId != null && x.ProcessTechId > 0 && !string.IsNullOrEmpty(x.ResourceType) && string.IsNullOrEmpty(x.ItemExtProp) && x.WipResourceId == null).ToList();

            var arrs = samList.GroupBy(x => x.ProcessTechId);

            foreach (var item in arrs)
            {
                DicSAM_P_M_WT[item.Key] = new Dictionary<double, Dictionary<string, ProcessTechSamInfo>>();
                var arrs2 = item.GroupBy(x => x.ItemId);
                foreach (var item2 in arrs2)
                {
                    var arrs3 = item2.GroupBy(x => x.ResourceType);

                    DicSAM_P_M_WT[item.Key][item2.Key.Value] = new Dictionary<string, ProcessTechSamInfo>();

                    foreach (var item3 in arrs3)
                    {
                        var sam = item3.First();
                        DicSAM_P_M_WT[item.Key][item2.Key.Value][item3.Key] = sam;
                    }
                }
            }
        }

        /// <summary>
        /// Item plus property, with no machine or type. GetSamByRuleBase scans these by property
        /// intersection, so each distinct property text is one candidate.
        /// </summary>
        private void Init_P_M_K(List<ProcessTechSamInfo> techSamList)
        {
            //获取ItemId不为空且ProcessTechId > 0  ResourceType为空
            //获取 ItemExtProp不可以为null
            List<ProcessTechSamInfo> samList = techSamList.Where(x => x.ProcessTechId > 0 && x.ItemId != null && !string.IsNullOrEmpty(x.ItemExtProp) && string.IsNullOrEmpty(x.ResourceType) && x.WipResourceId == null).ToList();

            var arrs = samList.GroupBy(x => x.ProcessTechId);

            foreach (var item in arrs)
            {
                DicSAM_P_M_K[item.Key] = new Dictionary<double, Dictionary<string, ProcessTechSamInfo>>();
                var arrs2 = item.GroupBy(x => x.ItemId);
                foreach (var item2 in arrs2)
                {
                    var arrs3 = item2.GroupBy(x => x.ItemExtProp);

                    DicSAM_P_M_K[item.Key][item2.Key.Value] = new Dictionary<string, ProcessTechSamInfo>();

                    foreach (var item3 in arrs3)
                    {
                        var sam = item3.First();
                        DicSAM_P_M_K[item.Key][item2.Key.Value][item3.Key] = sam;
                    }
                }
            }
        }

        /// <summary>
        /// Item-level fallback with no property, machine or type. Grouping on the pair keeps the
        /// first rule, and the map is replaced rather than merged.
        /// </summary>
        private void Init_P_M(List<ProcessTechSamInfo> techSamList)
        {
            var key = string.Empty;
            List<ProcessTechSamInfo> samList = techSamList.Where(x => x.ProcessTechId > 0 && x.ItemId != null && string.IsNullOrEmpty(x.ItemExtProp) && string.IsNullOrEmpty(x.ResourceType) && x.WipResourceId == null).ToList();

            var arrs = samList.GroupBy(x => new { x.ProcessTechId, x.ItemId });

            DicSAM_P_M = new Dictionary<string, ProcessTechSamInfo>();
            foreach (var item in arrs)
            {
                var sam = item.First();
                key = item.Key.ProcessTechId.ToString() + KeyDivision + item.Key.ItemId.ToString();
                DicSAM_P_M[key] = sam;
            }
        }

        /// <summary>
        /// Machine-only rules (no item, type, property or category); no facility activity check is
        /// applied.
        /// </summary>
        private void Init_P_W(List<ProcessTechSamInfo> techSamList)
        {
            var key = string.Empty;
            //查找 ItemExtProp获取 ResourceType 都为 null 的
            List<ProcessTechSamInfo> samList = techSamList.Where(x => x.ProcessTechId > 0 && x.WipResourceId != null && x.ItemId == null && string.IsNullOrEmpty(x.ResourceType) && string.IsNullOrEmpty(x.ItemExtProp) && string.IsNullOrEmpty(x.TechParamCategory)).ToList();

            var arrs = samList.GroupBy(x => new { x.ProcessTechId, x.WipResourceId });

            DicSAM_P_W = new Dictionary<string, ProcessTechSamInfo>();
            foreach (var item in arrs)
            {
                var sam = item.First();
                key = item.Key.ProcessTechId.ToString() + KeyDivision + item.Key.WipResourceId.ToString();
                DicSAM_P_W[key] = sam;
            }
        }

        /// <summary>
        /// Type-only rules. The category must be empty; a row with a category and a type belongs to
        /// DicSAM_P_C_WT instead.
        /// </summary>
        private void Init_P_WT(List<ProcessTechSamInfo> techSamList)
        {
            var key = string.Empty;
            //查找WipResourceId 为空 ItemExtProp 都为 null 则表示只有工序和设备类型的
            List<ProcessTechSamInfo> samList = techSamList.Where(x => x.ProcessTechId > 0 && !string.IsNullOrEmpty(x.ResourceType) && x.ItemId == null && x.WipResourceId == null && string.IsNullOrEmpty(x.ItemExtProp) && string.IsNullOrEmpty(x.TechParamCategory)).ToList();

            var arrs = samList.GroupBy(x => new { x.ProcessTechId, x.ResourceType });

            DicSAM_P_WT = new Dictionary<string, ProcessTechSamInfo>();
            foreach (var item in arrs)
            {
                var sam = item.First();
                key = item.Key.ProcessTechId.ToString() + KeyDivision + item.Key.ResourceType;
                DicSAM_P_WT[key] = sam;
            }
        }

        /// <summary>
        /// Category plus machine rules. Item, property and type must be empty, and inactive or
        /// unknown machines are left out.
        /// </summary>
        private void Init_P_C_W(List<ProcessTechSamInfo> techSamList)
        {
            //查找 ItemExtProp获取 ResourceType 都为 null 的
            List<ProcessTechSamInfo> samList = techSamList.Where(x => x.WipResourceId != null && x.ProcessTechId > 0 && !string.IsNullOrEmpty(x.TechParamCategory) && x.ItemId == null && string.IsNullOrEmpty(x.ItemExtProp) && string.IsNullOrEmpty(x.ResourceType)).ToList();

            var arrs = samList.GroupBy(x => x.ProcessTechId);

            foreach (var item in arrs)
            {
                DicSAM_P_C_W[item.Key] = new Dictionary<string, Dictionary<double, ProcessTechSamInfo>>();
                var arrs2 = item.GroupBy(x => x.TechParamCategory);

                foreach (var item2 in arrs2)
                {
                    var arrs3 = item2.GroupBy(x => x.WipResourceId);

                    DicSAM_P_C_W[item.Key][item2.Key] = new Dictionary<double, ProcessTechSamInfo>();

                    foreach (var item3 in arrs3)
                    {
                        var facility = GetFacility(item3.Key.Value);
                        if (facility != null && facility.IsActivity)
                        {
                            var sam = item3.First();
                            DicSAM_P_C_W[item.Key][item2.Key][item3.Key.Value] = sam;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Category plus machine type rules, with no activity check.
        /// </summary>
        private void Init_P_C_WT(List<ProcessTechSamInfo> techSamList)
        {
            //判斷依據，工序，技術參數，設備類型，不爲空，Itemid為空，wipresourceid為空，ItemExtProp為空
            List<ProcessTechSamInfo> samList = techSamList.Where(x => x.ProcessTechId > 0 && !string.IsNullOrEmpty(x.TechParamCategory) && !string.IsNullOrEmpty(x.ResourceType) && x.WipResourceId == null && x.ItemId == null && string.IsNullOrEmpty(x.ItemExtProp)).ToList();

            var arrs = samList.GroupBy(x => x.ProcessTechId);

            foreach (var item in arrs)
            {
                DicSAM_P_C_WT[item.Key] = new Dictionary<string, Dictionary<string, ProcessTechSamInfo>>();
                var arrs2 = item.GroupBy(x => x.TechParamCategory);

                foreach (var item2 in arrs2)
                {
                    var arrs3 = item2.GroupBy(x => x.ResourceType);

                    DicSAM_P_C_WT[item.Key][item2.Key] = new Dictionary<string, ProcessTechSamInfo>();

                    foreach (var item3 in arrs3)
                    {
                        var sam = item3.First();
                        DicSAM_P_C_WT[item.Key][item2.Key][item3.Key] = sam;
                    }
                }
            }
        }

        /// <summary>
        /// Category-only rules, one per process tech and category; consulted after the category
        /// machine and category type tables fail.
        /// </summary>
        private void Init_P_C(List<ProcessTechSamInfo> techSamList)
        {
            var key = string.Empty;
            //查找 WipResourceId WipResourceId ItemId ItemExtProp 都为 null 的
            List<ProcessTechSamInfo> samList = techSamList.Where(x => x.ProcessTechId > 0 && !string.IsNullOrEmpty(x.TechParamCategory) && x.ItemId == null && x.WipResourceId == null && string.IsNullOrEmpty(x.ItemExtProp) && string.IsNullOrEmpty(x.ResourceType)).ToList();

            var arrs = samList.GroupBy(x => new { x.ProcessTechId, x.TechParamCategory });

            DicSAM_P_C = new Dictionary<string, ProcessTechSamInfo>();
            foreach (var item in arrs)
            {
                var sam = item.First();
                key = item.Key.ProcessTechId.ToString() + KeyDivision + item.Key.TechParamCategory;
                DicSAM_P_C[key] = sam;
            }
        }

        /// <summary>
        /// Process-tech-only rules. The category must also be empty, so a category row never serves
        /// as the general default.
        /// </summary>
        private void Init_P(List<ProcessTechSamInfo> techSamList)
        {
            //查找 WipResourceId WipResourceId ItemId ItemExtProp ResourceType 都为 null 的
            List<ProcessTechSamInfo> samList = techSamList.Where(x => x.ProcessTechId > 0 && x.ItemId == null && x.WipResourceId == null && string.IsNullOrEmpty(x.ItemExtProp) && string.IsNullOrEmpty(x.TechParamCategory) && string.IsNullOrEmpty(x.ResourceType)).ToList();

            var arrs = samList.GroupBy(x => x.ProcessTechId);

            DicSAM_P = new Dictionary<double, ProcessTechSamInfo>();
            foreach (var item in arrs)
            {
                // The first row wins when a process tech has several.
                DicSAM_P[item.Key] = item.First();
            }
        }

        /// <summary>
        /// Largest SAM over the task's details on the task's own facility (ResourceID), evaluated
        /// at StartTime. A detail whose lookup fails gives 0 and never raises the maximum, and an
        /// empty detail list returns 0. Example: details giving 30, 0 and 45 return 45.
        /// </summary>
        public virtual double GetMaxSam<D, R, M>(BaseTask<D, R, M> task) where D : BaseTaskDetail
           where R : BaseTaskSubRes
           where M : BaseTask<D, R, M>
        {
            double sam = 0;
            foreach (var item in task.CaculateDetails)
            {
                var newSam = GetSAM(task, item, task.StartTime);
                if (newSam > sam)
                {
                    sam = newSam;
                }
            }
            return sam;
        }

        /// <summary>
        /// Keeps values whose facility belongs to factoryID; facilities missing from
        /// Sim.DicAllFacility are kept. A factoryID of 0 or below disables filtering and returns a
        /// copy. Example: factory 2 with facilities 10 (factory 2), 11 (factory 3) and 12 (not in
        /// the map) keeps 10 and 12.
        /// </summary>
        private List<ValueAndPriority> FilterFactoryFas(double factoryID, IReadOnlyList<ValueAndPriority> lstVlues)
        {
            if (factoryID <= 0)
            {
                return lstVlues.ToList();
            }

            if (lstVlues == null || lstVlues.Count == 0)
            {
                return new List<ValueAndPriority>();
            }

            // Removal works on a copy, because removing from the list being enumerated would
            // throw.
            List<ValueAndPriority> lstNew = lstVlues.ToList();

            foreach (var item in lstVlues)
            {
                Facility tmp = null;
                if (Sim.DicAllFacility.TryGetValue(item.FacilityID, out tmp))
                {
                    if (tmp.FactoryID != factoryID)
                    {
                        lstNew.Remove(item);
                    }
                }
            }

            return lstNew;
        }

        /// <summary>
        /// Candidate facilities for a whole task. Each non-deleted detail yields a list, from the
        /// mould path or from the order/rule path. A facility survives only if it appears as many
        /// times as CaculateDetails has entries. All entries of surviving facilities, one per
        /// detail, are then filtered to AssignFactoryID.
        /// </summary>
        public virtual IReadOnlyList<ValueAndPriority> GetSAM<D, R, M>(BaseTask<D, R, M> vp, bool isThinkAuthority = true)
           where D : BaseTaskDetail
           where R : BaseTaskSubRes
           where M : BaseTask<D, R, M>
        {
            var algorithm = vp.AlgorithmMarking;
            IReadOnlyList<D> vDataApsDetailList = vp.CaculateDetails;

            List<ValueAndPriority> samList = new List<ValueAndPriority>();

            List<ValueAndPriority> superSamList = new List<ValueAndPriority>();

            foreach (var detail in vDataApsDetailList)
            {
                // Deleted details contribute no candidates.
                if (detail.OperateType == DBOperateType.Delete) continue;

                List<ValueAndPriority> tmpSamList = null;

                //如果有模具，那么用模具SAM
                if (algorithm == AlgorithmMarking.Mouldable)
                {
                    tmpSamList = GetMouldeSAM(vp.MouldId, detail.CaculateItemID, detail.ProcessTechTypeId, detail.FactoryID, isThinkAuthority);
                }
                else
                {
                    tmpSamList = GetSAM(detail.ProcessTechOrderID, detail.CaculateItemID, detail.ItemExtPropName, detail.TechParamCategory, detail.ProcessTechID, detail.FactoryID, isThinkAuthority);
                }

                // Stamps each entry with this detail's process tech order id, replacing the
                // process tech id that CreateVapObject put there.
                tmpSamList.ForEach(x => x.TechOrderId = detail.ProcessTechOrderID);

                samList.AddRange(tmpSamList.ToArray());
            }

            // Example: with details A and B, facility 5 is offered for both and facility 6 only
            // for A. Facility 5 is kept with two entries; facility 6 is dropped.
            var arrs = samList.GroupBy(x => x.FacilityID);
            foreach (var item in arrs)
            {
                if (item.Count() == vDataApsDetailList.Count())
                {
                    superSamList.AddRange(item.ToArray());
                }
            }

            //有些大厂可能刀頭非常多，而用戶只規劃本廠
            IReadOnlyList<ValueAndPriority> lstValues = FilterFactoryFas(vp.AssignFactoryID, superSamList);

            return lstValues;
        }

        /// <summary>
        /// Single SAM as a number. Finds the ValueAndPriority for one facility, then asks it for
        /// its value at toStart; no match gives 0.
        /// </summary>
        public virtual double GetSAM<D, R, M>(BaseTask<D, R, M> task, BaseTaskDetail detail, DateTime? toStart, double faId = -1, bool isThinkAuthority = true)
       where D : BaseTaskDetail
       where R : BaseTaskSubRes
       where M : BaseTask<D, R, M>
        {
            var m = GetSAM(task, detail, faId, isThinkAuthority);
            if (m == null)
            {
                return 0;
            }
            var value = m.GetSamValue(toStart);

            return value;
        }

        /// <summary>
        /// Checks in order: the detail's process tech is known; the facility (faId, or the task's
        /// ResourceID when faId ≤ 0) exists; it has the process tech's type; it is active unless
        /// isThinkAuthority is false; and it is in the detail's factory when one is set. Any
        /// failure returns null.
        /// </summary>
        public virtual ValueAndPriority GetSAM<D, R, M>(BaseTask<D, R, M> task, BaseTaskDetail detail, double faId = -1, bool isThinkAuthority = true)
         where D : BaseTaskDetail
         where R : BaseTaskSubRes
         where M : BaseTask<D, R, M>
        {
            if (!DicProcessTech.TryGetValue(detail.ProcessTechID, out ProcessTechInfo info))
            {
                return null;
            }

            if (faId <= 0) faId = task.ResourceID;
            var fa = GetFacility(faId);
            double proTechTypeId = info.ProcessTechTypeId;
            //如果只需要考虑开启的设备
            if (fa != null && fa.ProcessTechTypeId == proTechTypeId && (!isThinkAuthority || fa.IsActivity) && (detail.FactoryID <= 0 || detail.FactoryID == fa.FactoryID))
            {
                ValueAndPriority result;
                if (task.AlgorithmMarking == AlgorithmMarking.Mouldable)
                {
                    // The mould path builds a fresh result for this facility holding the mould
                    // SAM. That SAM is 0 when the mould, facility or mould-item pair is unknown,
                    // and no Priority is set here.
                    var samValue = GetMouldeSAM(task.MouldId, detail.CaculateItemID, faId, detail.ProcessTechTypeId, detail.FactoryID, isThinkAuthority);

                    result = new ValueAndPriority
                    {
                        Details = new List<ProcessTechSamInfoDetail>(),
                        FacilityID = faId,
                        IsFixDuration = false,
                        SamValue = samValue
                    };
                }
                else
                {
                    // Non-mould path: the order-specific value comes first, then the rules (see
                    // GetSamBase).
                    result = GetSamBase(detail.ProcessTechOrderID, detail.CaculateItemID, detail.ItemExtPropName, detail.TechParamCategory, detail.ProcessTechID, faId);
                }

                return result;
            }

            return null;

        }

        /// <summary>
        /// Candidates for one detail across all facilities. If the order has per-order SAMs,
        /// exactly those are returned, one per stored machine, with no type, factory or authority
        /// filter here. Otherwise every simulation facility of the process tech's type, and active
        /// when isThinkAuthority is set, is tried against the rule tables. Non-null results are
        /// then filtered by factory. An unknown process tech gives an empty list.
        /// </summary>
        public virtual List<ValueAndPriority> GetSAM(double processTechOrderId, double itemId, string itemExtProp, string techParamCategory, double processTechId, double factoryId, bool isThinkAuthority)
        {
            #region 说明
            //itemId(物料ID)，这个范围最窄，作为常用的判断。
            //processTechId(工序ID)，这个次之，在没有物料ID的时候，作为判断依据
            //proTechTypeId(工序类型ID)，这个作为通用的，比如钻台、研磨台这种大部分工序都通用的
            #endregion

            #region 将所有设备均值作为返参

            if (DicSamFromPT.ContainsKey(processTechOrderId))
            {
                List<ValueAndPriority> samList = new List<ValueAndPriority>();
                foreach (var item in DicSamFromPT[processTechOrderId].Values)
                {
                    samList.Add(CreateVapObject(item, item.WipResourceId == null ? -1 : item.WipResourceId.Value, processTechId));
                }
                return samList;
            }
            if (!DicProcessTech.TryGetValue(processTechId, out ProcessTechInfo info))
            {
                return new List<ValueAndPriority>();
            }
            double proTechTypeId = info.ProcessTechTypeId;
            List<ValueAndPriority> samList2 = new List<ValueAndPriority>();
            // With isThinkAuthority false, inactive facilities pass, but the process tech type
            // must still match.
            foreach (var item in Sim.DicAllFacility.Values)
            {
                //只计算开启的设备 && 将工序类型
                if ((isThinkAuthority && !item.IsActivity) || item.ProcessTechTypeId != proTechTypeId)
                    continue;
                // Returns null when no tier and no process tech SAM apply; such a facility is
                // simply left out.
                ValueAndPriority sam = GetSamByRuleBase(itemId, itemExtProp, techParamCategory, processTechId, item.ID);
                if (sam != null) samList2.Add(sam);
            }
            if (samList2.Count > 0)
            {
                return FilterFactoryFas(factoryId, samList2);
            }
            return new List<ValueAndPriority>();

            #endregion
        }

        /// <summary>
        /// A per-order value for this machine wins. An order that has per-order values but none for
        /// this machine yields null, with no rule fallback. Only orders absent from DicSamFromPT
        /// fall through to GetSamByRuleBase.
        /// </summary>
        private ValueAndPriority GetSamBase(double processTechOrderId, double itemId, string itemExtProp, string techParamCategory, double processTechId, double resId)
        {
            if (DicSamFromPT.ContainsKey(processTechOrderId) && DicSamFromPT[processTechOrderId].ContainsKey(resId))
            {
                return CreateVapObject(DicSamFromPT[processTechOrderId][resId], resId, processTechId);
            }
            else if (DicSamFromPT.ContainsKey(processTechOrderId))
            {
                return null;
            }
            ValueAndPriority sam = GetSamByRuleBase(itemId, itemExtProp, techParamCategory, processTechId, resId);
            return sam;
        }

        /// <summary>
        /// 基础数据得到Sam均值
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="itemExtProp"></param>
        /// <param name="techParamCategory"></param>
        /// <param name="processTechId"></param>
        /// <param name="resId"></param>
        /// <returns></returns>
        public ValueAndPriority GetSamByRuleBase(double itemId, string itemExtProp, string techParamCategory, double processTechId, double resId)
        {
            #region 按照优先级顺序，遍历可能性

            // Tiers from most to least specific: item+machine+property, item+machine,
            // item+type+property, item+type, item+property, item. Next, only when a category is
            // given: category+machine, category+type, category. Then machine, type, process tech
            // alone, and finally the process tech's own SAM; the first hit returns. Property tiers
            // need a non-empty itemExtProp and pass when IntersectPropertyGroup reports overlap
            // between the rule's parsed properties and the requested ones.
            if (!string.IsNullOrEmpty(itemExtProp)
                && DicSAM_P_M_W_K.ContainsKey(processTechId)
                && DicSAM_P_M_W_K[processTechId].ContainsKey(itemId)
                && DicSAM_P_M_W_K[processTechId][itemId].TryGetValue(resId, out Dictionary<string, ProcessTechSamInfo> itemIdAndWipResourceExts))
            {
                // When several property rules exist for this machine, the first in enumeration
                // order that intersects is returned.
                foreach (var item in itemIdAndWipResourceExts)
                {
                    if (item.Value.ItemExtProp.ItemExtPropToList(itemId).IntersectPropertyGroup(itemExtProp.ItemExtPropToList(itemId)))
                        return CreateVapObject(item.Value, resId, processTechId);
                }
            }

            // This tier does not look up the facility; only activity at table build time applies.
            if (DicSAM_P_M_W.ContainsKey(processTechId)
            && DicSAM_P_M_W[processTechId].ContainsKey(itemId)
            && DicSAM_P_M_W[processTechId][itemId].TryGetValue(resId, out ProcessTechSamInfo itemIdAndWipResource))
            {
                return CreateVapObject(itemIdAndWipResource, resId, processTechId);
            }

            // The type tiers need the facility's ResourceType; an unknown facility, or one without
            // a type, skips them.
            var fa = GetFacility(resId);
            if (fa != null && !string.IsNullOrEmpty(itemExtProp) && !string.IsNullOrEmpty(fa.ResourceType)
                && DicSAM_P_M_WT_K.ContainsKey(processTechId)
                && DicSAM_P_M_WT_K[processTechId].ContainsKey(itemId)
                && DicSAM_P_M_WT_K[processTechId][itemId].TryGetValue(fa.ResourceType, out Dictionary<string, ProcessTechSamInfo> itemIdAndResourceTypeExts))
            {
                foreach (var item in itemIdAndResourceTypeExts)
                {
                    if (item.Value.ItemExtProp.ItemExtPropToList(itemId).IntersectPropertyGroup(itemExtProp.ItemExtPropToList(itemId)))
                        return CreateVapObject(item.Value, resId, processTechId);
                }
            }

            if (fa != null && !string.IsNullOrEmpty(fa.ResourceType)
                && DicSAM_P_M_WT.ContainsKey(processTechId)
                && DicSAM_P_M_WT[processTechId].ContainsKey(itemId)
                && DicSAM_P_M_WT[processTechId][itemId].TryGetValue(fa.ResourceType, out ProcessTechSamInfo itemIdAndWipResourceType))
            {
                return CreateVapObject(itemIdAndWipResourceType, resId, processTechId);
            }

            // Machine-independent: every facility asked for gets the same item-and-property rule,
            // reported under its own id.
            if (!string.IsNullOrEmpty(itemExtProp)
            && DicSAM_P_M_K.ContainsKey(processTechId)
            && DicSAM_P_M_K[processTechId].TryGetValue(itemId, out Dictionary<string, ProcessTechSamInfo> itemIdAndItemExts))
            {
                foreach (var item in itemIdAndItemExts)
                {
                    if (item.Value.ItemExtProp.ItemExtPropToList(itemId).IntersectPropertyGroup(itemExtProp.ItemExtPropToList(itemId)))
                        return CreateVapObject(item.Value, resId, processTechId);
                }
            }

            // Example: process tech 12 and item 3001 give the key "12", KeyDivision, "3001", the
            // same text Init_P_M built.
            StringBuilder builder = new StringBuilder();
            var key = builder.Append(processTechId).Append(KeyDivision).Append(itemId).ToString();
            if (DicSAM_P_M.ContainsKey(key))
            {
                var itemIdAndProcess = DicSAM_P_M[key];
                return CreateVapObject(itemIdAndProcess, resId, processTechId);
            }

            // The category tiers run only when the detail carries a category. The two
            // machine-level ones also require the facility to be active now, unlike the item
            // tiers.
            builder.Clear();
            if (!string.IsNullOrEmpty(techParamCategory))
            {
                if (fa != null && fa.IsActivity
                    && DicSAM_P_C_W.ContainsKey(processTechId)
                    && DicSAM_P_C_W[processTechId].ContainsKey(techParamCategory)
                    && DicSAM_P_C_W[processTechId][techParamCategory].TryGetValue(resId, out ProcessTechSamInfo itemIdAndWipResource2))
                {
                    return CreateVapObject(itemIdAndWipResource2, resId, processTechId);
                }

                if (fa != null && fa.IsActivity &&
                    !string.IsNullOrEmpty(fa.ResourceType)
                    &&
                    (DicSAM_P_C_WT.ContainsKey(processTechId)
                    && DicSAM_P_C_WT[processTechId].ContainsKey(techParamCategory)
                    && DicSAM_P_C_WT[processTechId][techParamCategory].TryGetValue(fa.ResourceType, out itemIdAndWipResource2))
                    )
                {
                    return CreateVapObject(itemIdAndWipResource2, resId, processTechId);
                }

                key = builder.Append(processTechId).Append(KeyDivision).Append(techParamCategory).ToString();
                if (DicSAM_P_C.TryGetValue(key, out var itemIdAndProcess1))
                {
                    return CreateVapObject(itemIdAndProcess1, resId, processTechId);
                }
                // The builder is emptied on each path that appended, so the next key starts clean.
                builder.Clear();
            }

            // Machine-only rule; for example, process tech 12 on machine 7 gives "12",
            // KeyDivision, "7".
            key = builder.Append(processTechId).Append(KeyDivision).Append(resId).ToString();
            if (DicSAM_P_W.TryGetValue(key, out var itemIdAndProcess2))
            {
                return CreateVapObject(itemIdAndProcess2, resId, processTechId);
            }

            builder.Clear();
            if (fa != null && !string.IsNullOrEmpty(fa.ResourceType))
            {
                // Type-only rule, keyed by the facility's ResourceType text.
                key = builder.Append(processTechId).Append(KeyDivision).Append(fa.ResourceType).ToString();
                if (DicSAM_P_WT.TryGetValue(key, out var itemIdAndProcess3))
                {
                    return CreateVapObject(itemIdAndProcess3, resId, processTechId);
                }
            }

            builder.Clear();
            if (DicSAM_P.TryGetValue(processTechId, out var itemIdAndProcess4))
            {
                return CreateVapObject(itemIdAndProcess4, resId, processTechId);
            }
            //需求：如果SAM值是0，自动默认工艺的SAM
            if (DicProcessTech.TryGetValue(processTechId, out var procInfo) && procInfo.SAM.HasValue && procInfo.SAM.Value > 0)
            {
                // Last resort, with a fixed Priority of 100 and no fix-duration flag. A process
                // tech SAM that is absent, zero or negative falls through to null.
                return new ValueAndPriority
                {
                    FacilityID = resId,
                    Priority = 100,
                    SamValue = Convert.ToDouble(procInfo.SAM.Value),
                    Details = new List<ProcessTechSamInfoDetail>()
                    {
                    }
                };
            }
            // Null makes the list GetSAM skip this facility, GetSamBase pass null upward, and the
            // numeric GetSAM return 0.
            return null;
            #endregion
        }

        /// <summary>
        /// 创建返参
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="resId"></param>
        /// <param name="processTechId"></param>
        /// <returns></returns>
        private ValueAndPriority CreateVapObject(ProcessTechSamInfo obj, double resId, double processTechId)
        {
            // FacilityID is the requested machine even when the rule was keyed by type, category
            // or nothing, so one rule can yield results for many machines. TechOrderId receives
            // the process tech id here; the task-level GetSAM overwrites it. Details is the rule's
            // own list object, shared by every result built from that rule.
            ValueAndPriority sam = new ValueAndPriority
            {
                Priority = obj.Priority,
                FacilityID = resId,
                TechOrderId = processTechId,
                SamValue = (double)obj.Sam,
                IsFixDuration = obj.FixDuration,
                TechParamCategory = obj.TechParamCategory,
                Details = obj.Details
            };
            return sam;
        }

        /// <summary>
        /// Candidates from the mould's resource list. Each resource of the given process tech type
        /// becomes one entry with the shared mould-item SAM and the resource's own priority.
        /// Nothing is returned when the mould is unknown or has no SAM for this item. Resources
        /// whose facility is unknown, or inactive while isThinkAuthority is set, are skipped.
        /// </summary>
        protected virtual List<ValueAndPriority> GetMouldeSAM(double moudleId, double caculateItemID, double proTechTypeId, double factoryId, bool isThinkAuthority = true)
        {
            if (!DicMouldRes.ContainsKey(moudleId)) return new List<ValueAndPriority>();
            StringBuilder builder = new StringBuilder();
            string key = builder.Append(moudleId).Append(KeyDivision).Append(caculateItemID).ToString();

            var mouldRess = DicMouldRes[moudleId];
            List<ValueAndPriority> lstSAM = new List<ValueAndPriority>();
            // Resources keep the ascending priority order Load sorted them in, so the output does
            // too.
            foreach (var item in mouldRess.Where(p => p.ProcessTechTypeId == proTechTypeId))
            {
                if (DicSamFromMouldeItem != null && DicSamFromMouldeItem.ContainsKey(key))
                {
                    var fa = GetFacility(item.WipResourceId);
                    if (fa != null && isThinkAuthority && !fa.IsActivity)
                    {
                        continue;
                    }

                    if (fa != null)
                    {
                        var vap = new ValueAndPriority
                        {
                            FacilityID = item.WipResourceId,
                            SamValue = DicSamFromMouldeItem[key],
                            Priority = item.Priority
                        };

                        lstSAM.Add(vap);
                    }

                }
            }
            return lstSAM;
        }

        /// <summary>
        /// SAM of one mould on one facility. Returns 0 unless the facility exists, passes the
        /// activity and factory checks, is listed for the mould with the given process tech type,
        /// and the mould-item pair has a SAM. Example: mould 5 lists facility 7 with that type and
        /// holds 40 for item 3001, so facility 7 gives 40; facility 8, not listed, gives 0.
        /// </summary>
        public virtual double GetMouldeSAM(double moudleId, double caculateItemID, double faId, double proTechTypeId, double factoryId, bool isThinkAuthority = true)
        {
            //如果只需要考虑开启的设备
            var fa = GetFacility(faId);
            if (fa != null && (!isThinkAuthority || fa.IsActivity) && (factoryId <= 0 || fa.FactoryID == factoryId))
            {
                if (!DicMouldRes.ContainsKey(moudleId) || DicMouldRes[moudleId].FirstOrDefault(x => x.WipResourceId == faId && x.ProcessTechTypeId == proTechTypeId) == null) return 0;
                StringBuilder builder = new StringBuilder();
                string key = builder.Append(moudleId).Append(KeyDivision).Append(caculateItemID).ToString();
                if (DicSamFromMouldeItem != null && DicSamFromMouldeItem.ContainsKey(key))
                    return DicSamFromMouldeItem[key];
            }
            return 0;
        }

        /// <summary>
        /// Empties and nulls every table and list. Lookups after this would dereference null maps,
        /// so Load or SimpleLoad must run first. Both rebuild every field cleared here:
        /// CreateSamRuleObject refetches TechSamList and DicProcessTech because they are null, and
        /// recreates the nested tables.
        /// </summary>
        public virtual void ClearMemoryData()
        {
            if (DicSAM_P_M_W_K != null)
            {
                DicSAM_P_M_W_K.Clear();
                DicSAM_P_M_W_K = null;
            }

            if (DicSAM_P_M_WT_K != null)
            {
                DicSAM_P_M_WT_K.Clear();
                DicSAM_P_M_WT_K = null;
            }

            if (DicSAM_P_M_W != null)
            {
                DicSAM_P_M_W.Clear();
                DicSAM_P_M_W = null;
            }

            if (DicSAM_P_M_WT != null)
            {
                DicSAM_P_M_WT.Clear();
                DicSAM_P_M_WT = null;
            }

            if (DicSAM_P_M_K != null)
            {
                DicSAM_P_M_K.Clear();
                DicSAM_P_M_K = null;
            }

            if (DicSAM_P_M != null)
            {
                DicSAM_P_M.Clear();
                DicSAM_P_M = null;
            }

            if (DicSAM_P_W != null)
            {
                DicSAM_P_W.Clear();
                DicSAM_P_W = null;
            }

            if (DicSAM_P_WT != null)
            {
                DicSAM_P_WT.Clear();
                DicSAM_P_WT = null;
            }

            if (DicSAM_P_C_W != null)
            {
                DicSAM_P_C_W.Clear();
                DicSAM_P_C_W = null;
            }

            if (DicSAM_P_C_WT != null)
            {
                DicSAM_P_C_WT.Clear();
                DicSAM_P_C_WT = null;
            }

            if (DicSAM_P_C != null)
            {
                DicSAM_P_C.Clear();
                DicSAM_P_C = null;
            }

            if (DicSAM_P != null)
            {
                DicSAM_P.Clear();
                DicSAM_P = null;
            }

            if (DicSamFromPT != null)
            {
                DicSamFromPT.Clear();
                DicSamFromPT = null;
            }

            if (DicSamFromMouldeItem != null)
            {
                DicSamFromMouldeItem.Clear();
                DicSamFromMouldeItem = null;
            }

            if (DicMouldRes != null)
            {
                DicMouldRes.Clear();
                DicMouldRes = null;
            }

            // Because TechSamList is nulled, the next load refetches the rules and can apply a new
            // processTechIds filter.
            if (TechSamList != null)
            {
                TechSamList.Clear();
                TechSamList = null;
            }

            // DicProcessTech is public, so a caller still holding this map sees it emptied by
            // Clear.
            if (DicProcessTech != null)
            {
                DicProcessTech.Clear();
                DicProcessTech = null;
            }
        }
    }
}
