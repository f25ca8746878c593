/*
 * Turns a repeatability percentage into an analysis result by checking a list of range rules in
 * order. It returns the JudgeResult of the first rule whose range contains the value. Rules with
 * no JudgeResult and unknown compare types are skipped. When nothing matches, including when the
 * list is empty, the result is Fail.
 */
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Items;
using CYVIVO.MSA.Algorithms.DataModels;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.JudgeRules;
using CYVIVO.MSA.Plans;
using System.Collections.Generic;

namespace CYVIVO.MSA.Algorithms.Utils
{
    public static class MsaUtils
    {
        /// <summary>
        /// The first match wins, so list order decides overlapping ranges. Take a LessThan rule
        /// with Value1 10 followed by a BetweenWithBothPoints rule for 10..30. An evPercent of 10
        /// skips the first rule (10 &lt; 10 is false) and returns the second rule's result.
        /// </summary>
        public static AnalysisResult CalRepeatAnalysisResult(IList<RuleRepeatabilityModel> repeatRuleList, double evPercent)
        {
            foreach (var item in repeatRuleList)
            {
                // A rule with no result set cannot yield an outcome, so it is passed over before
                // its nullable value is read.
                if (item.JudgeResult == null)
                    continue;

                switch (item.ScopeCompareType)
                {
                    case ScopeCompareType.LessThan:
                        {
                            if (evPercent < item.Value1)
                                return item.JudgeResult.Value;
                        }
                        break;

                    case ScopeCompareType.BetweenWithBothPoints:
                        {
                            if (evPercent >= item.Value1 && evPercent <= item.Value2)
                                return item.JudgeResult.Value;
                        }
                        break;

                    case ScopeCompareType.BetweenNoPoint:
                        {
                            if (evPercent > item.Value1 && evPercent < item.Value2)
                                return item.JudgeResult.Value;
                        }
                        break;

                    case ScopeCompareType.BetweenWithLeftPoint:
                        {
                            if (evPercent >= item.Value1 && evPercent < item.Value2)
                                return item.JudgeResult.Value;
                        }
                        break;

                    case ScopeCompareType.BetweenWithRightPoint:
                        {
                            if (evPercent > item.Value1 && evPercent <= item.Value2)
                                return item.JudgeResult.Value;
                        }
                        break;

                    // The upper-bound cases compare against Value2, not Value1, so GreaterThan and
                    // GreaterThanWithPoint rules must carry their threshold in Value2.
                    case ScopeCompareType.GreaterThan:
                        {
                            if (evPercent > item.Value2)
                                return item.JudgeResult.Value;
                        }
                        break;

                    case ScopeCompareType.LessThanWithPoint:
                        if (evPercent <= item.Value1)
                            return item.JudgeResult.Value;
                        break;

                    case ScopeCompareType.GreaterThanWithPoint:
                        if (evPercent >= item.Value2)
                            return item.JudgeResult.Value;
                        break;

                    default:
                        break;
                }//end switch
            
            }//end foreach

            // Reached on an empty list or when no rule covers evPercent, for example a NaN input,
            // which fails every comparison above.
            return AnalysisResult.Fail;
        }
    }
}
