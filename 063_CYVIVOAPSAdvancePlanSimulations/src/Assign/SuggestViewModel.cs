/*
 * Serializable suggestion for placing one process tech order on a resource group within a factory.
 * The suggested window and total hours are derived from LoadingDetails. SetSuggestValue copies the
 * derived window into SuggestValue, so it should run after the loading details are filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.AdvancePlans;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
  [Serializable]
  public class SuggestViewModel
  {
    public SuggestViewModel()
    {
      // All three collections start non-null, so the derived properties below can read
      // LoadingDetails without a null check.
      SuggestValue = new SuggestValue();
      LoadingDetails = new List<APLoadingDetail>();
      ResourceGroupList = new List<double>();
    }

    public string ErrorMessage { get; set; }

    public bool IsTurnAround { get; set; }

    public bool IgnoreEarliestMode { get; set; }

    public bool IgnoreAssignStartMode { get; set; }

    public bool IgnoreLatestMode { get; set; }

    public bool IgnoreAssignEndMode { get; set; }

    public bool MandatoryAssign { get; set; }

    public double ProcessTechOrderId { get; set; }

    public double ResourceGroupId { get; set; }

    public List<double> ResourceGroupList { get; set; }

    public string ResourceGroupName { get; set; }

    public double FactoryId { get; set; }

    public SuggestValue SuggestValue { get; set; }

    public List<APLoadingDetail> LoadingDetails { get; set; }

    public DateTime LeftDateTime
    {
      get
      {
        if (LoadingDetails.Count > 0)
        {
          var result = LoadingDetails.Min(x => x.LoadingDate);
          return result;
        }

        // An empty LoadingDetails gives MaxValue here and MinValue for RightDateTime. The
        // resulting window starts after it ends.
        return DateTime.MaxValue;
      }
    }

    public DateTime RightDateTime
    {
      get
      {
        if (LoadingDetails.Count > 0)
        {
          var result = LoadingDetails.Max(x => x.LoadingDate);
          return result;
        }

        return DateTime.MinValue;
      }
    }

    public decimal TotalHours
    {
      get
      {
        if (LoadingDetails.Count > 0)
        {
          // The sum of LoadingValue across all details; an empty list gives 0.
          var result = LoadingDetails.Sum(x => x.LoadingValue);
          return result;
        }

        return 0;
      }
    }

    public void SetSuggestValue()
    {
      // This copies the current window, so later changes to LoadingDetails are not reflected until
      // it is called again.
      SuggestValue.SuggestStart = LeftDateTime;
      SuggestValue.SuggestEnd = RightDateTime;
    }
  }
}
