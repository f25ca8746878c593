/*
 * Entity validation rule that hands a set of managed properties to
 * DynamicNotDuplicateRuleEx.Validate to check for duplicates. Validate runs only for new or
 * modified entities. InitProperties fills the list from the rule's own property when nothing was
 * added beforehand. MessageBuilder, when set, is passed along for the message.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;


namespace CYVIVO.APS.Common.Tools
{
    /// <summary>
    /// 不允许重复的验证规则
    /// </summary>
    /// <remarks>可以传入多个属性</remarks>
    public class NotDuplicateRuleEx<T> : EntityRule<T> where T : Domain.Entity
    {
        /// <summary>
        /// 不允许重复的验证
        /// </summary>
        public NotDuplicateRuleEx()
        {
            Properties = new List<IManagedProperty>();
            ConnectToDataSource = true;
        }

        /// <summary>
        /// 不允许重复的验证属性集合
        /// </summary>
        protected List<IManagedProperty> Properties { get; private set; }

        /// <summary>
        /// 不允许重复的自定义消息
        /// </summary>
        protected Func<IEntity, string> MessageBuilder { get; set; }

        /// <summary>
        /// 如果需要对指定的实体类进行验证，且指定实体类不在ExecuteRules扩展中定义的集合中可用此方法
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="e">参数</param>
        protected sealed override void Validate(IEntity entity, RuleArgs e)
        {
            // Entities in any other persistence status are not checked.
            if (entity.PersistenceStatus == PersistenceStatus.New || entity.PersistenceStatus == PersistenceStatus.Modified)
            {
                InitProperties(e);
                DynamicNotDuplicateRuleEx.Validate(entity, e, MessageBuilder, Properties.ToArray());
            }
        }

        /// <summary>
        /// 初始化验证属性
        /// </summary>
        /// <param name="e">参数</param>
        /// <remarks>为防止DIY验证重构方法后丢失动态用法,添加可传入自定义属性集合实例用法，以保留原有的写法(而非标准写法)</remarks>
        private void InitProperties(RuleArgs e)
        {
            // Properties lives on the rule instance, so it is filled on the first validation only,
            // and later calls reuse it without reading e.Property. When no properties were given,
            // e.Property must be an IManagedProperty, or InvalidProgramException is thrown.
            if (Properties.Count == 0)
            {
                var p = e.Property as IManagedProperty;

                if (p == null)
                {
                    throw new InvalidProgramException("使用PropertyNotExists验证方法需要传入名称为Properties的参数！");
                }

                Properties.Add(p);
            }
        }
    }
}
