/*
 * Carries the filter values for a sub-resource search: code, name, item code, item name,
 * sub-resource type and state. Fetch resolves SubResourceController from AppRuntime.Service on
 * each call and passes the whole criteria object to GetSubResourceList, returning that list as the
 * query result. How each value is matched is left to the controller, since this class only stores
 * the values and hands them over.
 */
using CYVIVO.APS.SubResStrategys;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using CYVIVO.Services;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.SubResources
{
    [Serializable]
    [QueryEntity]
    [Label("副资源查询")]
    public class SubResourceCriteria : Criteria
    {
        /// <summary>
        /// 副资源编码
        /// </summary>
        [Label("副资源编码")]
        public static readonly Property<string> CodeProperty = P<SubResourceCriteria>.Register(e => e.Code);
        /// <summary>
        /// 副资源编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 副资源名称
        /// </summary>
        [Label("副资源名称")]
        public static readonly Property<string> NameProperty = P<SubResourceCriteria>.Register(e => e.Name);
        /// <summary>
        /// 副资源名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SubResourceCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SubResourceCriteria>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 副资源类型Id
        /// </summary>
        [Label("副资源类型")]
        public static readonly IRefIdProperty SubResourceTypeIdProperty = P<SubResourceCriteria>.RegisterRefId(e => e.SubResourceTypeId);
        /// <summary>
        /// Nullable so a criteria object can be built with no sub-resource type chosen.
        /// </summary>
        public double? SubResourceTypeId
        {
            get { return (double?)GetRefNullableId(SubResourceTypeIdProperty); }
            set { SetRefNullableId(SubResourceTypeIdProperty, value); }
        }

        /// <summary>
        /// 副资源类型
        /// </summary>
        public static readonly RefEntityProperty<SubResourceType> SubResourceTypeProperty = P<SubResourceCriteria>.RegisterRef(e => e.SubResourceType, SubResourceTypeIdProperty);
        /// <summary>
        /// Bound to SubResourceTypeIdProperty, so picking a type entity and setting the id share
        /// one stored value.
        /// </summary>
        public SubResourceType SubResourceType
        {
            get { return GetRefEntity(SubResourceTypeProperty); }
            set { SetRefEntity(SubResourceTypeProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State?> StateProperty = P<SubResourceCriteria>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public State? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// Passing this instance rather than single values gives the controller every filter
        /// property at once.
        /// </summary>
        protected override EntityList Fetch()
        {
            var repo = AppRuntime.Service.Resolve<SubResourceController>();
            return repo.GetSubResourceList(this);
        }
    }
}
