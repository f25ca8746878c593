/*
 * Defines a module configuration that records whether cancelling an improvement is allowed and
 * which defect grade is the highest that may be cancelled. PresetNodesConfigValue holds a nullable
 * flag and a strong reference to a DefectGrade, stored as an id property paired with an entity
 * property. PresetNodesSettingConfig binds that value type to the module configuration and
 * supplies no default.
 */
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.Configs;
using CYVIVO.ComponentModel;
using CYVIVO.Defects;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.PDCA.Common;
using System.ComponentModel;

namespace CYVIVO.PDCA.Configs
{
    [Serializable]
    [RootEntity]
    [Label("允许取消改善问题等级")]
    public class PresetNodesConfigValue : ConfigValue
    {
        /// <summary>
        /// The flag is a nullable bool, so an unset value (null) is distinct from an explicit
        /// false.
        /// </summary>
        [Label("允许取消改善")]
        public static readonly Property<bool?> IsPresetNodesProperty = P<PresetNodesConfigValue>.Register(e => e.IsPresetNodes);
        public bool? IsPresetNodes
        {
            get { return GetProperty(IsPresetNodesProperty); }
            set { SetProperty(IsPresetNodesProperty, value); }
        }

        /// <summary>
        /// 缺陷等级
        /// </summary>
        [Label("允许取消的最高缺陷等级")]
        public static readonly IRefIdProperty DefectGradeIdProperty
            = P<PresetNodesConfigValue>.RegisterRefId(e => e.DefectGradeId, ReferenceType.Strong);

        /// <summary>
        /// DefectGradeProperty is registered against DefectGradeIdProperty, so this id and the
        /// DefectGrade entity below describe the same single reference.
        /// </summary>
        public double DefectGradeId
        {
            get { return GetRefId(DefectGradeIdProperty); }
            set { SetRefId(DefectGradeIdProperty, value); }
        }

        public static readonly RefEntityProperty<DefectGrade> DefectGradeProperty
            = P<PresetNodesConfigValue>.RegisterRef(e => e.DefectGrade, DefectGradeIdProperty);
        public DefectGrade DefectGrade
        {
            get { return GetRefEntity(DefectGradeProperty); }
            set { SetRefEntity(DefectGradeProperty, value); }
        }

        /// <summary>
        /// Returns an empty string when no grade is referenced; otherwise returns the fixed prefix
        /// followed by the grade's Name.
        /// </summary>
        public override string Display()
        {
            return DefectGrade == null? "" : "最高可改善等级"+DefectGrade.Name;
        }
    }

    [DisplayName("允许取消改善问题等级")]
    [Description("用于设置可以取消改善的缺陷最高等级,当单据中所有的缺陷等级都小于这个缺陷级别时允许取消改善")]
    public class PresetNodesSettingConfig : ModuleConfig<PresetNodesConfigValue>
    {
        public override PresetNodesConfigValue DefaultValue
        {
            // A null default means no value exists until one is configured.
            get { return null; }
        }
    }
}
