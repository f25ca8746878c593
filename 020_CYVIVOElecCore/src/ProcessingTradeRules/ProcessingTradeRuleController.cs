/*
 * Serves rule lookups by customer and turns one rule into a store code plus an allow flag for a
 * material class. GetWorkFeedStorerCodeData calls GetProcessingTradeRule, then picks the A, B or C
 * flag by the requested class. Both queries load view properties eagerly, because the answer
 * copies the customer code. WorkFeedStorerCodeInfo is the plain result holder.
 */
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using System.Collections.Generic;
using CYVIVO.CSM.Customers;
using System.Linq;

namespace CYVIVO.Elec.Core.ProcessingTradeRules
{
  /// <summary>
  /// 加工贸易规则控制器
  /// </summary>
  public class ProcessingTradeRuleController : DomainController
  {
    /// <summary>
    /// 获取加工贸易规则信息
    /// </summary>
    /// <param name="customerIds">帐套Id</param>
    /// <returns>加工贸易规则信息</returns>
    public virtual EntityList<ProcessingTradeRule> GetProcessingTradeRules(List<double> customerIds)
    {
      // The helper builds a "CustomerId in list" predicate with parameter name x. When it returns
      // no expression, an empty list is returned and no query runs.
      var expression = ExpressionEx.CreateContainsExpression<ProcessingTradeRule>(customerIds, "x", "CustomerId");
      if (expression == null)
        return new EntityList<ProcessingTradeRule>();
      return Query<ProcessingTradeRule>().Where(expression).ToList(pi:null, eo:new EagerLoadOptions().LoadWithViewProperty());
    }

    public virtual ProcessingTradeRule GetProcessingTradeRule(double customerId)
    {
      // Ids of zero or below give null without a query, and the caller treats that the same as a
      // customer without a rule.
      if(customerId <= 0)
        return null;
      return Query<ProcessingTradeRule>().Where(p => p.CustomerId == customerId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
    }

    public virtual CYVIVO.Elec.Core.ProcessingTradeRules.WorkFeedStorerCodeInfo GetWorkFeedStorerCodeData(double customerId,AbcType type)
    {
      // These defaults ("*", not allowed) stay in place only when a rule exists but the type
      // matches none of the A, B or C cases.
      WorkFeedStorerCodeInfo resData = new WorkFeedStorerCodeInfo() { StorerCode = "*", IsAllow = false };
      var proRule = GetProcessingTradeRule(customerId);
      // No rule means no restriction: for example customerId 0 returns null above, giving
      // StorerCode "*" and IsAllow true.
      if(proRule == null)
      {
        resData.StorerCode = "*";
        resData.IsAllow = true;
      }
      else
      {
        switch(type)
        {
          case AbcType.A:
            SetWorkFeedStorerCodeInfo(resData, proRule, proRule.IsAllowAType);
            break;
          case AbcType.B:
            SetWorkFeedStorerCodeInfo(resData, proRule, proRule.IsAllowBType);
            break;
          case AbcType.C:
            SetWorkFeedStorerCodeInfo(resData, proRule, proRule.IsAllowCType);
            break;
        }
      }
      return resData;
    }

    /// <summary>
    /// StorerCode always becomes the rule's customer code, whatever the flag says, so a disallowed
    /// class still reports the customer's code.
    /// </summary>
    private void SetWorkFeedStorerCodeInfo(WorkFeedStorerCodeInfo data, ProcessingTradeRule proRule, bool isAllow)
    {
      data.StorerCode = proRule.CustomerCode;
      data.IsAllow = isAllow;
    }

  }

  public class WorkFeedStorerCodeInfo
  {
    /// <summary>
    /// 帐套编码
    /// </summary>
    public string StorerCode { get; set; }

    /// <summary>
    /// 是否允许入仓
    /// </summary>
    public bool IsAllow { get; set; }
  }
}
