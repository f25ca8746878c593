/*
 * Helper for validation rules that breaks the rule when an entity's values on a set of properties
 * match another existing entity, and writes the message into the rule arguments.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System;
using System.Linq;

namespace CYVIVO.APS.Common.Tools
{
    /// <summary>
    /// 多属性组合不重复的验证
    /// </summary>
    public static class DynamicNotDuplicateRuleEx
    {
        /// <summary>
        /// 实体在给定属性上的值组合已存在时，设置违反描述
        /// </summary>
        public static void Validate(IEntity entity, RuleArgs e, Func<IEntity, string> messageBuilder, params IManagedProperty[] properties)
        {
            var target = entity as Entity;
            // An entity that is not an Entity, or a null or empty property list, leaves the rule
            // unbroken.
            if (target == null || properties == null || properties.Length == 0) return;
            if (EntityValidator.IsDuplicate(target, properties.ToList()))
            {
                // A supplied builder gets the original entity. Without one, the properties are
                // listed as label[value] joined by 、, for example 编码[A01]、分类[1].
                e.BrokenDescription = messageBuilder != null ? messageBuilder(entity)
                    : string.Format("已存在相同 {0} 的数据。".L10N(), string.Join("、", properties.Select(p => EntityValidator.GetLabel(p) + "[" + EntityValidator.GetValue(entity, p) + "]")));
            }
        }
    }
}
