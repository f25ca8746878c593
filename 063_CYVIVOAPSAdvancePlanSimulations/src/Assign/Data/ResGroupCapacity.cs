/*
 * Gathers capacity inputs for one resource-group selection: Amount, FactoryId, ProcessTechTypeId
 * and MandatoryAssign, plus per-resource maps keyed by a double id for capacity details, loading,
 * priority, SAM, total hours and capacity limits. The constructor creates every map, so callers
 * can add entries without null checks.
 */
using System;
using System.Collections.Generic;
using CYVIVO.APS.Common.AdvancePlans;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign.Data
{
	[Serializable]
	public class ResGroupCapacity
	{
		/// <summary>
		/// Two-level map: a double id first, then a DateTime, down to the capacity details for that
		/// date.
		/// </summary>
		public Dictionary<double, Dictionary<DateTime, List<CapacityDetail>>> DataCapacityDetails { get; set; }

		/// <summary>
		/// Same double-id and DateTime keys as DataCapacityDetails, holding one double value per
		/// date.
		/// </summary>
		public Dictionary<double, Dictionary<DateTime,double>> DataLoadingDetails { get; set; }

        public Dictionary<double, List<CapacityDetail>> CapacityDetails { get; set; }

        public Dictionary<double, int> ResPriority { get; set; }

		public Dictionary<double, decimal> ResSam { get; set; }

		public Dictionary<double, decimal> ResTotalhours { get; set; }

		public Dictionary<double, CapacityLimit> ResCapacityLimits { get; set; }

        public decimal Amount { get; set; }

		public double FactoryId { get; set; }

		public bool MandatoryAssign { get; set; }

		public double ProcessTechTypeId { get; set; }

		public ResGroupCapacity()
        {
			this.CapacityDetails = new Dictionary<double, List<CapacityDetail>>();
            this.ResPriority = new Dictionary<double, int>();
			this.ResSam = new Dictionary<double, decimal>();
			this.DataCapacityDetails = new Dictionary<double, Dictionary<DateTime, List<CapacityDetail>>>();
			this.DataLoadingDetails = new Dictionary<double, Dictionary<DateTime, double>>();
			this.ResTotalhours = new Dictionary<double, decimal>();
			this.ResCapacityLimits = new Dictionary<double, CapacityLimit>();
        }


	}
}
