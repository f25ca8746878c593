/*
 * Carries the search conditions for FmeaExpElementDetail rows: an optional FmeaExperience
 * reference, a focus-element name and a version. Fetch hands the whole criteria object to
 * FmeaExpElementDetailService, which passes it to FmeaExpElementDetailDao, where each filled
 * condition adds a filter.
 */
namespace CYVIVO.FMEA.Experiences
{
    using CYVIVO.ObjectModel;
    using CYVIVO.Domain;
    using System;

	/// <summary>
	/// FMEA经验库聚焦元素明细查询实体
	/// </summary>
	[Serializable]
    [QueryEntity]
    [Label("FMEA经验库聚焦元素明细查询实体")]
    public class FmeaExpElementDetailCriteria :Criteria
    {
		#region 属性
		/// <summary>
		/// FMEA经验
		/// </summary>
        public static readonly IRefIdProperty FmeaExperienceIdProperty = P<FmeaExpElementDetailCriteria>.RegisterRefId<double>(e => e.FmeaExperienceId);
        /// <summary>
        /// The id is nullable and read through GetRefNullableId, so leaving it unset means the DAO
        /// applies no experience filter, because the DAO checks HasValue.
        /// </summary>
        public double? FmeaExperienceId
        {
            get { return (double?)GetRefNullableId(FmeaExperienceIdProperty); }
            set { SetRefNullableId(FmeaExperienceIdProperty, value); }
        }
        public static readonly RefEntityProperty<FmeaExperience> FmeaExperienceProperty = P<FmeaExpElementDetailCriteria>.RegisterRef(e => e.FmeaExperience, FmeaExperienceIdProperty);
        public FmeaExperience FmeaExperience
        {
            get { return GetRefEntity(FmeaExperienceProperty); }
            set { SetRefEntity(FmeaExperienceProperty, value); }
        }
		///<summary>
		/// 项目（聚焦元素）
		///</summary>
	  	[Label("项目（聚焦元素）")]
        public static readonly Property<string> FmeaExpElementNameProperty = P<FmeaExpElementDetailCriteria>.Register(e => e.FmeaExpElementName);
        /// <summary>
        /// The DAO matches this text as a substring of the element's FocusElement, so "pump" finds
        /// "oil pump"; an empty or unset name adds no filter.
        /// </summary>
        public string FmeaExpElementName
        {
           	get { return GetProperty(FmeaExpElementNameProperty); }
           	set { SetProperty(FmeaExpElementNameProperty, value); }
        }
		///<summary>
		/// FMEA版本
		///</summary>
	  	[Label("FMEA版本")]
        public static readonly Property<double?> VersionProperty = P<FmeaExpElementDetailCriteria>.Register(e => e.Version);
        /// <summary>
        /// The DAO compares this value for exact equality with the element's Version; null skips
        /// the filter.
        /// </summary>
        public double? Version
        {
           	get { return GetProperty(VersionProperty); }
           	set { SetProperty(VersionProperty, value); }
        }
        #endregion
        /// <summary>
        /// 查询使用的Fetch方法
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the service from AppRuntime.Service at call time and passes this criteria
            // along, including its ordering and paging info.
            return AppRuntime.Service.Resolve<FmeaExpElementDetailService>().GetList(this);
        }
    }
}
