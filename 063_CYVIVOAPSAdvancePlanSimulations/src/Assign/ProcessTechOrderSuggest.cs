/*
 * Serializable data holder for one process tech order's suggested start and end on a resource
 * group, with an optional APID, interval days, outsourcing duration and product relation.
 */
using System;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
  [Serializable]
  public class ProcessTechOrderSuggest
  {
    public double? APID { get; set; }

    public DateTime SuggestStart { get; set; }

    public DateTime SuggestEnd { get; set; }

    public double ProcessTechOrderId { get; set; }

    public double OutSourceDuration { get; set; }

    public bool IsTemp { get; set; }

    public double ResourceGroupId { get; set; }

    public decimal? IntervalDays { get; set; }

    public double ProcessTechTypeId { get; set; }

    public double ProcessTechId { get; set; }

    public Common.Schedulings.ProductRelation? ProductRelation { get; set; }
  }
}
