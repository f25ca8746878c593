/*
 * Declares the defect-grade entity, holding a code, a name and a severity, and maps it to
 * QMS_DEFECT_GRADE. Defects and inspection items reference a grade optionally. Defect reads the
 * grade's Name and DefectSeverity through its view properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Defects
{
    /// <summary>
    /// 缺陷等级
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("缺陷等级")]
    [DisplayMember("Name")]
    public class DefectGrade : DataEntity
    {
        [Label("编码")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<DefectGrade>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Name is the display member and feeds Defect.DefectLevel; it is not marked required.
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<DefectGrade>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Severity is set once per grade, so every defect that shares the grade also shares its
        /// severity.
        /// </summary>
        [Label("严重度")]
        public static readonly Property<Defects.DefectSeverity> DefectSeverityProperty = P<DefectGrade>.Register(e => e.DefectSeverity);
        public Defects.DefectSeverity DefectSeverity
        {
            get { return GetProperty(DefectSeverityProperty); }
            set { SetProperty(DefectSeverityProperty, value); }
        }

    }

    internal class DefectGradeConfig : EntityConfig<DefectGrade>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_DEFECT_GRADE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
