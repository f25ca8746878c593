/*
 * Holds the equipment-use setting value: a single boolean, IsConfirm, registered as an entity
 * property and labelled as enabling the confirm flow.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.EMS.EquipUses
{
    [Serializable]
    [RootEntity]
    public class EquipUseConfirmConfigValue : ConfigValue
    {
        [Label("是否启用确认流程")]
        public static readonly Property<bool> IsConfirmProperty = P<EquipUseConfirmConfigValue>.Register(e => e.IsConfirm);
        public bool IsConfirm
        {
            get { return GetProperty(IsConfirmProperty); }
            set { SetProperty(IsConfirmProperty, value); }
        }
    }
}
