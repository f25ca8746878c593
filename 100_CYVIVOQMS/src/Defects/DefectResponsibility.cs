/*
 * Declares the defect-responsibility entity, which has the same shape as DefectCategory: a
 * required, unique code and an optional description used as its display value.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Defects
{
    /// <summary>
    /// 缺陷责任
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("缺陷责任")]
    [DisplayMember("Description")]
    public class DefectResponsibility : DataEntity
    {
        /// <summary>
        /// Code is required and must not repeat across records.
        /// </summary>
        [Label("编码")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<DefectResponsibility>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<DefectResponsibility>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

    }

    internal class DefectResponsibilityConfig : EntityConfig<DefectResponsibility>
    {
        protected override void ConfigMeta()
        {
            // Mapped to its own table like the other defect entities, with phantoms enabled.
            Meta.MapTable("QMS_DEFECT_RESPONSIBILITY").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
