/*
 * Defines a persisted FMEA experience-library focus element and maps it to the FMEA_EXP_ELEMENT
 * table through FmeaExpElementConfig. Each value sits behind a static registered property, and the
 * instance accessors read and write through GetProperty and SetProperty rather than through
 * backing fields. An element points to its FmeaExperience through a reference id paired with a
 * reference-entity property. It also owns a list of FmeaExpElementDetail rows that is loaded on
 * first access.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.Experiences
{
    /// <summary>
    /// FMEA经验库聚焦元素
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [DisplayMember("Version")]
    [Label("FMEA经验库聚焦元素")]
    public class FmeaExpElement : DataEntity
    {
        #region 属性

        [Label("FMEA版本")]
        public static readonly Property<double?> VersionProperty = P<FmeaExpElement>.Register(e => e.Version);
        /// <summary>
        /// FMEA版本
        /// </summary>
        public double? Version
        {
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }

        [Label("上一层级")]
        public static readonly Property<string> ParentElementProperty = P<FmeaExpElement>.Register(e => e.ParentElement);
        /// <summary>
        /// 上一层级
        /// </summary>
        public string ParentElement
        {
            get { return GetProperty(ParentElementProperty); }
            set { SetProperty(ParentElementProperty, value); }
        }

        [Label("项目（聚焦元素）")]
        public static readonly Property<string> FocusElementProperty = P<FmeaExpElement>.Register(e => e.FocusElement);
        /// <summary>
        /// 项目（聚焦元素）
        /// </summary>
        public string FocusElement
        {
            get { return GetProperty(FocusElementProperty); }
            set { SetProperty(FocusElementProperty, value); }
        }

        [Label("下一层级")]
        public static readonly Property<string> ChildElementProperty = P<FmeaExpElement>.Register(e => e.ChildElement);
        /// <summary>
        /// 下一层级
        /// </summary>
        public string ChildElement
        {
            get { return GetProperty(ChildElementProperty); }
            set { SetProperty(ChildElementProperty, value); }
        }

        public static readonly ListProperty<EntityList<FmeaExpElementDetail>> DetailListProperty = P<FmeaExpElement>.RegisterList(e => e.DetailList);
        /// <summary>
        /// 失效数据表
        /// </summary>
        public EntityList<FmeaExpElementDetail> DetailList
        {
            // The detail list is fetched on first read through GetLazyList, and there is no
            // setter, so callers change the returned list in place.
            get { return GetLazyList(DetailListProperty); }
        }

        [Label("FMEA经验库")]
        public static readonly IRefIdProperty FmeaExperienceIdProperty = P<FmeaExpElement>.RegisterRefId(e => e.FmeaExperienceId);
        /// <summary>
        /// FMEA经验库
        /// </summary>
        public double FmeaExperienceId
        {
            // GetRefId returns an object that is unboxed to double, so the reference id must be
            // present before this getter is read.
            get { return (double)GetRefId(FmeaExperienceIdProperty); }
            set { SetRefId(FmeaExperienceIdProperty, (object)value); }
        }

        /// <summary>
        /// The reference is registered against FmeaExperienceIdProperty, so this entity property
        /// and the id property describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<FmeaExperience> FmeaExperienceProperty = P<FmeaExpElement>.RegisterRef(e => e.FmeaExperience, FmeaExperienceIdProperty);
        /// <summary>
        /// FMEA经验库
        /// </summary>
        public FmeaExperience FmeaExperience
        {
            get { return GetRefEntity(FmeaExperienceProperty); }
            set { SetRefEntity(FmeaExperienceProperty, value); }
        }
        #endregion
    }
    /// <summary>
    /// FMEA经验库聚焦元素
    /// </summary>
    internal class FmeaExpElementConfig : EntityConfig<FmeaExpElement>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties above to columns of
            // FMEA_EXP_ELEMENT.
            Meta.MapTable("FMEA_EXP_ELEMENT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
