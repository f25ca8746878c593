/*
 * Child row of a sub-resource strategy. It names one sub-resource type and one sub-resource for
 * the parent SubResStrategy and gives the pair a priority. Each reference is stored as an id
 * property with an entity property registered over it, so code can use either the numeric id or
 * the loaded entity. SubResStrategyIdProperty is the parent link that places the row in the
 * strategy's detail list. Two view properties expose the referenced type and resource names
 * read-only. ItemStorageRule keeps the combination of parent, type and resource unique.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.APS.SubResources;
using System.Linq.Expressions;

namespace CYVIVO.APS.SubResStrategys
{
    /// <summary>
    /// 副资源策略明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("副资源策略明细")]
    public class SubResStrategyDtl : DataEntity
    {
        /// <summary>
        /// 优先级
        /// </summary>
        [Label("优先级")]
        [MinValue(1)]
        [MaxValue(100)]
        public static readonly Property<int> PriorityProperty = P<SubResStrategyDtl>.Register<int>(e => e.Priority);
        /// <summary>
        /// 取得或设置优先级
        /// </summary>
        public int Priority
        {
            // MinValue and MaxValue bound the value to the range 1 to 100, so an unset Priority of
            // 0 is below the minimum.
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// 副资源类型的 的标识属性
        /// </summary>
        [Label("副资源类型")]
        public static readonly IRefIdProperty SubResourceTypeIdProperty = P<SubResStrategyDtl>.RegisterRefId<double>(e => e.SubResourceTypeId);

        /// <summary>
        /// 设置副资源类型属性的值。
        /// </summary>
        /// <param name='value'>属性的值。</param>
        public double SubResourceTypeId
        {
            get
            {
                // Registered as non-nullable, so the getter casts straight to double rather than
                // to double?, unlike the nullable sub-resource id in SubResStrategyCriteria.
                return (double)GetRefId(SubResourceTypeIdProperty);
            }
            set
            {
                SetRefId(SubResourceTypeIdProperty, value);
            }
        }

        /// <summary>
        /// 副资源类型的 的引用属性定义
        /// </summary>
        public static readonly RefEntityProperty<SubResourceType> SubResourceTypeProperty = P<SubResStrategyDtl>.RegisterRef<SubResourceType>(e => e.SubResourceType, SubResourceTypeIdProperty);

        /// <summary>
        /// 设置副资源类型属性的值。
        /// </summary>
        /// <param name='value'>属性的值。</param>
        public SubResourceType SubResourceType
        {
            get
            {
                // Resolves the SubResourceType entity for SubResourceTypeId. ItemStorageRule's
                // duplicate message reads its Code.
                return GetRefEntity<SubResourceType>(SubResourceTypeProperty);
            }
            set
            {
                SetRefEntity(SubResourceTypeProperty, value);
            }
        }

        /// <summary>
        /// 副资源 的标识属性
        /// </summary>
        [Label("副资源")]
        public static readonly IRefIdProperty SubResourceIdProperty = P<SubResStrategyDtl>.RegisterRefId<double>(e => e.SubResourceId);

        /// <summary>
        /// 设置副资源属性的值。
        /// </summary>
        /// <param name='value'>属性的值。</param>
        public double SubResourceId
        {
            get
            {
                return (double)GetRefId(SubResourceIdProperty);
            }
            set
            {
                SetRefId(SubResourceIdProperty, value);
            }
        }

        /// <summary>
        /// 副资源 的引用属性定义
        /// </summary>
        public static readonly RefEntityProperty<SubResource> SubResourceProperty = P<SubResStrategyDtl>.RegisterRef<SubResource>(e => e.SubResource, SubResourceIdProperty);

        /// <summary>
        /// 设置副资源属性的值。
        /// </summary>
        /// <param name='value'>属性的值。</param>
        public SubResource SubResource
        {
            get
            {
                // Resolves the SubResource entity for SubResourceId. Its Code appears in the
                // duplicate message, and its Name feeds SubResourceName.
                return GetRefEntity<SubResource>(SubResourceProperty);
            }
            set
            {
                SetRefEntity(SubResourceProperty, value);
            }
        }


        /// <summary>
        /// 副资源策略 的标识属性
        /// </summary>
        [Label("副资源策略")]
        public static readonly IRefIdProperty SubResStrategyIdProperty = P<SubResStrategyDtl>.RegisterRefId<double>(e => e.SubResStrategyId, ReferenceType.Parent);

        /// <summary>
        /// 设置副资源策略属性的值。
        /// </summary>
        /// <param name='value'>属性的值。</param>
        public double SubResStrategyId
        {
            get
            {
                // ReferenceType.Parent marks the strategy as this row's owner.
                // SubResStrategyController also filters on this id to list a strategy's details
                // and to find the strategies that use a sub-resource.
                return (double)GetRefId(SubResStrategyIdProperty);
            }
            set
            {
                SetRefId(SubResStrategyIdProperty, value);
            }
        }

        /// <summary>
        /// 副资源策略 的引用属性定义
        /// </summary>
        public static readonly RefEntityProperty<SubResStrategy> SubResStrategyProperty = P<SubResStrategyDtl>.RegisterRef<SubResStrategy>(e => e.SubResStrategy, SubResStrategyIdProperty);

        /// <summary>
        /// 设置副资源策略属性的值。
        /// </summary>
        /// <param name='value'>属性的值。</param>
        public SubResStrategy SubResStrategy
        {
            get
            {
                return GetRefEntity<SubResStrategy>(SubResStrategyProperty);
            }
            set
            {
                SetRefEntity(SubResStrategyProperty, value);
            }
        }

        /// <summary>
        /// 副资源类型名称
        /// </summary>
        [Label("副资源类型名称")]
        public static readonly Property<string> SubResourceTypeNameProperty = P<SubResStrategyDtl>.RegisterView<string>(e => e.SubResourceTypeName, p => p.SubResourceType.Name);
        /// <summary>
        /// 取得或设置副资源类型名称
        /// </summary>
        public string SubResourceTypeName
        {
            // View property defined as SubResourceType.Name. It has no setter, so the name is
            // changed on the type itself, not here.
            get { return GetProperty(SubResourceTypeNameProperty); }
        }

        /// <summary>
        /// 副资源名称
        /// </summary>
        [Label("副资源名称")]
        public static readonly Property<string> SubResourceNameProperty = P<SubResStrategyDtl>.RegisterView<string>(e => e.SubResourceName, p => p.SubResource.Name);
        /// <summary>
        /// 取得或设置副资源名称
        /// </summary>
        public string SubResourceName
        {
            // Same as the type-name view, but taken from SubResource.Name.
            get { return GetProperty(SubResourceNameProperty); }
        }
    }
}
