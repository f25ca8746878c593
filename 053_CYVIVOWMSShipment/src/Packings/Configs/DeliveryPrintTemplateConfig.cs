/*
 * Defines the module setting that picks the print template for packing lists.
 * DeliveryPrintTemplateConfig falls back to a value with no template.
 * DeliveryPrintTemplateConfigValue stores a weak reference to the template, both as a nullable id
 * and as the entity, and displays the template's file name.
 */
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment.Packings.Configs
{
    [DisplayName("打印模板配置")]
    [Description("用于配置装箱清单打印模板")]
    public class DeliveryPrintTemplateConfig : ModuleConfig<DeliveryPrintTemplateConfigValue>
    {
        /// <summary>
        /// One instance per config object, returned on every read of DefaultValue.
        /// </summary>
        private readonly DeliveryPrintTemplateConfigValue defaultValue = new DeliveryPrintTemplateConfigValue
        {
            PrintTemplate= null
        };

        public override DeliveryPrintTemplateConfigValue DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
        }
    }

    [RootEntity]
    [Label("打印模板配置值")]
    [Serializable]
    public class DeliveryPrintTemplateConfigValue : ConfigValue
    {
        [Label("打印模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty = P<DeliveryPrintTemplateConfigValue>.RegisterRefId(e => e.PrintTemplateId, ReferenceType.Weak);
        public double? PrintTemplateId
        {
            get { return this.GetRefNullableId(PrintTemplateIdProperty); }
            set { this.SetRefNullableId(PrintTemplateIdProperty, value); }
        }
        /// <summary>
        /// Registered against PrintTemplateIdProperty, so the entity follows the stored template
        /// id.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Common.Prints.PrintTemplate> PrintTemplateProperty = P<DeliveryPrintTemplateConfigValue>.RegisterRef(e => e.PrintTemplate, PrintTemplateIdProperty);
        public CYVIVO.Common.Prints.PrintTemplate PrintTemplate
        {
            get { return this.GetRefEntity(PrintTemplateProperty); }
            set { this.SetRefEntity(PrintTemplateProperty, value); }
        }

        /// <summary>
        /// With no template set the null-conditional stops before FileName and the display is null.
        /// </summary>
        public override string Display()
        {
            return this.PrintTemplate?.FileName.ToString();
        }
    }
}
