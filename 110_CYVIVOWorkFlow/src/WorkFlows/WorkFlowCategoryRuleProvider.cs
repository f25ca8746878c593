/*
 * Maps workflow category names to rule instances. The map is built lazily on the first GetRule
 * call by scanning the types of every loaded module. A type qualifies if it is a concrete
 * IWorkFlowCategoryRule that also implements IWorkFlowCategoryValidRule<>. Both the rule and its
 * generic argument are created with parameterless constructors, and the argument's Name becomes
 * the key. A repeated name stops the scan with a ValidationException, and a name with no rule
 * returns null.
 */
using Elsa.Models;
using CYVIVO.Domain.Validation;
using CYVIVO.Localization;
using CYVIVO.Modules;
using CYVIVO.Reflection;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WorkFlow.WorkFlows
{

    /// <summary>
    /// 工作流分类规则
    /// </summary>
    public class WorkFlowCategoryRuleProvider : RemoteService
    {
        private Dictionary<string, IWorkFlowCategoryRule> _dicRule;

        public virtual IWorkFlowCategoryRule GetRule(string name)
        {
            // The map is built only once per provider instance; later calls reuse it.
            if (_dicRule == null)
            {
                InitRuleDic();
            }
            if (!_dicRule.ContainsKey(name))
            {
                return null;
            }
            return _dicRule[name];
        }


        private void InitRuleDic()
        {
            _dicRule = new Dictionary<string, IWorkFlowCategoryRule>();
            foreach (var m_Module in AppRuntime.GetAllModules())
            {
                foreach (Type loop_type in m_Module.Assembly.WithTypesHandler(AppRuntime.PlatformErrorHandler))
                {
                    if (typeof(IWorkFlowCategoryRule).IsAssignableFrom(loop_type)
                        && !loop_type.IsAbstract
                        && loop_type != typeof(IWorkFlowCategoryRule))
                    {

                        // The open generic interface is looked up by name. Types that lack it, or
                        // whose generic argument cannot be found, are skipped without error.
                        Type innnertype = loop_type.GetInterface(typeof(IWorkFlowCategoryValidRule<>).Name)?.GetGenericArguments()?.FirstOrDefault(); //获取接口泛型
                        if (innnertype != null)
                        {
                            // The generic argument must be a WorkFlowCategoryBase with a
                            // parameterless constructor; otherwise entity is null and the type is
                            // skipped.
                            var entity = Activator.CreateInstance(innnertype) as WorkFlowCategoryBase;
                            if (Activator.CreateInstance(loop_type) is IWorkFlowCategoryRule rule && entity != null)
                            {
                                // Two rules that resolve to the same category Name abort the whole
                                // build, so GetRule throws instead of picking one.
                                if (_dicRule.ContainsKey(entity.Name))
                                {
                                    throw new ValidationException("出现重复的工作流分类规则{0}".L10nFormat(entity.Name));
                                }
                                _dicRule.Add(entity.Name, rule);
                            }
                        }
                    }
                }
            }

        }
    }
}
