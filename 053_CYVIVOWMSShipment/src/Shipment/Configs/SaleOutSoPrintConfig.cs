/*
 * Defines a module-level setting that names two default print templates for sales outbound, one
 * for assignment and one for serial numbers. Each template is kept as a nullable double id
 * registered as a reference id. A reference property bound to that id exposes the PrintTemplate
 * entity itself, so the entity and its id describe the same link. The config class returns one
 * value object with no templates set as its default.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Shipment.Configs
{
    [DisplayName("销售出库打印模板配置")]
    [Description("销售出库打印模板配置")]
    public class SaleOutSoPrintConfig : ModuleConfig<SaleOutSoPrintConfigValue>
    {
        /// <summary>
        /// The same default instance is reused for every read on this config object.
        /// </summary>
        public override SaleOutSoPrintConfigValue DefaultValue => defaultValue;

        private readonly SaleOutSoPrintConfigValue defaultValue = new SaleOutSoPrintConfigValue();
    }

    [Serializable]
    [RootEntity]
    [Label("销售出库打印模板配置")]
    public class SaleOutSoPrintConfigValue : ConfigValue
    {
        [Label( "分配默认打印模板" )]
        public static readonly IRefIdProperty AssignPrintTemplateIdProperty = P<SaleOutSoPrintConfigValue>.RegisterRefId<double>( e => e.AssignPrintTemplateId );

        /// <summary>分配默认打印模板</summary>
        public double? AssignPrintTemplateId
        {
            get => ( double? )GetRefId( AssignPrintTemplateIdProperty );
            set => SetRefId( AssignPrintTemplateIdProperty, value );
        }

        /// <summary>
        /// Bound to AssignPrintTemplateIdProperty, so setting the entity and setting the id work on
        /// one reference.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> AssignPrintTemplateProperty = P<SaleOutSoPrintConfigValue>.RegisterRef( e => e.AssignPrintTemplate, AssignPrintTemplateIdProperty );

        /// <summary>分配默认打印模板</summary>
        public PrintTemplate AssignPrintTemplate
        {
            get => GetRefEntity( AssignPrintTemplateProperty );
            set => SetRefEntity( AssignPrintTemplateProperty, value );
        }

        [Label( "序列号默认打印模板" )]
        public static readonly IRefIdProperty SnPrintTemplateIdProperty = P<SaleOutSoPrintConfigValue>.RegisterRefId<double>( e => e.SnPrintTemplateId );

        /// <summary>序列号默认打印模板</summary>
        public double? SnPrintTemplateId
        {
            get => ( double? )GetRefId( SnPrintTemplateIdProperty );
            set => SetRefId( SnPrintTemplateIdProperty, value );
        }

        /// <summary>
        /// Linked to SnPrintTemplateIdProperty in the same way as the assignment template pair.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> SnPrintTemplateProperty = P<SaleOutSoPrintConfigValue>.RegisterRef( e => e.SnPrintTemplate, SnPrintTemplateIdProperty );

        /// <summary>序列号默认打印模板</summary>
        public PrintTemplate SnPrintTemplate
        {
            get => GetRefEntity( SnPrintTemplateProperty );
            set => SetRefEntity( SnPrintTemplateProperty, value );
        }

        /// <summary>
        /// Shows an empty string rather than a summary of the chosen templates.
        /// </summary>
        public override string Display()
        {
            return "";
        }
    }
}
