/*
 * A serializable root view model, keyed by Id, for one focus element of an FMEA experience
 * library. It holds header fields and a lazily loaded FmeaDetails list of detail view models. Each
 * value lives in a registered Property read through GetProperty and written through SetProperty,
 * not in a backing field. ConditionQueryType ties it to FmeaExpElementViewModelCriteria for
 * searching, and BillPrintable ties it to FmeaExpElementViewModelPrintable for export.
 * FmeaExpElementViewModelDao fills it two ways: list rows get only grouped key columns, while
 * GetPrintViewModel also copies product fields from the experience record and loads FmeaDetails.
 */
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Standards;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.Experiences.ViewModels
{
    /// <summary>
    /// FMEA经验库聚焦元素ViewModel ViewModel
    /// </summary>
    [Serializable, RootEntity, ConditionQueryType(typeof(FmeaExpElementViewModelCriteria)), BillPrintable(typeof(FmeaExpElementViewModelPrintable)), Key("Id")]
    [Label("FMEA经验库聚焦元素ViewModel")]
    public class FmeaExpElementViewModel : Domain.ViewModel
    {


        /// <summary>
        /// FMEA版本 Property
        /// </summary>
        [Label("FMEA版本")]
        public static readonly Property<Double?> VersionProperty = P<FmeaExpElementViewModel>.Register<Double?>(e => e.Version);

        /// <summary>
        /// FMEA版本
        /// </summary>
        public Double? Version
        {
            // Nullable. In list queries it is part of the grouping key, and the default ordering
            // sorts it descending, so higher versions of a focus element come first.
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }


        /// <summary>
        /// 上一层级 Property
        /// </summary>
        [Label("上一层级")]
        public static readonly Property<String> ParentElementProperty = P<FmeaExpElementViewModel>.Register<String>(e => e.ParentElement);

        /// <summary>
        /// 上一层级
        /// </summary>
        public String ParentElement
        {
            // List searches match this by substring through the criteria's Contains filter. The
            // print path matches it by exact equality.
            get { return GetProperty(ParentElementProperty); }
            set { SetProperty(ParentElementProperty, value); }
        }


        /// <summary>
        /// 聚焦元素 Property
        /// </summary>
        [Label("项目（聚焦元素）")]
        public static readonly Property<String> FocusElementProperty = P<FmeaExpElementViewModel>.Register<String>(e => e.FocusElement);

        /// <summary>
        /// 聚焦元素
        /// </summary>
        public String FocusElement
        {
            // Together with ParentElement, FmeaExperienceId and Version, this forms the grouping
            // key that defines one list row.
            get { return GetProperty(FocusElementProperty); }
            set { SetProperty(FocusElementProperty, value); }
        }


        /// <summary>
        /// 产品编码 Property
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<String> ProductCodeProperty = P<FmeaExpElementViewModel>.Register<String>(e => e.ProductCode);

        /// <summary>
        /// 产品编码
        /// </summary>
        public String ProductCode
        {
            // Only GetPrintViewModel sets this, from the experience's ItemCode. GetFmeaExpElements
            // does not select it, so it stays unset on list rows.
            get { return GetProperty(ProductCodeProperty); }
            set { SetProperty(ProductCodeProperty, value); }
        }


        /// <summary>
        /// 产品名称 Property
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<String> ProductNameProperty = P<FmeaExpElementViewModel>.Register<String>(e => e.ProductName);

        /// <summary>
        /// 产品名称
        /// </summary>
        public String ProductName
        {
            // Set only on the print path, copied from the experience's ItemName.
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }


        /// <summary>
        /// FMEA类别 Property
        /// </summary>
        [Label("FMEA类别")]
        public static readonly Property<FmeaType> FmeaTypeProperty = P<FmeaExpElementViewModel>.Register<FmeaType>(e => e.FmeaType);

        /// <summary>
        /// FMEA类别
        /// </summary>
        public FmeaType FmeaType
        {
            // Copied from the experience's FmeaType. When no experience is found for the id, it
            // comes from a newly constructed FmeaExperience instead.
            get { return GetProperty(FmeaTypeProperty); }
            set { SetProperty(FmeaTypeProperty, value); }
        }


        /// <summary>
        /// 风险评估标准 Property
        /// </summary>
        [Label("风险评估标准")]
        public static readonly Property<String> StandardNameProperty = P<FmeaExpElementViewModel>.Register<String>(e => e.StandardName);

        /// <summary>
        /// 风险评估标准
        /// </summary>
        public String StandardName
        {
            // Filled from the experience's FmeaStandardName on the print path.
            get { return GetProperty(StandardNameProperty); }
            set { SetProperty(StandardNameProperty, value); }
        }


        /// <summary>
        /// 保密级别 Property
        /// </summary>
        [Label("保密级别")]
        public static readonly Property<SecurityLevel> SecurityLevelProperty = P<FmeaExpElementViewModel>.Register<SecurityLevel>(e => e.SecurityLevel);

        /// <summary>
        /// 保密级别
        /// </summary>
        public SecurityLevel SecurityLevel
        {
            // The printable class appends this value's ToLabel() text and declares an extra
            // SecurityLevelDisplay column for it.
            get { return GetProperty(SecurityLevelProperty); }
            set { SetProperty(SecurityLevelProperty, value); }
        }


        /// <summary>
        /// 责任人 Property
        /// </summary>
        [Label("责任人")]
        public static readonly Property<String> ResponsiblePersonNameProperty = P<FmeaExpElementViewModel>.Register<String>(e => e.ResponsiblePersonName);

        /// <summary>
        /// 责任人
        /// </summary>
        public String ResponsiblePersonName
        {
            // Copied from the experience's ResponsiblePersonName during GetPrintViewModel.
            get { return GetProperty(ResponsiblePersonNameProperty); }
            set { SetProperty(ResponsiblePersonNameProperty, value); }
        }


        /// <summary>
        /// 经验FMEA详情 Property
        /// </summary>
        [Label("")]
        public static readonly ListProperty<EntityList<FmeaExpElementDetailViewModel>> FmeaDetailsProperty = P<FmeaExpElementViewModel>.RegisterList<EntityList<FmeaExpElementDetailViewModel>>(e => e.FmeaDetails);

        /// <summary>
        /// 经验FMEA详情
        /// </summary>
        public EntityList<FmeaExpElementDetailViewModel> FmeaDetails { get { return GetLazyList(FmeaDetailsProperty); } }

    }
}
