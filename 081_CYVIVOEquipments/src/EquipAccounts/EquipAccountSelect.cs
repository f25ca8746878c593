/*
 * Declares a second root entity over the equipment account data. It inherits every EquipAccount
 * property, and its config maps it onto EquipAccount's table with all properties, so both read the
 * same rows.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Equipments.EquipAccounts
{
    /// <summary>
    /// 设备选择（设备台账的选择池，读同一张表）
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Code")]
    [Label("设备选择")]
    public class EquipAccountSelect : EquipAccount
    {
    }

    internal class EquipAccountSelectConfig : EntityConfig<EquipAccountSelect>
    {
        protected override void ConfigMeta()
        {
            // 与设备台账同表
            Meta.MapTable(EntityMeta.ToColumnName(nameof(EquipAccount))).MapAllProperties();
        }
    }
}
