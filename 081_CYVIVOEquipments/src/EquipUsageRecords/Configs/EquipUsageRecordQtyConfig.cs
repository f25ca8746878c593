/*
 * Module configuration for the automatic archiving record count: EquipUsageRecordQtyConfig exposes
 * EquipUsageRecordQtyConfigValue, whose single integer Qty is the edited setting.
 */
using System;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.EquipUsageRecords.Configs
{
    [DisplayName("自动存档条数")]
    [Description("用于自动存档条数")]
    public class EquipUsageRecordQtyConfig : ModuleConfig<EquipUsageRecordQtyConfigValue>
    {
        /// <summary>
        /// 未进行配置情况下默认值
        /// </summary>
        public override EquipUsageRecordQtyConfigValue DefaultValue
        {
            get { return defaultValue; }
        }

        /// <summary>
        /// Fallback used while the setting has never been configured, giving Qty a value of 0; the
        /// same object is returned on every DefaultValue call.
        /// </summary>
        private readonly EquipUsageRecordQtyConfigValue defaultValue = new EquipUsageRecordQtyConfigValue()
        {
            Qty = 0,
        };


    }

    [Serializable]
    [RootEntity]
    [Label("设备使用记录")]
    public partial class EquipUsageRecordQtyConfigValue : ConfigValue
    {
        /// <summary>
        /// 自动存档条数
        /// </summary>
        [Label("自动存档条数")]
        public static readonly Property<int> QtyProperty = P<EquipUsageRecordQtyConfigValue>.Register(e => e.Qty);
        public int Qty { get { return GetProperty(QtyProperty); } set { SetProperty(QtyProperty, value); } }

    }

    
}
