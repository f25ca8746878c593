/*
 * Carries the filter values for searching SubResourceBar records: barcode, sub-resource code and
 * name, sub-resource type, and state. Fetch does no filtering itself. It resolves
 * SubResourceController from AppRuntime.Service, passes this whole object to
 * GetSubResourceBarList, and returns the list that call gives back.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.APS.SubResources
{
    /// <summary>
    /// 副资源条码
    /// </summary>
    [Serializable, QueryEntity, Label("副资源条码查询")]
    public class SubResourceBarCriteria : Criteria
    {
        /// <summary>
        /// 副资源条码
        /// </summary>
        [Label("副资源条码号")]
        public static readonly Property<string> BarCodeProperty = P<SubResourceBarCriteria>.Register(e => e.BarCode);
        public string BarCode
        {
            get { return this.GetProperty(BarCodeProperty); }
            set { this.SetProperty(BarCodeProperty, value); }
        }

        /// <summary>
        /// 副资源编码
        /// </summary>
        [Label("副资源编码")]
        public static readonly Property<string> SubResourceCodeProperty = P<SubResourceBarCriteria>.Register(e => e.SubResourceCode);
        public string SubResourceCode
        {
            get { return this.GetProperty(SubResourceCodeProperty); }
            set { this.SetProperty(SubResourceCodeProperty, value); }
        }

        /// <summary>
        /// 副资源名称
        /// </summary>
        [Label("副资源名称")]
        public static readonly Property<string> SubResourceNameProperty = P<SubResourceBarCriteria>.Register(e => e.SubResourceName);
        public string SubResourceName
        {
            get { return this.GetProperty(SubResourceNameProperty); }
            set { this.SetProperty(SubResourceNameProperty, value); }
        }

        /// <summary>
        /// 副资源类型
        /// </summary>
        [Label("副资源类型")]
        public static readonly IRefIdProperty SubResourceTypeIdProperty = P<SubResourceBarCriteria>.RegisterRefId<double>(e => e.SubResourceTypeId, ReferenceType.Normal);
        /// <summary>
        /// Exposed as double? through GetRefNullableId, even though the id property is registered
        /// with double, so the type filter can be left unset.
        /// </summary>
        public double? SubResourceTypeId
        {
            get { return GetRefNullableId(SubResourceTypeIdProperty); }
            set { SetRefNullableId(SubResourceTypeIdProperty, value); }
        }

        /// <summary>
        /// Entity half of the type reference, registered against SubResourceTypeIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<SubResourceType> SubResourceTypeProperty = P<SubResourceBarCriteria>.RegisterRef<SubResourceType>(e => e.SubResourceType, SubResourceTypeIdProperty);
        public SubResourceType SubResourceType
        {
            get { return GetRefEntity(SubResourceTypeProperty); }
            set { SetRefEntity(SubResourceTypeProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State?> StateProperty = P<SubResourceBarCriteria>.Register<State?>(e => e.State);
        /// <summary>
        /// Nullable so the state filter can be left unset, unlike the non-nullable State on
        /// SubResourceBar itself.
        /// </summary>
        public State? State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        #region 查询方法
        /// <summary>
        /// The criteria passes itself whole to the controller, so a filter added to this class has
        /// an effect only if GetSubResourceBarList reads it.
        /// </summary>
        protected override EntityList Fetch()
        {
            var service = AppRuntime.Service.Resolve<SubResourceController>();
            return service.GetSubResourceBarList(this);
        }
        #endregion
    }
}
