/*
 * Takes the factories an area rule allows for the order's customer, model and area, and uses the
 * caller's list only when the rule yields none. It keeps, in that order, each factory where a
 * trial assignment succeeds.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.Data;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
  public class OrderAreaScorer : AbstractScorer
  {
    public override List<double> Sort(AssignData assignData, List<double> factorys)
    {
      this.ResourceGroupWorker = new ResourceGroupWorker(AssignHelper, ExecutionOption);
      int assignRuleType = -1;
      var areaRuleFactorys = AssignHelper.Pool.AreaPool.GetAssignRule(assignData.CustomerId, assignData.ModelId, assignData.OrderArea, out assignRuleType);
      if (areaRuleFactorys.Count == 0)
      {
        areaRuleFactorys = factorys;
      }
      List<double> allocateFactoryIds = new List<double>();
      foreach (var factoryId in areaRuleFactorys)
      {
        assignData.ClearAssignMessage();
        assignData.SetAssignFactory(factoryId, "");
        var isAssigned = AssignOrder(factoryId, assignData, this.AssignDirection);
        if(isAssigned)
        {
          assignData.TakeNotesAssignFactorySuggest();
          allocateFactoryIds.Add(factoryId);
        }
      }
      // Rule type 2 with at least one success sets Weightfactor to 1; otherwise Weightfactor keeps
      // its previous value.
      if(allocateFactoryIds.Count>0&&assignRuleType==2)
      {
        this.Weightfactor = 1;//只能满足替代关系的情况走其他区域  权重100
      }
      return allocateFactoryIds.ToList();
    }
  }
}
