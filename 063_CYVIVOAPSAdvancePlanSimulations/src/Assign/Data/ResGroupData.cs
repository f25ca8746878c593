/*
 * One resource-group option for an item, with its factory, Duration and TotalHours; the factory
 * minimum durations in AssignItemData choose the smallest Duration here.
 */
using System;
using CYVIVO.APS.Common.ResourceGroups;


namespace CYVIVO.APS.AdvancePlan.Simulations.Assign.Data
{
    [Serializable]
    public class ResGroupData
    {
        public double ResourceGroupId { get; set; }

        public string ResourceGroupName { get; set; }

		public double ProcessTechTypeId { get; set; }

        public double FactoryId { get; set; }

        public double Duration { get; set; }

        public double TotalHours { get; set; }

		public ResourceGroup ResourceGroup { get; set; }

		public decimal CapacityAverage { get; set; }
	}
}
