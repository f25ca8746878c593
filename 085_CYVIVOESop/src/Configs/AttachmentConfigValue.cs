/*
 * Holds settings for document attachments as a configuration value entity. These are a size limit,
 * text settings naming a mapping rule and the worksheets for items and work orders, and a switch
 * for using COM components. Each setting is stored through its registered property descriptor.
 * This class only stores the settings and applies none of them.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.ESop.Configs
{
    /// <summary>
    /// 文档附件配置值
    /// </summary>
    [RootEntity]
    [Label("文档附件配置")]
    [Serializable]
    public class AttachmentConfigValue : ConfigValue
    {
        /// <summary>
        /// The unit is megabytes, per the label. As an int, the value is 0 if never set.
        /// </summary>
        [Label("最大大小(MB)")]
        public static readonly Property<int> MaxSizeProperty = P<AttachmentConfigValue>.Register(e => e.MaxSize);
        public int MaxSize { get => GetProperty(MaxSizeProperty); set => SetProperty(MaxSizeProperty, value); }

        /// <summary>
        /// A plain string; nothing in this class checks its format.
        /// </summary>
        [Label("对应表规则")]
        public static readonly Property<string> MappingSheetRegularProperty = P<AttachmentConfigValue>.Register(e => e.MappingSheetRegular);
        public string MappingSheetRegular { get => GetProperty(MappingSheetRegularProperty); set => SetProperty(MappingSheetRegularProperty, value); }

        /// <summary>
        /// A worksheet name kept as text, empty until configured.
        /// </summary>
        [Label("物料工作表")]
        public static readonly Property<string> ItemSheetProperty = P<AttachmentConfigValue>.Register(e => e.ItemSheet);
        public string ItemSheet { get => GetProperty(ItemSheetProperty); set => SetProperty(ItemSheetProperty, value); }

        /// <summary>
        /// Kept as text in the same way as the item worksheet.
        /// </summary>
        [Label("工单工作表")]
        public static readonly Property<string> WorkOrderSheetProperty = P<AttachmentConfigValue>.Register(e => e.WorkOrderSheet);
        public string WorkOrderSheet { get => GetProperty(WorkOrderSheetProperty); set => SetProperty(WorkOrderSheetProperty, value); }

        /// <summary>
        /// A bool, so it is false until switched on.
        /// </summary>
        [Label("使用COM组件")]
        public static readonly Property<bool> UseComProperty = P<AttachmentConfigValue>.Register(e => e.UseCom);
        public bool UseCom { get => GetProperty(UseComProperty); set => SetProperty(UseComProperty, value); }
    }
}
