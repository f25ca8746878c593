/*
 * Narrows and orders a list of AssignData before assignment. Filtering applies the compiled
 * SelectExp predicate, and Sorting orders rows by SeqConditions. When there are no SeqConditions,
 * Sorting instead counts each item's post orders and orders rows by TopOrderCode and then by that
 * total. Sorting also stamps every row with an AssignSeq derived from ExecuteOrder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.APS.Common.Expressions;
using System.Linq.Expressions;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.Data;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
  public class AssignListWorker
  {
    public AssignHelpers.AssignHelper AssignHelper { get; set; }

    public int ExecuteOrder { get; set; }

    public List<SeqCondition> SeqConditions { get; set; }

    public Expression<Func<AssignData, bool>> SelectExp { get; set; }

    public AssignDirection AssignDirection { get; set; }

    /// <summary>
    /// Unlike Sorting, this method leaves AssignSeq and PostOrderTotal untouched.
    /// </summary>
    public List<AssignData> SortingAndFiltering(List<AssignData> datas)
    {
      if (SelectExp != null)
      {
        datas = datas.Where(SelectExp.Compile()).ToList();
      }

      // SeqConditions must be non-null here and in Sorting, since Count is read directly.
      if (SeqConditions.Count > 0)
      {
        datas = SeqExpression.OrderConditions(datas.AsQueryable(), SeqConditions).ToList();
      }

      return datas;
    }

    public List<AssignData> Filtering(List<AssignData> datas)
    {
      if (SelectExp != null)
      {
        datas = datas.Where(SelectExp.Compile()).ToList();
      }

      return datas;
    }

    public List<AssignData> Sorting(List<AssignData> datas)
    {
      if (SeqConditions.Count > 0)
      {
        datas = SeqExpression.OrderConditions(datas.AsQueryable(), SeqConditions).ToList();
      }
      else
      {
        // PostOrderTotal is refreshed on every item first, because the fallback ordering below
        // sums it.
        foreach (var item in datas)
        {
          foreach (var tdata in item.AssignItemDatas)
          {
            var result = AssignHelper.Collection.GetPostCount(tdata.OriginalProcessTechOrderIds);
            tdata.PostOrderTotal = result;
          }
        }

        // LeftToRight puts rows with fewer post orders first within a TopOrderCode; any other
        // direction puts rows with more first.
        if (AssignDirection == AssignDirection.LeftToRight)
        {
          datas = datas.OrderBy(x => x.TopOrderCode).ThenBy(y => y.AssignItemDatas.Sum(k => k.PostOrderTotal)).ToList();
        }
        else
        {
          datas = datas.OrderBy(x => x.TopOrderCode).ThenByDescending(y => y.AssignItemDatas.Sum(k => k.PostOrderTotal)).ToList();
        }
      }

      // Rows get ExecuteOrder plus a 0.0001 step in list order. With ExecuteOrder 3 and three
      // rows, the values are 3.0001, 3.0002 and 3.0003.
      decimal seq = (decimal)0.0001;
      datas.ForEach(x =>
      {
        var executeOrder = ExecuteOrder + seq;
        x.AssignSeq = executeOrder;
        seq += (decimal)0.0001;
      });
      return datas;
    }
  }
}
