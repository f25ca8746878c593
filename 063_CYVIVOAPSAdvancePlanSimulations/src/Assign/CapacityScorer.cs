/*
 * Ranks candidate factories for one order by trial-assigning it to each and comparing the
 * resulting schedule windows. Sort reuses one AssignData for every trial, so each pass resets its
 * messages and target factory before AssignOrder runs. Successful trials become suggestions
 * through GetScoreMark, and GradeFactorys orders them by a key that depends on direction.
 * Factories whose trial fails or that yield no suggestion are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.Data;
using CYVIVO.APS.Common.Expressions;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
  public class CapacityScorer : AbstractScorer
  {
    public override List<double> Sort(AssignData assignData, List<double> factorys)
    {
      this.ResourceGroupWorker = new ResourceGroupWorker(AssignHelper, ExecutionOption);
      this.ResourceGroupWorker.AssignDirection =AssignDirection;
      Dictionary<double, AssignSuggestViewModel> assignSuggests = new Dictionary<double, AssignSuggestViewModel>();
      foreach (var factoryId in factorys)
      {
        assignData.ClearAssignMessage();
        assignData.SetAssignFactory(factoryId, "");
        var isAssigned = AssignOrder(factoryId, assignData, this.AssignDirection);
        if (isAssigned)
        {
          assignData.TakeNotesAssignFactorySuggest();
          AssignSuggestViewModel suggest = GetScoreMark(assignData);
          // Add throws on a repeated factory id, so the input list must hold distinct ids.
          if (suggest != null)
            assignSuggests.Add(factoryId, suggest);
        }
      }
      List<double> allocateFactoryIds = this.GradeFactorys(assignSuggests);
      return allocateFactoryIds;
    }
    private AssignSuggestViewModel GetScoreMark(AssignData assignData)
    {
      AssignSuggestViewModel assignSuggest = new AssignSuggestViewModel();
      // Bottleneck items bound the window; only when there are none do the non-bottleneck items
      // (then every item) stand in.
      var assignItems = assignData.AssignItemDatas.Where(x => x.IsBottleneck).ToList();
      if (!assignItems.Any())
      {
        assignItems = assignData.AssignItemDatas.Where(x => !x.IsBottleneck).ToList();
      }
      if (assignItems.Count > 0)
      {
        // After sorting by NodeNumber, the first item gives the start and the last gives the end;
        // a missing time leaves that bound at its default.
        assignItems = assignItems.OrderBy(x => x.NodeNumber).ToList();
        var first = assignItems.FirstOrDefault();
        var last = assignItems.LastOrDefault();

        if (first.AssignProcessTechStartTime.HasValue)
        {
          assignSuggest.SuggestStart = first.AssignProcessTechStartTime.Value;
        }
        if (last.AssignProcessTechEndTime.HasValue)
        {
          assignSuggest.SuggestEnd = last.AssignProcessTechEndTime.Value;
        }
        assignSuggest.FactoryId = assignData.AssignFactoryId.Value;
        if (assignData.OffsetDays.ContainsKey(assignSuggest.FactoryId))
        {
          assignSuggest.OffsetDay = assignData.OffsetDays[assignSuggest.FactoryId];
        }
        assignSuggest.IsTurnAround = assignData.IsTurnAround;
        // This is counted over all items, not just the ones chosen above.
        assignSuggest.IsMandatoryAssign = assignData.AssignItemDatas.Count(x => x.IsMandatoryAssign == 1);
        return assignSuggest;
      }
      else
        return null;
    }
    private List<double> GradeFactorys(Dictionary<double, AssignSuggestViewModel> assignSuggests)
    {
      List<AssignSuggestViewModel> grades;
      if (this.AssignDirection == AssignDirection.Reverse)
      {
        // Reverse favours the lower IsTurnAround value, then fewer mandatory items, then the
        // latest start.
        grades = assignSuggests.Values.OrderBy(x => x.IsTurnAround).ThenBy(x => x.IsMandatoryAssign).ThenByDescending(x => x.SuggestStart).ToList();
      }
      else
      {
        // Forward favours the earliest end shifted by the factory's offset: end day 10 with offset
        // 2 sorts as day 12, after day 11 with offset 0.
        grades = assignSuggests.Values.OrderBy(x => x.SuggestEnd.AddDays(x.OffsetDay)).ToList();
      }
      return grades.Select(x => x.FactoryId).ToList();
    }
  }
}
