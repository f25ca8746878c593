/*
 * A query entity that carries the filters for searching experience focus elements. Each null or
 * empty field means its filter is skipped by FmeaExpElementViewModelDao.GetFmeaExpElements. Fetch
 * resolves FmeaExpElementService and passes this object in. Paging and ordering travel inside the
 * criteria as well.
 */
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.FMEA.FmeaRangePlans;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.Experiences.ViewModels
{
    /// <summary>
    /// FMEA经验库聚焦元素ViewModel查询实体
    /// </summary>
    [Serializable, QueryEntity]
    [Label("FMEA经验库聚焦元素ViewModel查询实体")]
    public class FmeaExpElementViewModelCriteria : Criteria
    {

        /// <summary>
        /// FMEA版本 Property
        /// </summary>
        [Label("FMEA版本")]
        public static readonly Property<Double?> VersionProperty = P<FmeaExpElementViewModelCriteria>.Register<Double?>(e => e.Version);

        /// <summary>
        /// FMEA版本
        /// </summary>
        public Double? Version
        {
            // When set, the Dao requires an exact version match. When null, versions are not
            // filtered.
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }


        /// <summary>
        /// 上一层级 Property
        /// </summary>
        [Label("上一层级")]
        public static readonly Property<String> ParentElementProperty = P<FmeaExpElementViewModelCriteria>.Register<String>(e => e.ParentElement);

        /// <summary>
        /// 上一层级
        /// </summary>
        public String ParentElement
        {
            // A non-empty value is matched by substring. For example, "Motor" matches a parent
            // element "Motor A".
            get { return GetProperty(ParentElementProperty); }
            set { SetProperty(ParentElementProperty, value); }
        }


        /// <summary>
        /// 聚焦元素 Property
        /// </summary>
        [Label("项目（聚焦元素）")]
        public static readonly Property<String> FocusElementProperty = P<FmeaExpElementViewModelCriteria>.Register<String>(e => e.FocusElement);

        /// <summary>
        /// 聚焦元素
        /// </summary>
        public String FocusElement
        {
            // A non-empty value is matched by substring against FocusElement, the same way as
            // ParentElement.
            get { return GetProperty(FocusElementProperty); }
            set { SetProperty(FocusElementProperty, value); }
        }


        /// <summary>
        /// Fmea经验库 Property
        /// </summary>
        [Label("Fmea经验库")]
        public static readonly IRefIdProperty FmeaExperienceIdProperty = P<FmeaExpElementViewModelCriteria>.RegisterRefId<double>(e => e.FmeaExperienceId);

        /// <summary>
        /// Fmea经验库Id
        /// </summary>
        public double? FmeaExperienceId
        {
            // Registered as a double reference id. The nullable getter yields null when no
            // experience is chosen, and the Dao then skips the experience filter.
            get { return (double?)GetRefNullableId(FmeaExperienceIdProperty); }
            set { SetRefNullableId(FmeaExperienceIdProperty, value); }
        }
        /// <summary>
        /// Fmea经验库 Property
        /// </summary>
        public static readonly RefEntityProperty<FmeaExperience> FmeaExperienceProperty = P<FmeaExpElementViewModelCriteria>.RegisterRef<FmeaExperience>(e => e.FmeaExperience, FmeaExperienceIdProperty);

        /// <summary>
        /// Fmea经验库
        /// </summary>
        public FmeaExperience FmeaExperience
        {
            // FmeaExperienceProperty is registered against FmeaExperienceIdProperty, which pairs
            // this reference with the id above.
            get { return GetRefEntity(FmeaExperienceProperty); }
            set { SetRefEntity(FmeaExperienceProperty, value); }
        }

        /// <summary>
        /// 查询执行
        /// </summary>
        protected override EntityList Fetch()
        {
            // The service is resolved from AppRuntime on every call. Filters, OrderInfoList and
            // PagingInfo all reach the Dao through this object.
            return AppRuntime.Service.Resolve<FmeaExpElementService>().GetFmeaExpElementViewModelList(this);
        }
    }
}
