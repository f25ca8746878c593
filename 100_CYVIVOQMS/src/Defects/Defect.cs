/*
 * Declares the defect-code entity and its table mapping. A defect stores its own code, description
 * and quality type, and points to a required category and an optional grade. Read-only view
 * properties copy the grade's name and severity and the category's code and description, so lists
 * can show them without opening the referenced rows. DefectController loads these views eagerly
 * when it returns defects.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Defects
{
    /// <summary>
    /// 缺陷代码：检验中登记的缺陷，归属一个缺陷类别并带有缺陷等级。
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("缺陷代码")]
    [DisplayMember("Description")]
    public class Defect : DataEntity
    {
        /// <summary>
        /// Code must be present and unique among defects.
        /// </summary>
        [Label("编码")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<Defect>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("描述")]
        [Required]
        public static readonly Property<string> DescriptionProperty = P<Defect>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        [Label("缺陷类别")]
        [Required]
        public static readonly IRefIdProperty DefectCategoryIdProperty = P<Defect>.RegisterRefId(e => e.DefectCategoryId, ReferenceType.Normal);
        /// <summary>
        /// The category id is a non-nullable double, matching the required reference. The grade id
        /// below is nullable, so a defect may have no grade.
        /// </summary>
        public double DefectCategoryId
        {
            get { return (double)GetRefId(DefectCategoryIdProperty); }
            set { SetRefId(DefectCategoryIdProperty, value); }
        }
        /// <summary>
        /// Registered against DefectCategoryIdProperty, which holds the id of the referenced
        /// category.
        /// </summary>
        public static readonly RefEntityProperty<DefectCategory> DefectCategoryProperty = P<Defect>.RegisterRef(e => e.DefectCategory, DefectCategoryIdProperty);
        public DefectCategory DefectCategory
        {
            get { return GetRefEntity(DefectCategoryProperty); }
            set { SetRefEntity(DefectCategoryProperty, value); }
        }

        [Label("缺陷等级")]
        public static readonly IRefIdProperty DefectGradeIdProperty = P<Defect>.RegisterRefId(e => e.DefectGradeId, ReferenceType.Normal);
        public double? DefectGradeId
        {
            get { return (double?)GetRefNullableId(DefectGradeIdProperty); }
            set { SetRefNullableId(DefectGradeIdProperty, value); }
        }
        public static readonly RefEntityProperty<DefectGrade> DefectGradeProperty = P<Defect>.RegisterRef(e => e.DefectGrade, DefectGradeIdProperty);
        public DefectGrade DefectGrade
        {
            get { return GetRefEntity(DefectGradeProperty); }
            set { SetRefEntity(DefectGradeProperty, value); }
        }

        /// <summary>
        /// 缺陷等级名称
        /// </summary>
        [Label("缺陷等级")]
        public static readonly Property<string> DefectLevelProperty = P<Defect>.RegisterView(e => e.DefectLevel, p => p.DefectGrade.Name);
        /// <summary>
        /// Getter only: the value comes from DefectGrade.Name through the view registration and
        /// cannot be set on the defect.
        /// </summary>
        public string DefectLevel
        {
            get { return GetProperty(DefectLevelProperty); }
        }

        /// <summary>
        /// 缺陷类别编码
        /// </summary>
        [Label("缺陷类别编码")]
        public static readonly Property<string> CategoryCodeProperty = P<Defect>.RegisterView(e => e.CategoryCode, p => p.DefectCategory.Code);
        /// <summary>
        /// The category code and description are read from the category in the same way, for
        /// display only.
        /// </summary>
        public string CategoryCode
        {
            get { return GetProperty(CategoryCodeProperty); }
        }

        /// <summary>
        /// 缺陷类别描述
        /// </summary>
        [Label("缺陷类别")]
        public static readonly Property<string> CategoryDescriptionProperty = P<Defect>.RegisterView(e => e.CategoryDescription, p => p.DefectCategory.Description);
        public string CategoryDescription
        {
            get { return GetProperty(CategoryDescriptionProperty); }
        }

        /// <summary>
        /// Stored on the defect itself, unlike the view properties; it separates bad defects (0)
        /// from overkill defects (1).
        /// </summary>
        [Label("质量类型")]
        public static readonly Property<QualityType> QualityTypeProperty = P<Defect>.Register(e => e.QualityType);
        public QualityType QualityType
        {
            get { return GetProperty(QualityTypeProperty); }
            set { SetProperty(QualityTypeProperty, value); }
        }

        /// <summary>
        /// 严重度（取自缺陷等级）
        /// </summary>
        [Label("严重度")]
        public static readonly Property<Defects.DefectSeverity> DefectSeverityProperty = P<Defect>.RegisterView(e => e.DefectSeverity, p => p.DefectGrade.DefectSeverity);
        /// <summary>
        /// Severity comes from the grade, so changing a grade's severity changes it for every
        /// defect that points to that grade; the order is Minor &lt; Major &lt; Critical.
        /// </summary>
        public Defects.DefectSeverity DefectSeverity
        {
            get { return GetProperty(DefectSeverityProperty); }
        }
    }

    internal class DefectConfig : EntityConfig<Defect>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to table QMS_DEFECT together with its registered properties, and
            // enables phantoms as the other defect entities do.
            Meta.MapTable("QMS_DEFECT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
