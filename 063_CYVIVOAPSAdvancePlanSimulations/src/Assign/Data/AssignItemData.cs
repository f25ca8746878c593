using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign.Data
{
	[Serializable]
	public class AssignItemData
	{
		public double ProductOrderId { get; set; }

		public bool IsLocked { get; set; }

		public int NodeNumber { get; set; }

		public double ProcessTechOrderId { get; set; }

		public double? ProcessItemId { get; set; }

		public double? ResourceGroupId { get; set; }

		public string ResourceGroupName { get; set; }

		public string ProcessTechCode { get; set; }

		public string ProcessTechName { get; set; }

		public double? ProcessModelId { get; set; }

		public double ProcessTechTypeId { get; set; }

		public string ProcessTechTypeCode { get; set; }

		public string ProcessTechTypeName { get; set; }

		public double ProcessTechId { get; set; }

		public string ProcessTechOrderCode { get; set; }

		public decimal Amount { get; set; }

		public decimal UnArrageQty { get; set; }

		public string EnterpriseName { get; set; }

		public string ProcessOrderStateStr { get; set; }

		public DateTime? ProcessRawMaterialDate { get; set; }

		public DateTime RequireDelivery { get; set; }

		public DateTime PromiseDelivery { get; set; }

		public bool IsStartNode { get; set; }

		public bool IsEndNode { get; set; }

		public Dictionary<double, CapacityLimit> CapacityQuotas { get; set; }

		public Dictionary<string, SuggestViewModel> ItemDataSuggestViews { get; set; }

		public List<double> OriginalProcessTechOrderIds { get; set; }

		public List<double> OriginalNextProcessTechOrderIds { get; set; }

		public double? APID { get; set; }
		public bool IsScheduling { get; set; }

		public bool IsBottleneck { get; set; }

		public double? DefaultFacilityId { get; set; }

		public double SAM { get; set; }

		public double? NextProcessTechOrderId { get; set; }

		public string NextSchedulingOrderCode { get; set; }

		public string MergeOrderAttr { get; set; }

		public decimal? LoadDailyUpperHours { get; set; }
		public decimal? LoadDailyLowerHours { get; set; }
		public decimal? IntervalDays { get; set; }

		public DateTime? AssignProcessTechStartTime { get; private set; }

		public DateTime? AssignProcessTechEndTime { get; private set; }

		public decimal AssignSam { get; set; }

		public ProductRelation? ProductRelation { get; set; }

		public int IsMandatoryAssign { get; set; }

		public DateTime? CalculatedLeftDateTime { get;private set; }

		public DateTime? CalculatedRightDateTime { get; private set; }

        public List<APLoadingDetail> LoadingDetails { get; set; }

		public Dictionary<double, SuggestViewModel> FactorySuggests { get; set; }

		/// <summary>
		/// Earliest LoadingDate among the loading details; a null or empty list gives
		/// DateTime.MinValue instead of letting Min throw on an empty sequence.
		/// </summary>
		public DateTime LoadingDetailStartTime
		{
			get
			{
				if (this.LoadingDetails != null && this.LoadingDetails.Count > 0)
					return this.LoadingDetails.Min(x => x.LoadingDate);
				else
					return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Latest LoadingDate; an item with no loading also gives DateTime.MinValue, so both start
		/// and end read as MinValue in that case.
		/// </summary>
		public DateTime LoadingDetailEndTime
		{
			get
			{
				if (this.LoadingDetails != null && this.LoadingDetails.Count > 0)
					return this.LoadingDetails.Max(x => x.LoadingDate);
				else
					return DateTime.MinValue;
			}
		}

        /// <summary>
        /// The collections are created here so that Add, ContainsKey and Clear work on a new item;
        /// CapacityQuotas is not created and stays null until assigned.
        /// </summary>
        public AssignItemData()
        {
            this.ResGroupDatas = new List<ResGroupData>();
            this.LoadingDetails = new List<APLoadingDetail>();
			this.FactorySuggests = new Dictionary<double, SuggestViewModel>();
			this.ItemDataSuggestViews = new Dictionary<string, SuggestViewModel>();
			this.OriginalProcessTechOrderIds = new List<double>();
			this.OriginalNextProcessTechOrderIds = new List<double>();
        }

		public int PrevOrderTotal { get; set; }

		public int PostOrderTotal { get; set; }

		public Dictionary<ProductRelation, List<AssignItemData>> PrevRelationOrder { get; } = new Dictionary<ProductRelation, List<AssignItemData>>();

		public Dictionary<ProductRelation, List<AssignItemData>> PostRelationOrder { get; } = new Dictionary<ProductRelation, List<AssignItemData>>();

		/// <summary>
		/// Longest predecessor chain: each predecessor contributes its own PrevDurationTotal plus
		/// its Duration (null counts as 0), and the maximum is kept. Example: predecessors B
		/// (Duration 3) and C (Duration 2), where C has predecessor D (Duration 4); B gives 0+3=3
		/// and C gives 4+2=6, so the result is 6.
		/// </summary>
		public double PrevDurationTotal
		{
			get
			{
				double totalHours = 0;
				if (this.PrevRelationOrder.Count > 0)
				{
					var items = this.PrevRelationOrder.SelectMany(x => x.Value);
					if (items.Any())
						totalHours += items.Max(x => x.PrevDurationTotal + (x.Duration.HasValue ? x.Duration.Value : 0));
				}

				return totalHours;
			}
		}

		/// <summary>
		/// Same longest-chain rule as PrevDurationTotal, walking successors instead; an item with
		/// no successors gives 0.
		/// </summary>
		public double PostDurationTotal
		{
			get
			{
				double totalHours = 0;
				if (this.PostRelationOrder.Count > 0)
				{
					var items = this.PostRelationOrder.SelectMany(x => x.Value);
					if (items.Any())
						totalHours += items.Max(x => x.PostDurationTotal + (x.Duration.HasValue ? x.Duration.Value : 0));
				}

				return totalHours;
			}
		}

		/// <summary>
		/// Like PrevDurationTotal, but each predecessor contributes its shortest resource-group
		/// duration in the given factory. A predecessor with no resource group in that factory
		/// contributes 0.
		/// </summary>
		public double MinPrevDurationTotal(double factoryId)
		{
			double totalHours = 0;
			if (this.PrevRelationOrder.Count > 0)
			{
				var items = this.PrevRelationOrder.SelectMany(x => x.Value);
				if (items.Any())
					totalHours += items.Max(x => x.MinPrevDurationTotal(factoryId) + (x.ResGroupDatas.Any(y => y.FactoryId == factoryId) ? x.ResGroupDatas.Where(y => y.FactoryId == factoryId).Min(k => k.Duration) : 0));
			}
			return totalHours;
		}

		/// <summary>
		/// Mirror of MinPrevDurationTotal over successors: each successor adds the smallest
		/// Duration among its ResGroupDatas in factoryId, or 0 when it has none there, and the
		/// largest chain total is kept.
		/// </summary>
		public double MinPostDurationTotal(double factoryId)
		{
			double totalHours = 0;
			if (this.PostRelationOrder.Count > 0)
			{
				var items = this.PostRelationOrder.SelectMany(x => x.Value);
				if (items.Any())
					totalHours += items.Max(x => x.MinPostDurationTotal(factoryId) + (x.ResGroupDatas.Any(y => y.FactoryId == factoryId) ? x.ResGroupDatas.Where(y => y.FactoryId == factoryId).Min(k => k.Duration) : 0));
			}
			return totalHours;
		}


		/// <summary>
		/// Set only by SetDuration and reset to null by ClearAssignMessage; SetSuggestValue applies
		/// it with AddDays, so it counts in days there.
		/// </summary>
		public double? Duration { get; private set; }

		public double? TotalHours { get; private set; }

		public List<ResGroupData> ResGroupDatas { get; set; }

		/// <summary>
		/// Existing keys are kept: on a duplicate key the entry already stored wins and the
		/// incoming view is ignored.
		/// </summary>
		public void AddItemDataSuggestView(Dictionary<string, SuggestViewModel> pairs)
		{
			foreach (var key in pairs.Keys)
			{
				if (!ItemDataSuggestViews.ContainsKey(key))
				{
					ItemDataSuggestViews.Add(key, pairs[key]);
				}
			}
		}

		public void AddItemDataSuggestView(string reskey, SuggestViewModel view)
		{
			if (!ItemDataSuggestViews.ContainsKey(reskey))
			{
				ItemDataSuggestViews.Add(reskey, view);
			}
		}

		/// <summary>
		/// Earliest start among all successors; LINQ Min over DateTime? skips nulls and returns
		/// null when no successor exists or none has a start yet.
		/// </summary>
		public DateTime? PostProcessSuggestStart => this.PostRelationOrder.SelectMany(x => x.Value).Min(x => x.AssignProcessTechStartTime);

		/// <summary>
		/// Latest end among all predecessors, null when there are none or none has an end yet.
		/// </summary>
		public DateTime? PrevProcessSuggestEnd => this.PrevRelationOrder.SelectMany(x => x.Value).Max(x => x.AssignProcessTechEndTime);

		public decimal ProcessStepHour { get; set; }

		/// <summary>
		/// Clearing both dates makes the propagating SetSuggestValue treat this item as unplaced
		/// again, so a later push can move it.
		/// </summary>
		public void ClearAssignMessage()
        {
			this.AssignProcessTechEndTime = null;
			this.AssignProcessTechStartTime = null;
			this.Duration = null;
			this.TotalHours = null;
		}

		/// <summary>
		/// Only computed suggestions and resource-group options are dropped; LoadingDetails and the
		/// relation links are kept.
		/// </summary>
		public void ClearComputeMessage()
		{
			this.ItemDataSuggestViews.Clear();
			this.ResGroupDatas.Clear();
			this.FactorySuggests.Clear();
		}


		public void SetCalculatedLeft(DateTime dateTime)
        {
			this.CalculatedLeftDateTime = dateTime;
		}

		public void SetCalculatedRight(DateTime dateTime)
		{
			this.CalculatedRightDateTime = dateTime;
		}

		/// <summary>
		/// Only moves a non-bottleneck item that lacks a start or an end. With fdx 1 the item is a
		/// predecessor and ends the day before startTime: startTime day 10 and duration 3 give end
		/// day 9 and start day 9-3+1 = 7. Any other fdx makes it a successor starting the day after
		/// endTime: endTime day 10 and duration 3 give start 11 and end 13.
		/// </summary>
		public void SetSuggestValue(DateTime startTime, DateTime endTime, double duration, int fdx) {
			if(!IsBottleneck)
			{
				if (!this.AssignProcessTechStartTime.HasValue || !this.AssignProcessTechEndTime.HasValue)
				{
					if(fdx == 1)
					{
						this.AssignProcessTechEndTime = startTime.AddDays(-1);
						this.AssignProcessTechStartTime = this.AssignProcessTechEndTime.Value.AddDays(-duration + 1);
					}
					else
					{
						this.AssignProcessTechStartTime = endTime.AddDays(1);
						this.AssignProcessTechEndTime = this.AssignProcessTechStartTime.Value.AddDays(duration - 1);
					}
						

					// Recursing spreads the placement along the whole chain; it stops at any item
					// that already has both dates, including the item this call came from.
					PrevRelationOrder.ForEach(x => x.Value.ForEach(y => y.SetSuggestValue(AssignProcessTechStartTime.Value, AssignProcessTechEndTime.Value, y.Duration.Value,1)));
					
					 PostRelationOrder.ForEach(x => x.Value.ForEach(y => y.SetSuggestValue(AssignProcessTechStartTime.Value, AssignProcessTechEndTime.Value, y.Duration.Value,0)));
												
				}
			}
		}

		/// <summary>
		/// Sets both dates directly, with no bottleneck check and no push to linked items.
		/// </summary>
		public void SetSuggestValue(DateTime startTime, DateTime endTime)
		{
			this.AssignProcessTechStartTime = startTime;
			this.AssignProcessTechEndTime = endTime;
		}

		/// <summary>
		/// Sets this item's dates without any bottleneck or already-placed check, then places every
		/// still-unplaced, non-bottleneck predecessor before and successor after the suggested
		/// range.
		/// </summary>
		public void SetSuggestValue(SuggestValue suggest)
		{
			this.AssignProcessTechStartTime = suggest.SuggestStart;
			this.AssignProcessTechEndTime = suggest.SuggestEnd;
			PrevRelationOrder.ForEach(x => x.Value.ForEach(y => y.SetSuggestValue(suggest.SuggestStart, suggest.SuggestEnd, y.Duration.Value, 1)));

			PostRelationOrder.ForEach(x => x.Value.ForEach(y => y.SetSuggestValue(suggest.SuggestStart, suggest.SuggestEnd, y.Duration.Value,0)));
		}

		public void SetTotalHours(double totalHours)
		{
			this.TotalHours = totalHours;
		}

		public void SetDuration(double duration)
		{
			this.Duration = duration;
		}

		public void AddResGroupData(ResGroupData resGroupData)
		{
			this.ResGroupDatas.Add(resGroupData);
		}


	}
}
