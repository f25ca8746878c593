/*
 * Chooses a factory for one AssignData and records the outcome on it. Assign first prepares steps,
 * hours and offsets, then calls AssignFactory. A preset UseFactoryId goes through
 * DispatcherUseFactory, which relies on the first scorer only. Otherwise Dispatcher runs every
 * scorer in turn, each re-sorting the surviving factory list, and WeightScorer turns list ranks
 * into weighted scores. Factorys holds the candidate factory ids and names, and a chosen id must
 * be in it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CYVIVO.APS.AdvancePlan.AssignProjects;
using System.Linq;

using CYVIVO.APS.AdvancePlan.Simulations.Assign.Data;
using CYVIVO.APS.Common.Expressions;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
  public class AssignWorker
  {
    public AssignHelpers.AssignHelper AssignHelper { get; set; }

    public List<AbstractScorer> Scorers { get; set; }

    public Dictionary<double, string> Factorys { get; set; }

    public ExecutionOptionModel ExecutionOption { get; set; }

    internal bool Assign(AssignData data, AssignDirection direction)
    {
      // The order matters: a failed resource-group check still lets offsets be computed, but it
      // skips factory assignment.
      bool isAssigned = true;
      data = AssignHelper.CalculatedProcessSteps(data);
      data = AssignHelper.CalculatedDataHours(data);
      var message = AssignHelper.CheckResGroupData(data);
      if (!message.IsNullOrEmpty())
      {
        data.SetErrorMessage(message);
        isAssigned = false;
      }

      data = AssignHelper.CalculatedOffset(data);
      if (isAssigned)
        isAssigned = AssignFactory(data, direction);

      // Success also needs AssignMarking. The automatic path in AssignFactory does not set it, so
      // that path counts only if AssignMarking was set elsewhere.
      if (!(isAssigned && data.AssignMarking))
      {
        data.SetErrorMessage(data.ErrorMessage.L10N());
        isAssigned = false;
      }

      return isAssigned;
    }

    public bool AssignFactory(AssignData data, AssignDirection direction)
    {
      // A null AssignFactoryId means no factory is assigned yet. A positive id returns true only
      // if it is already marked, and an id of zero or less returns false.
      if (data.AssignFactoryId == null)
      {
        if (data.UseFactoryId != null && data.UseFactoryId > 0)
        {
          // 有指定工厂
          return DispatcherUseFactory(data, direction);
        }
        else
        {
          var factId = Dispatcher(data, direction);
          // Dispatcher returns 0 when nothing scored, and an id missing from Factorys is treated
          // the same way.
          if (factId == 0 || !Factorys.ContainsKey(factId))
          {
            SetErrorMessage(data);
            return false;
          }

          data.SetAssignFactory(factId, Factorys[factId]);
          data.SetAssignFactorySuggest(factId);
          // The promised delivery is shifted by the chosen factory's offset in days, or falls back
          // to the plain end time.
          if (data.OffsetDays.ContainsKey(factId))
          {
            data.PromiseDelivery = data.AssignEndTime.Value.AddDays((double)data.OffsetDays[factId]);
          }
          else
          {
            if (data.AssignEndTime.HasValue)
              data.PromiseDelivery = data.AssignEndTime.Value;
          }

          return true;
        }
      }
      else if (data.AssignFactoryId != null && data.AssignFactoryId > 0)
      {
        if (data.AssignMarking)
          return true;

        return false;
      }

      return false;
    }

    private bool DispatcherUseFactory(AssignData data, AssignDirection direction)
    {
      // The factory must be present in Factorys; otherwise a localized error is recorded and false
      // is returned.
      var factoryId = data.UseFactoryId.Value;
      if (Factorys.ContainsKey(factoryId))
      {
        data.SetAssignFactory(factoryId, Factorys[factoryId]);
      }
      else
      {
        data.SetErrorMessage("指定工厂分派失败:没有该工厂的权限".L10N());
        return false;
      }

      // Only the first scorer is used, so Scorers must not be empty. It gets a new
      // ResourceGroupWorker built from ExecutionOption.
      var scorer = Scorers.FirstOrDefault();
      scorer.ResourceGroupWorker = new ResourceGroupWorker(scorer.AssignHelper, ExecutionOption);
      // Hours and offsets are recomputed for this one factory before AssignOrder uses them.
      data = AssignHelper.CalculatedDataHours(data, new List<double>() { factoryId });
      data = AssignHelper.CalculatedOffset(data, new List<double>() { factoryId });
      var result = scorer.AssignOrder(factoryId, data, direction);
      if (result)
      {
        data.TakeNotesAssignFactorySuggest();
        data.SetAssignMarking(true);
        return true;
      }
      else
      {
        data.SetErrorMessage("指定工厂[" + Factorys[factoryId] + "]分派失败".L10N());
      }

      return false;
    }

    public double Dispatcher(AssignData planLoadingData, AssignDirection direction)
    {
      // The candidate list starts with every key of Factorys. Each scorer's Sort output becomes
      // the next scorer's input.
      List<double> currentfactorys = new List<double>();
      Factorys.ForEach(x =>
      {
        currentfactorys.Add(x.Key);
      });

      var scorerList = new Dictionary<double, ScorerViewModel>();
      //计算每个工厂分值
      foreach (var scorer in Scorers)
      {
        scorer.AssignDirection = direction;
        currentfactorys = scorer.Sort(planLoadingData, currentfactorys);
        // A scorer weighted exactly 1 decides alone and returns the first factory in its order. If
        // the list is empty, that is 0.
        if (scorer.Weightfactor == 1)
        {
          return currentfactorys.FirstOrDefault();
        }

        WeightScorer(currentfactorys, scorerList, scorer.Weightfactor, scorer.Levelscore);
      }

      // The highest TotalScore wins, and an empty score table gives 0.
      var result = scorerList.Values.OrderByDescending(x => x.TotalScore).FirstOrDefault();
      return result == null ? 0 : result.FactoryId;
    }

    private void WeightScorer(List<double> currentfactorys, Dictionary<double, ScorerViewModel> scorerList, double weightfactor, double levelscore)
    {
      for (var i = 0; i < currentfactorys.Count; i++)
      {
        var fact = currentfactorys[i];
        // The score falls by levelscore per rank and has no lower bound. With weight 0.5 and
        // levelscore 10, rank index 2 scores 0.5 × (100 − 20) = 40.
        var score = weightfactor * (100 - (i * levelscore));
        if (scorerList.ContainsKey(fact))
        {
          scorerList[fact].Scores.Add(score);
          scorerList[fact].WeightFactor.Add(weightfactor);
        }
        else
        {
          var viewModel = new ScorerViewModel();
          viewModel.FactoryId = fact;
          viewModel.Scores.Add(score);
          viewModel.WeightFactor.Add(weightfactor);
          scorerList.Add(fact, viewModel);
        }
      }
    }

    public void SetErrorMessage(AssignData data)
    {
      var errMessage = new StringBuilder();
      // A summary is built only for unmarked data that has no message yet. The result is set even
      // when it comes out empty.
      if (!data.AssignMarking)
      {
        if (data.ErrorMessage.IsNullOrEmpty())
        {
          foreach (var itemdata in data.AssignItemDatas)
          {
            if (itemdata.ItemDataSuggestViews.IsNotEmpty())
            {
              var errors = itemdata.ItemDataSuggestViews.Values.Where(x => !x.ErrorMessage.IsNullOrEmpty());
              // Suggestions with the same error text are grouped, so each message lists its
              // resource groups once, for example [E]{A,B}.
              var errorDictionary = errors.GroupBy(x => x.ErrorMessage).ToDictionary(x => x.Key, y => y.ToList());
              if (errorDictionary.IsNotEmpty())
              {
                errMessage.Append("制程[" + itemdata.ProcessTechName + "]{");
                foreach (var error in errorDictionary.Keys)
                {
                  errMessage.Append("[" + error + "]");
                  errMessage.Append("{");
                  foreach (var factname in errorDictionary[error])
                  {
                    errMessage.Append(factname.ResourceGroupName);
                    errMessage.Append(",");
                  }

                  // This removes the trailing comma after the last resource-group name.
                  if (errMessage.Length > 0)
                    errMessage.Length -= 1;
                  errMessage.Append("}");
                }

                errMessage.Append("}\n");
              }
            }
          }

          data.SetErrorMessage(errMessage.ToString());
        }
      }
    }
  }
}
