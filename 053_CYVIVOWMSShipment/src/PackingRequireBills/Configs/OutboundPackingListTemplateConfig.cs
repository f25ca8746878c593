/*
 * Holds a module setting that picks the print template for the outbound packing list. The
 * setting's value stores the template as a nullable reference id, and an entity reference property
 * is registered against that id. When nothing is configured, the setting falls back to a shared
 * default value whose template is null.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using System.ComponentModel;
using CYVIVO.Common.Prints;
using System;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.WMS.Shipment.PackingRequireBills.Configs
{
    [DisplayName("出库装箱清单配置")]
    [Description("出库装箱清单配置")]
    public class OutboundPackingListTemplateConfig : ModuleConfig<OutboundPackingListConfigValue>
    {
        /// <summary>
        /// Every read returns the same shared instance, and its Template is null, so Display on the
        /// default yields NIL.
        /// </summary>
        public override OutboundPackingListConfigValue DefaultValue => defaultValue;

        private readonly OutboundPackingListConfigValue defaultValue = new OutboundPackingListConfigValue { Template = null };
    }

    [Serializable]
    [RootEntity]
    [DisplayMember("Template")]
    [Label("出库装箱清单配置")]
    public class OutboundPackingListConfigValue : ConfigValue
    {
        [Label("打印模板")]
        public static readonly IRefIdProperty TemplateIdProperty =
            P<OutboundPackingListConfigValue>.RegisterRefId(e => e.TemplateId);
        /// <summary>
        /// TemplateId is the stored key; TemplateProperty below is registered with
        /// TemplateIdProperty, so the id and the entity form one reference pair.
        /// </summary>
        public double? TemplateId
        {
            get { return GetRefNullableId(TemplateIdProperty); }
            set { SetRefNullableId(TemplateIdProperty, value); }
        }

        public static readonly RefEntityProperty<PrintTemplate> TemplateProperty =
            P<OutboundPackingListConfigValue>.RegisterRef(e => e.Template, TemplateIdProperty);
        public PrintTemplate Template
        {
            get { return GetRefEntity(TemplateProperty); }
            set { SetRefEntity(TemplateProperty, value); }
        }
        /// <summary>
        /// Returns the template's FileName, or the literal NIL when no template is referenced.
        /// </summary>
        public override string Display()
        {
            // The null check comes first, so an unset template shows as NIL rather than as a null
            // label.
            if (this.Template == null) return "NIL";
            return this.Template?.FileName;
        }
    }
}
