/*
 * Declares a module configuration whose value is a root config entity holding one string of
 * equipment types. ProofEquipChooiseConfig hands out a fresh ProofEquipChooiseValue as its
 * default, and that value keeps EquipTypes in a registered property.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Rbac.Roles;

namespace CYVIVO.MES.TaskManagement.Proofs.Configs
{
    /// <summary>
    /// 研发打样设备类型选择
    /// </summary>
    [DisplayName("设备类型选择")]
    [Description("用于研发打样可选择的设备类型")]
    public class ProofEquipChooiseConfig : ModuleConfig<ProofEquipChooiseValue>
    {
        public override ProofEquipChooiseValue DefaultValue
        {
            // Each read builds a new instance with EquipTypes not assigned, so callers never share
            // one default object.
            get { return new ProofEquipChooiseValue(); }
        }
    }

    [Serializable]
    [RootEntity]
    public class ProofEquipChooiseValue : ConfigValue
    {
        #region 配置属性

        /// <summary>
        /// 设备类型
        /// </summary>
        [Label("设备类型")]
        public static readonly Property<string> EquipTypesProperty = P<ProofEquipChooiseValue>.Register(e => e.EquipTypes);
        public string EquipTypes
        {
            get { return GetProperty(EquipTypesProperty); }
            set { SetProperty(EquipTypesProperty, value); }
        }
        #endregion
    }
}
