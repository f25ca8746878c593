/*
 * Counts the saved rule rows under one judge rule that share a given range comparison type.
 * ScopeCompareTypeRule uses this count to detect duplicates.
 */
using System;
using System.Linq;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;

namespace CYVIVO.MSA.JudgeRules
{
    public class MsaRuleRepeatabilityDao : BaseDao<MsaRuleRepeatability>
    {
        /// <summary>
        /// 依据给定的范围比较及判定规则ID，获取重复性和再现性中已存在的记录数
        /// </summary>
        /// <param name="scopeCompareType"></param>
        /// <param name="msaJudgeRuleId"></param>
        /// <returns></returns>
        public virtual int GetScopeCompareType(ScopeCompareType? scopeCompareType, double msaJudgeRuleId)
        {
            IEntityQueryer<MsaRuleRepeatability> queryer = this.Query();
            // Matches on both the comparison type and the parent rule id, so rows under other
            // judge rules are never counted.
            queryer?.Where(p => p.ScopeCompareType == scopeCompareType && p.MsaJudgeRuleId == msaJudgeRuleId);
            // Zero means no saved row has that comparison type under that rule.
            return queryer.Count();
        }
    }
}
