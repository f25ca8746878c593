/*
 * Root entity for an overdue-management rule whose values live in registered managed properties,
 * not in backing fields. Each CLR property only forwards to GetProperty or SetProperty on its
 * static descriptor, so the attributes on those descriptors carry the labels and validation marks.
 * Child OverDueRuleDetail rows hang off a list property with no setter. A State value is exposed
 * for IStateEntity, and condition queries use OverDueRuleCriteria as declared by
 * ConditionQueryType.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.INV.OverDueRules
{
    /// <summary>
    /// 超期管理规则
    /// </summary>
    [RootEntity]
    [Serializable]
    [EntityWithConfig(typeof(NoConfig))]
    [Label("超期管理规则")]
    [ConditionQueryType(typeof(OverDueRuleCriteria))]
    public class OverDueRule : DataEntity, IStateEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [NotDuplicate]
        [Required]
        [Label("编码")]
        public static readonly Property<string> CodeProperty =P<OverDueRule>.Register(e => e.Code);


            /// <summary>
            /// 编码
            /// </summary>
            public string Code
            {
                get
                {
                    // Code and Name both carry NotDuplicate and Required on their descriptors,
                    // while the accessors themselves do no checking and just forward to
                    // GetProperty and SetProperty.
                    return  this.GetProperty(CodeProperty);
                }
                set
                {
                    SetProperty(CodeProperty, value);
                }
            }

            /// <summary>
            /// 名称
            /// </summary>
            [NotDuplicate]
            [Required]
            [Label("名称")]
            public static readonly Property<string> NameProperty = P<OverDueRule>.Register(e => e.Name);


            /// <summary>
            /// 名称
            /// </summary>
            public string Name
            {
                get
                {
                    return  this.GetProperty(NameProperty);
                }
                set
                {
                    SetProperty(NameProperty, value);
                }
            }

            /// <summary>
            /// 描述
            /// </summary>
            [Label("描述")]
            public static readonly Property<string> DescProperty = P<OverDueRule>.Register(e => e.Desc);


            /// <summary>
            /// 描述
            /// </summary>
            public string Desc
            {
                get
                {
                    return  this.GetProperty(DescProperty);
                }
                set
                {
                    SetProperty(DescProperty, value);
                }
            }

            /// <summary>
            /// 优先级
            /// </summary>
            [Required]
            [Label("优先级")]
            [MinValue(1)]
            [MaxValue(100)]
            public static readonly Property<int> PriorityProperty = P<OverDueRule>.Register(e => e.Priority);


            /// <summary>
            /// 优先级
            /// </summary>
            public int Priority
            {
                // The 1 to 100 range and the Required mark sit on PriorityProperty's attributes;
                // this getter and the setter below pass any int through unchanged.
                get
                {
                    return  this.GetProperty(PriorityProperty);
                }
                set
                {
                    SetProperty(PriorityProperty, value);
                }
            }

            /// <summary>
            /// 上次操作时间
            /// </summary>
            [Label("上次操作时间")]
            public static readonly Property<DateTime?> LastDateTimeProperty = P<OverDueRule>.Register(e => e.LastDateTime);


            /// <summary>
            /// 上次操作时间
            /// </summary>
            public DateTime? LastDateTime
            {
                get
                {
                    // The value is a nullable DateTime and not Required, so null is a legitimate
                    // stored value that readers must handle.
                    return  this.GetProperty(LastDateTimeProperty);
                }
                set
                {
                    SetProperty(LastDateTimeProperty, value);
                }
            }

            /// <summary>
            /// It is registered with RegisterList instead of Register and has no setter, so the
            /// detail rows are reached only through the getter below.
            /// </summary>
            public static readonly ListProperty<EntityList<OverDueRuleDetail>> OverDueRuleDetailListProperty =
                P<OverDueRule>.RegisterList(e => e.OverDueRuleDetailList);

            public EntityList<OverDueRuleDetail> OverDueRuleDetailList
            {
                get
                {
                    // The list is read through GetLazyList rather than GetProperty; with no
                    // setter, callers change the details by working on the returned list itself.
                    return this.GetLazyList(OverDueRuleDetailListProperty);
                }
            }

            /// <summary>
            /// 失效处理方式
            /// </summary>
            [Required]
            [Label("失效处理方式")]
            public static readonly Property<LoseProcessMode> LoseProcessModeProperty = P<OverDueRule>.Register(e => e.LoseProcessMode);


            /// <summary>
            /// 失效处理方式
            /// </summary>
            public LoseProcessMode LoseProcessMode
            {
                get
                {
                    // Unlike ItemType, this enum is not nullable and its descriptor is marked
                    // Required.
                    return  this.GetProperty(LoseProcessModeProperty);
                }
                set
                {
                    SetProperty(LoseProcessModeProperty, value);
                }
            }

            /// <summary>
            /// 物料类型
            /// </summary>
            [Label("物料类型")]
            public static readonly Property<ItemType?> ItemTypeProperty = P<OverDueRule>.Register(e => e.ItemType);


            /// <summary>
            /// 物料类型
            /// </summary>
            public ItemType? ItemType
            {
                get
                {
                    // ItemType is nullable and not Required, so a rule may be saved with no item
                    // type and callers must handle null.
                    return  this.GetProperty(ItemTypeProperty);
                }
                set
                {
                    SetProperty(ItemTypeProperty, value);
                }
            }

            /// <summary>
            /// 考虑失效预警提前期
            /// </summary>
            [Label("考虑失效预警提前期")]
            public static readonly Property<bool> IsLostLeadTimeProperty = P<OverDueRule>.Register(e => e.IsLostLeadTime);


            /// <summary>
            /// 考虑失效预警提前期
            /// </summary>
            public bool IsLostLeadTime
            {
                get
                {
                    // This is a plain bool, so an unset flag and an explicit false read the same.
                    return this.GetProperty(IsLostLeadTimeProperty);
                }

                set
                {
                    this.SetProperty(IsLostLeadTimeProperty, value);
                }
            }

            /// <summary>
            /// 状态
            /// </summary>
            [Label("状态")]
            public static readonly Property<State> StateProperty =
                P<OverDueRule>.Register(e => e.State);

            /// <summary>
            /// 状态
            /// </summary>
            public State State
            {
                get
                {
                    // The getter and setter back the IStateEntity contract; the descriptor carries
                    // only a Label, with no Required mark.
                    return this.GetProperty(StateProperty);
                }
                set
                {
                    this.SetProperty(StateProperty, value);
                }
            }
    }
}
