/*
 * Declares the inspection-mode entity and maps it to QMS_INSPECTION_MODE. Code and name are both
 * required, unique and at most 40 characters long. InspectionItemController finds modes by name
 * and depends on that uniqueness. InspectionItemBase requires every item to reference one mode.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Defects.InspectionItems
{
    /// <summary>
    /// 检验方式（正常、加严、放宽……），检验单和检验标准按它选抽样方案。
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("检验方式")]
    [DisplayMember("Name")]
    public class InspectionMode : DataEntity
    {
        [Label("编码")]
        [Required]
        [NotDuplicate]
        [MaxLength(40)]
        public static readonly Property<string> CodeProperty = P<InspectionMode>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Name uniqueness is what lets the lookup by the '正常' name return a single mode.
        /// </summary>
        [Label("名称")]
        [Required]
        [NotDuplicate]
        [MaxLength(40)]
        public static readonly Property<string> NameProperty = P<InspectionMode>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    internal class InspectionModeConfig : EntityConfig<InspectionMode>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_INSPECTION_MODE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
