/*
 * Holds the in-memory lookups a planning simulation uses while assigning process tech orders: maps
 * between ids and codes, links between each order and the order named as its next, suggested start
 * and end times, and temporary suggestions kept per code. One of the two
 * LoadProcessTechOrderRealtions overloads fills the relation and id/code maps, from loading rows
 * or from tech order entities. InitializeAssignTimes resets the suggestion maps, and the Get
 * methods read all these maps. AddAssignTimes, AddTempAssignTimes and GetTempPTOAssignTimes use
 * the suggestion maps without a null check, so InitializeAssignTimes must run before them.
 */
using CYVIVO.APS.AdvancePlan.Simulations.Assign;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.PeakEliminate;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.ViewModel;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.AssignHelpers
{
    /// <summary>
    /// Every member is a public mutable map or list. Each load or initialize call replaces the maps
    /// it builds rather than merging into them, so a reload discards their earlier contents.
    /// </summary>
    public class AssignCollection
    {
        /// <summary>
        /// 工艺卡工艺单编码与PlanId对照集
        /// </summary>
        public Dictionary<string, double> PTOCodeId { get; set; }

        /// <summary>
        /// Reverse of PTOCodeId, filled by the same load calls;
        /// GetProcessTechOrderIdAndCode(List&lt;double&gt;) reads it.
        /// </summary>
        public Dictionary<double, string> PTOIdCode { get; set; }

        /// <summary>
        /// 工艺卡工艺单缓存
        /// </summary>
        public Dictionary<double, SimpleTechOrderViewModel> PTOUpRealtions { get; set; }

        /// <summary>
        /// 工艺单下一工艺单工艺卡缓存
        /// </summary>
        public Dictionary<double, List<SimpleTechOrderViewModel>> PTODownRealtions { get; set; }

        /// <summary>
        /// 工艺卡工艺单缓存
        /// </summary>
        public Dictionary<string, ProcessTechOrderSuggest> PTOAssignTimes { get; set; }

        /// <summary>
        /// Keyed first by tech order code, then by the fid passed to AddTempAssignTimes; a later
        /// call with the same code and fid replaces the earlier suggestion.
        /// </summary>
        public Dictionary<string, Dictionary<double, ProcessTechOrderSuggest>> PTOTempAssignTimes { get; set; }

        /// <summary>
        /// Null until the first AddTempAssignTimes call creates it; after that it is only appended
        /// to, so details from repeated calls accumulate.
        /// </summary>
        public List<APLoadingDetail> TempLoadingDetails { get; set; }

        /// <summary>
        /// The only map created up front; nothing in this class writes to it.
        /// </summary>
        public Dictionary<double, double> MonthLoadingTotals { get; set; } = new Dictionary<double, double>();

        /// <summary>
        /// Filled outside this class; IsPeakCut reports whether it holds any entry.
        /// </summary>
        public Dictionary<double, PeakInfo> PeakInfos { get; set; }

        /// <summary>
        /// Builds both relation maps from loading rows, where one tech order may appear on several
        /// rows. PTODownRealtions is keyed by a row's NextProcessTechOrderId and lists one entry
        /// for every row naming that id as next, so repeated rows add repeated entries.
        /// PTOUpRealtions is keyed by the row's own id and holds a single entry for its next order,
        /// built from the first row that qualifies.
        /// </summary>
        public void LoadProcessTechOrderRealtions(List<APLoadingData> techOrders)
        {
            PTODownRealtions = new Dictionary<double, List<SimpleTechOrderViewModel>>();
            PTOUpRealtions = new Dictionary<double, SimpleTechOrderViewModel>();
            // First row per ProcessTechOrderId, used to look up the next order's code, product
            // order and tech when only its id is known.
            var threeTechOrders = techOrders.GroupBy(x => x.ProcessTechOrderId).ToDictionary(x => x.Key, y => y.FirstOrDefault());
            foreach (var techOrder in techOrders)
            {
                // ProductRelation below comes from the first row for this id, which need not be
                // the current row.
                if (techOrder.NextProcessTechOrderId.HasValue && threeTechOrders.ContainsKey(techOrder.ProcessTechOrderId))
                {
                    var preTechOrder = new SimpleTechOrderViewModel
                    {
                        ProcessTechOrderId = techOrder.ProcessTechOrderId,
                        ProcessTechOrderCode = techOrder.ProcessTechOrderCode,
                        ProductOrderId = techOrder.ProductOrderId,
                        ProcessTechId = techOrder.ProcessTechId,
                        ProductRelation = threeTechOrders[techOrder.ProcessTechOrderId].ProductRelation
                    };
                    if (!PTODownRealtions.ContainsKey(techOrder.NextProcessTechOrderId.Value))
                    {
                        PTODownRealtions.Add(techOrder.NextProcessTechOrderId.Value, new List<SimpleTechOrderViewModel> { preTechOrder });
                    }
                    else
                    {
                        PTODownRealtions[techOrder.NextProcessTechOrderId.Value].Add(preTechOrder);
                    }
                }
                // The next order must itself be among the rows, otherwise no up-link is made;
                // later rows for an id already linked are skipped.
                if (!PTOUpRealtions.ContainsKey(techOrder.ProcessTechOrderId) && techOrder.NextProcessTechOrderId.HasValue && threeTechOrders.ContainsKey(techOrder.NextProcessTechOrderId.Value))
                {
                    // Mixes sources: ProductRelation is the current row's, while code, product
                    // order and tech come from the next order's first row.
                    var nextTechOrder = new SimpleTechOrderViewModel
                    {
                        ProductRelation = techOrder.ProductRelation,
                        ProcessTechOrderId = techOrder.NextProcessTechOrderId.Value,
                        ProcessTechOrderCode = threeTechOrders[techOrder.NextProcessTechOrderId.Value].ProcessTechOrderCode,
                        ProductOrderId = threeTechOrders[techOrder.NextProcessTechOrderId.Value].ProductOrderId,
                        ProcessTechId = threeTechOrders[techOrder.NextProcessTechOrderId.Value].ProcessTechId
                    };
                    PTOUpRealtions.Add(techOrder.ProcessTechOrderId, nextTechOrder);
                }
            }
            // For a code shared by several rows, the id from the first row is kept.
            PTOCodeId = techOrders.GroupBy(x => x.ProcessTechOrderCode).ToDictionary(x => x.Key, y => y.FirstOrDefault()?.ProcessTechOrderId ?? 0);
            // When an id appears on several rows, the code from the first row is kept, as the
            // loop above tolerates repeated rows.
            PTOIdCode = techOrders.GroupBy(x => x.ProcessTechOrderId).ToDictionary(x => x.Key, y => y.First().ProcessTechOrderCode);
        }

        /// <summary>
        /// Builds the same maps from tech order entities. The down map is keyed by
        /// NextSchedulingOrderId, while the up map points at NextProcessTechOrderId and is only
        /// made when both ids are set and that order is in the list.
        /// </summary>
        public void LoadProcessTechOrderRealtions(List<ProcessTechOrder> techOrders)
        {
            PTODownRealtions = new Dictionary<double, List<SimpleTechOrderViewModel>>();
            PTOUpRealtions = new Dictionary<double, SimpleTechOrderViewModel>();
            var threeTechOrders = techOrders.ToDictionary(x => x.Id);
            foreach (var techOrder in techOrders)
            {
                if (techOrder.NextSchedulingOrderId.HasValue && threeTechOrders.ContainsKey(techOrder.Id))
                {
                    var preTechOrder = new SimpleTechOrderViewModel
                    {
                        ProcessTechOrderId = techOrder.Id,
                        ProcessTechOrderCode = techOrder.Code,
                        ProductOrderId = techOrder.ProductOrderId,
                        ProcessTechId = techOrder.ProcessTechId,
                        ProductRelation = threeTechOrders[techOrder.Id].ProductRelation
                    };
                    if (!PTODownRealtions.ContainsKey(techOrder.NextSchedulingOrderId.Value))
                    {
                        PTODownRealtions.Add(techOrder.NextSchedulingOrderId.Value, new List<SimpleTechOrderViewModel> { preTechOrder });
                    }
                    else
                    {
                        PTODownRealtions[techOrder.NextSchedulingOrderId.Value].Add(preTechOrder);
                    }
                }
                // Example: an order with NextSchedulingOrderId set but NextProcessTechOrderId null
                // gets a down entry under the scheduling id but no up entry.
                if (!PTOUpRealtions.ContainsKey(techOrder.Id) && techOrder.NextSchedulingOrderId.HasValue && techOrder.NextProcessTechOrderId.HasValue && threeTechOrders.ContainsKey(techOrder.NextProcessTechOrderId.Value))
                {
                    var nextTechOrder = new SimpleTechOrderViewModel
                    {
                        ProductRelation = techOrder.ProductRelation,
                        ProcessTechOrderId = techOrder.NextProcessTechOrderId.Value,
                        ProcessTechOrderCode = threeTechOrders[techOrder.NextProcessTechOrderId.Value].Code,
                        ProductOrderId = threeTechOrders[techOrder.NextProcessTechOrderId.Value].ProductOrderId,
                        ProcessTechId = threeTechOrders[techOrder.NextProcessTechOrderId.Value].ProcessTechId
                    };
                    PTOUpRealtions.Add(techOrder.Id, nextTechOrder);
                }
            }
            // Both maps throw on a duplicate Code or Id, as does threeTechOrders above, so each
            // ProcessTechOrder must be unique.
            PTOCodeId = techOrders.ToDictionary(x => x.Code, y => y.Id);
            PTOIdCode = techOrders.ToDictionary(x => x.Id, y => y.Code);
        }
        /// <summary>
        /// Resets both suggestion maps, the temporary one included, then loads plan rows followed
        /// by order rows. A repeated code overwrites the earlier suggestion's fields, so an order
        /// row wins over a plan row with the same ProcessTechOrderCode. A null or empty list is
        /// skipped.
        /// </summary>
        public void InitializeAssignTimes(List<APLoadingData> dicPlanDatas, List<APLoadingData> dicPoDatas)
        {
            PTOAssignTimes = new Dictionary<string, ProcessTechOrderSuggest>();
            PTOTempAssignTimes = new Dictionary<string, Dictionary<double, ProcessTechOrderSuggest>>();
            if (dicPlanDatas?.Count > 0)
            {
                foreach (var item in dicPlanDatas)
                {
                    CreateSuggestAddInPTOAssignTimes(item);
                }
            }

            if (dicPoDatas?.Count > 0)
            {
                foreach (var item in dicPoDatas)
                {
                    CreateSuggestAddInPTOAssignTimes(item);
                }
            }
        }

        /// <summary>
        /// A row missing either the suggested start or the end is ignored entirely. On a repeated
        /// code the existing suggestion is kept and its fields are overwritten with this row's
        /// values.
        /// </summary>
        private void CreateSuggestAddInPTOAssignTimes(APLoadingData aPLoadingData)
        {
            if (!aPLoadingData.ProcessSuggestStart.HasValue || !aPLoadingData.ProcessSuggestEnd.HasValue) return;
            if (!PTOAssignTimes.ContainsKey(aPLoadingData.ProcessTechOrderCode))
            {
                var suggest = new ProcessTechOrderSuggest
                {
                    APID = aPLoadingData.ID,
                    ProcessTechId = aPLoadingData.ProcessTechId,
                    ProcessTechOrderId = aPLoadingData.ProcessTechOrderId,
                    SuggestStart = aPLoadingData.ProcessSuggestStart.Value,
                    SuggestEnd = aPLoadingData.ProcessSuggestEnd.Value
                };
                PTOAssignTimes.Add(aPLoadingData.ProcessTechOrderCode, suggest);
            }
            else
            {
                PTOAssignTimes[aPLoadingData.ProcessTechOrderCode].APID = aPLoadingData.ID;
                PTOAssignTimes[aPLoadingData.ProcessTechOrderCode].ProcessTechId = aPLoadingData.ProcessTechId;
                PTOAssignTimes[aPLoadingData.ProcessTechOrderCode].ProcessTechOrderId = aPLoadingData.ProcessTechOrderId;
                PTOAssignTimes[aPLoadingData.ProcessTechOrderCode].SuggestStart = aPLoadingData.ProcessSuggestStart.Value;
                PTOAssignTimes[aPLoadingData.ProcessTechOrderCode].SuggestEnd = aPLoadingData.ProcessSuggestEnd.Value;
            }
        }

        /// <summary>
        /// Adds only when the code is absent; an existing suggestion, including one loaded by
        /// InitializeAssignTimes, is left unchanged. The id is stored as APID, and
        /// ProcessTechOrderId stays unset.
        /// </summary>
        public void AddAssignTimes(double id, string code, double processTechId, DateTime processSuggestStart, DateTime processSuggestEnd, ProductRelation? productRelation)
        {
            if (!PTOAssignTimes.ContainsKey(code))
            {
                var suggest = new ProcessTechOrderSuggest
                {
                    APID = id,
                    ProcessTechId = processTechId,
                    ProductRelation = productRelation,
                    SuggestStart = processSuggestStart,
                    SuggestEnd = processSuggestEnd
                };
                PTOAssignTimes.Add(code, suggest);
            }
        }

        /// <summary>
        /// The supplied loading details are appended to TempLoadingDetails whether the suggestion
        /// is new or replaces an earlier one. Calling twice with the same code and fid therefore
        /// stores the details twice but keeps only one suggestion.
        /// </summary>
        public void AddTempAssignTimes(double fid,double resourceGroupId, double processTechTypeId, double processTechId, decimal? intervalDays, string code, DateTime processSuggestStart, DateTime processSuggestEnd, List<APLoadingDetail> tempLoadingDetails, ProductRelation? productRelation)
        {
            if (TempLoadingDetails == null) TempLoadingDetails = new List<APLoadingDetail>();
            if (tempLoadingDetails != null && tempLoadingDetails.Count > 0) TempLoadingDetails.AddRange(tempLoadingDetails);
            var suggest = new ProcessTechOrderSuggest
            {
                ProcessTechTypeId = processTechTypeId,
                ProcessTechId = processTechId,
                IntervalDays = intervalDays,
                ResourceGroupId = resourceGroupId,
                SuggestStart = processSuggestStart,
                ProductRelation = productRelation,
                SuggestEnd = processSuggestEnd,
                IsTemp = true
            };
            // The first suggestion for a code creates its inner map keyed by fid.
            if (!PTOTempAssignTimes.ContainsKey(code))
            {
                var dict = new Dictionary<double, ProcessTechOrderSuggest>();
                dict.Add(fid, suggest);
                PTOTempAssignTimes.Add(code, dict);
            }
            else
            {
                
                if (!PTOTempAssignTimes[code].ContainsKey(fid))
                {
                    PTOTempAssignTimes[code].Add(fid, suggest);
                }
                else
                {
                    PTOTempAssignTimes[code][fid] = suggest;
                }
            }
            
        }

        /// <summary>
        /// Codes without a known id are dropped, so the result can be shorter than the input; input
        /// order and duplicates are kept. Throws if PTOCodeId has not been loaded and codes is not
        /// empty.
        /// </summary>
        public List<double> GetProcessTechOrderIdAndCode(List<string> codes)
        {
            return codes.Where(code => PTOCodeId.ContainsKey(code)).Select(code => PTOCodeId[code]).ToList();
        }

        /// <summary>
        /// Same translation from ids to codes through PTOIdCode, dropping unknown ids.
        /// </summary>
        public List<string> GetProcessTechOrderIdAndCode(List<double> ids)
        {
            return ids.Where(id => PTOIdCode.ContainsKey(id)).Select(id => PTOIdCode[id]).ToList();
        }

        /// <summary>
        /// Looks each id up in PTOUpRealtions and returns at most one entry per id: the order
        /// recorded as that id's next. Unknown ids are skipped, and an unloaded map gives an empty
        /// list.
        /// </summary>
        public List<SimpleTechOrderViewModel> GetPrevProcessTechOrder(List<double> processTechOrderIds)
        {
            var resultPTOs = new List<SimpleTechOrderViewModel>();
            if (PTOUpRealtions != null)
            {
                foreach (var id in processTechOrderIds.Where(id => PTOUpRealtions.ContainsKey(id)))
                {
                    resultPTOs.Add(PTOUpRealtions[id]);
                }
            }
            
            return resultPTOs;
        }

        /// <summary>
        /// Looks the ids up in PTODownRealtions and returns every order whose next id is one of
        /// them, flattened into one list; an unloaded map gives an empty list.
        /// </summary>
        public List<SimpleTechOrderViewModel> GetPostProcessTechOrder(List<double> processTechOrderIds)
        {
            var resultPTOs = new List<SimpleTechOrderViewModel>();
            if (PTODownRealtions != null)
            {
                foreach (var id in processTechOrderIds.Where(id => PTODownRealtions.ContainsKey(id)))
                {
                    resultPTOs.AddRange(PTODownRealtions[id]);
                }
            }
            return resultPTOs;
        }

        /// <summary>
        /// Only suggestions stored under the given fid are returned; with the default 0, entries
        /// added under any other fid are not seen.
        /// </summary>
        public List<ProcessTechOrderSuggest> GetTempPTOAssignTimes(List<string> codes, double fid = 0)
        {
            var resultPTOA = new List<ProcessTechOrderSuggest>();
            foreach (var code in codes)
            {
                if (PTOTempAssignTimes.ContainsKey(code) && PTOTempAssignTimes[code].ContainsKey(fid))
                {
                    resultPTOA.Add(PTOTempAssignTimes[code][fid]);
                }
            }
            return resultPTOA;
        }

        /// <summary>
        /// Counts recursively through GetPostProcessTechOrder: the entries found for the ids, plus
        /// those found for their ids, and so on until a step finds none. Example: ids [X] yield A
        /// and B, A yields C, and C and B yield nothing, so count = 2 + (1 + 0) = 3. An order
        /// reached along two paths is counted twice.
        /// </summary>
        public int GetPostCount(List<double> processTechOrderIds)
        {
            var count = 0;
            var postTechIds = GetPostProcessTechOrder(processTechOrderIds).Select(x => x.ProcessTechOrderId).ToList();
            count += postTechIds.Count;
            if (postTechIds.Count > 0)
            {
                var childccount = GetPostCount(postTechIds);
                count += childccount;
            }
            return count;
        }

        /// <summary>
        /// True only when PeakInfos is set and has at least one entry.
        /// </summary>
        public bool IsPeakCut()
        {
            if (PeakInfos != null && PeakInfos.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
