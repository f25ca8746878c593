/*
 * Wraps MsaRuleRepeatabilityDao for the rest of the module. It passes the duplicate count through
 * for ScopeCompareTypeRule. It also projects a judge rule's rows into RuleRepeatabilityModel
 * objects.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MSA.Algorithms.DataModels;
using CYVIVO.MSA.Common;
using CYVIVO.Core.Common.Service;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MSA.JudgeRules
{
    public class MsaRuleRepeatabilityService : DomainService
    {
        readonly MsaRuleRepeatabilityDao _msaRuleRepeatabilityDao;

        /// <summary>
        /// The DAO is supplied through the constructor. The validation rule obtains this service
        /// from AppRuntime.Service.Resolve rather than constructing it.
        /// </summary>
        public MsaRuleRepeatabilityService(MsaRuleRepeatabilityDao msaRuleRepeatabilityDao)
        {
            _msaRuleRepeatabilityDao = msaRuleRepeatabilityDao;
        }

        public virtual int GetScopeCompareType(ScopeCompareType? scopeCompareType, double msaJudgeRuleId)
        {
            // Delegates unchanged to the DAO, with the same argument meaning and the same count.
            return _msaRuleRepeatabilityDao.GetScopeCompareType(scopeCompareType, msaJudgeRuleId);
        }

        /// <summary>
        /// 获取重复性和再现性规则模型列表
        /// </summary>
        /// <param name="msaJudgeRuleId"></param>
        public virtual List<RuleRepeatabilityModel> GetRuleRepeatabilityModels(double msaJudgeRuleId)
        {
            // Reads every row whose parent is the given judge rule, in no stated order.
            var result = _msaRuleRepeatabilityDao.FindMany(p => p.MsaJudgeRuleId == msaJudgeRuleId);
            // Only ScopeCompareType, Value1, Value2 and JudgeResult are copied. Description and
            // ids are dropped.
            var ruleRepeatabilityModels = result
                .Select(p => new RuleRepeatabilityModel
                {
                    ScopeCompareType = p.ScopeCompareType,
                    Value1 = p.Value1,
                    Value2 = p.Value2,
                    JudgeResult = p.JudgeResult
                })
                .ToList();
            return ruleRepeatabilityModels;
        }
	}
}
