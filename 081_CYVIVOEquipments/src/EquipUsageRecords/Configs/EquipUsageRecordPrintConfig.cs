/*
 * Holds the configurable print settings for equipment usage records. EquipUsageRecordPrintConfig
 * is the module config whose value type is EquipUsageRecordPrintConfigValue. That value holds two
 * optional references, one to a PrintTemplate and one to a BtCmdPrint. When nothing is configured,
 * DefaultValue supplies a value with no print template.
 */
using System;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Common.Prints;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Warehouses.BtCmdPrints;
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.EquipUsageRecords.Configs
{
    [DisplayName("设备使用记录打印模板配置规则")]
    [Description("用于设备使用记录打印模板配置规则")]
    public class EquipUsageRecordPrintConfig : ModuleConfig<EquipUsageRecordPrintConfigValue>
    {
        /// <summary>
        /// 未进行配置情况下默认值
        /// </summary>
        public override EquipUsageRecordPrintConfigValue DefaultValue
        {
            // Returns the single instance created with this config object, so every caller of
            // DefaultValue receives the same object rather than a new one.
            get { return defaultValue; }
        }

        private readonly EquipUsageRecordPrintConfigValue defaultValue = new EquipUsageRecordPrintConfigValue()
        {
            PrintTemplate = null,
        };
    }

    [Serializable]
    [RootEntity]
    [Label("设备使用记录")]
    public partial class EquipUsageRecordPrintConfigValue : ConfigValue
    {
        /// <summary>
        /// 批次标签打印模板
        /// </summary>
        [Label("批次标签打印模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty = P<EquipUsageRecordPrintConfigValue>.RegisterRefId<double>(e => e.PrintTemplateId);
        /// <summary>
        /// Nullable id where null means no print template is referenced; the PrintTemplate entity
        /// below is registered against this id property, so the two describe the same reference.
        /// </summary>
        public double? PrintTemplateId { get { return GetRefNullableId(PrintTemplateIdProperty); } set { SetRefNullableId(PrintTemplateIdProperty, value); } }
        public static readonly RefEntityProperty<PrintTemplate> PrintTemplateProperty = P<EquipUsageRecordPrintConfigValue>.RegisterRef(e => e.PrintTemplate, PrintTemplateIdProperty);
        public PrintTemplate PrintTemplate
        {
            get { return GetRefEntity(PrintTemplateProperty); }
            set { SetRefEntity(PrintTemplateProperty, value); }
        }

        /// <summary>
        /// PDA蓝牙打印模板
        /// </summary>
        [Label("PDA蓝牙打印模板")]
        public static readonly IRefIdProperty BtCmdPrintIdProperty = P<EquipUsageRecordPrintConfigValue>.RegisterRefId<double>(e => e.BtCmdPrintId);
        public double? BtCmdPrintId { get { return GetRefNullableId(BtCmdPrintIdProperty); } set { SetRefNullableId(BtCmdPrintIdProperty, value); } }
        public static readonly RefEntityProperty<BtCmdPrint> BtCmdPrintProperty = P<EquipUsageRecordPrintConfigValue>.RegisterRef(e => e.BtCmdPrint, BtCmdPrintIdProperty);
        public BtCmdPrint BtCmdPrint
        {
            get { return GetRefEntity(BtCmdPrintProperty); }
            set { SetRefEntity(BtCmdPrintProperty, value); }
        }

        /// <summary>
        /// Builds the summary text from PrintTemplate only: "NIL" when none is set, otherwise its
        /// FileName; the BtCmdPrint choice never affects this text.
        /// </summary>
        public override string Display()
        {
            if (PrintTemplate == null) return "NIL";
            return PrintTemplate.FileName;
        }
    }
}
