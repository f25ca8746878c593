/*
 * Declares the defect-category entity and maps it to QMS_DEFECT_CATEGORY. A category is a coded
 * description that defects reference through their required category id.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Defects
{
    /// <summary>
    /// 缺陷类别
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("缺陷类别")]
    [DisplayMember("Description")]
    public class DefectCategory : DataEntity
    {
        /// <summary>
        /// Code is required and unique. Description is optional here, yet it is the display member
        /// and the value that Defect.CategoryDescription shows.
        /// </summary>
        [Label("编码")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<DefectCategory>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<DefectCategory>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

    }

    internal class DefectCategoryConfig : EntityConfig<DefectCategory>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_DEFECT_CATEGORY").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
