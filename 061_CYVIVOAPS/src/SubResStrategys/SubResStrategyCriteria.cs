/*
 * Search criteria for sub-resource strategies: Code, Name and an optional sub-resource, with
 * paging and sort info from the Criteria base. Fetch hands this criteria object to
 * SubResStrategyController.GetSubResStrategy, which turns each set field into a filter.
 */
using System;

using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.APS.SubResources;

namespace CYVIVO.APS.SubResStrategys
{
    /// <summary>
    /// 副资源策略查询
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("副资源策略查询")]
    public class SubResStrategyCriteria : Criteria
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty =
            P<SubResStrategyCriteria>.Register(e => e.Code);
        /// <summary>
        /// 取得或设置编码
        /// </summary>
        public string Code
        {
            // Left null or empty, this field adds no code filter; otherwise it is matched as a
            // substring.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty =
            P<SubResStrategyCriteria>.Register(e => e.Name);
        /// <summary>
        /// 取得或设置名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 副资源 的标识属性
        /// </summary>
        [Label("副资源")]
        public static readonly IRefIdProperty SubResourceIdProperty = P<SubResStrategyCriteria>.RegisterRefId<double>(e => e.SubResourceId, ReferenceType.Normal);

        /// <summary>
        /// 设置副资源属性的值。
        /// </summary>
        /// <param name='value'>属性的值。</param>
        public double? SubResourceId
        {
            get
            {
                // This is a nullable reference id, so criteria without a sub-resource carry null
                // and the search skips the detail lookup.
                return (double?)GetRefNullableId(SubResourceIdProperty);
            }
            set
            {
                SetRefNullableId(SubResourceIdProperty, value);
            }
        }

        /// <summary>
        /// 副资源 的引用属性定义
        /// </summary>
        public static readonly RefEntityProperty<SubResource> SubResourceTypeProperty = P<SubResStrategyCriteria>.RegisterRef<SubResource>(e => e.SubResource, SubResourceIdProperty);

        /// <summary>
        /// 设置副资源属性的值。
        /// </summary>
        /// <param name='value'>属性的值。</param>
        public SubResource SubResource
        {
            get
            {
                // Read through SubResourceTypeProperty, the reference registered on
                // SubResourceIdProperty, so this entity and SubResourceId describe the same
                // sub-resource.
                return GetRefEntity<SubResource>(SubResourceTypeProperty);
            }
            set
            {
                SetRefEntity(SubResourceTypeProperty, value);
            }
        }

        /// <summary>
        /// 取出数据的查询方法
        /// 可以重载自定义查询方法
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the controller from the service container on each call and passes this
            // criteria, so filtering, ordering and paging all follow GetSubResStrategy.
            return AppRuntime.Service.Resolve<SubResStrategyController>().GetSubResStrategy(this);
        }
    }
}
