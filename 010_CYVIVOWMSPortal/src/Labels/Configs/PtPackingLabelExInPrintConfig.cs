/*
 * Holds the module setting for the portal's default inner-packing label print template. The config
 * class returns a value with no template until one is saved. The value entity stores a nullable
 * reference to a PrintTemplate, and its Display shows "NIL" while that reference is null.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.Common.Prints;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Portal.Labels.Configs {
    [DisplayName("默认内包打印模板配置(门户)")]
    [Description("默认内包打印模板配置(门户)")]

    public class PtPackingLabelExInPrintConfig: ModuleConfig<PtPackingLabelExInPrintConfigValue> {
        //在没有配置时默认的值
        private readonly PtPackingLabelExInPrintConfigValue defaultValue = new PtPackingLabelExInPrintConfigValue() { 
            LabelTemplate = null
        };

        /// <summary>
        /// Returns the same field instance on every call, with LabelTemplate left null.
        /// </summary>
        public override PtPackingLabelExInPrintConfigValue DefaultValue {
            get {
                return this.defaultValue;
            }
        }
    }

	[Serializable]
    [RootEntity]
    [Label("默认内包打印模板配置(门户)")]
    public class PtPackingLabelExInPrintConfigValue : ConfigValue {

        /// <summary>
        /// Shows "NIL" when no template is set, otherwise the base display.
        /// </summary>
        public override string Display() {
            if(this.LabelTemplate == null)
                return "NIL";
            else
                return base.Display();

        }

        /// <summary>
        /// 默认内包打印模板
        /// </summary>
        [Label("默认内包打印模板")]
        public static readonly IRefIdProperty LabelTemplateIdProperty = P<PtPackingLabelExInPrintConfigValue>.RegisterRefId<double>(e => e.LabelTemplateId);

         /// <summary>
         /// Nullable id; null means no default inner template has been chosen.
         /// </summary>
         public double? LabelTemplateId {
            get { return this.GetRefNullableId(LabelTemplateIdProperty); }
            set { this.SetRefNullableId(LabelTemplateIdProperty, value); }
        }

         public static readonly RefEntityProperty<PrintTemplate> LabelTemplateProperty = P<PtPackingLabelExInPrintConfigValue>.RegisterRef<PrintTemplate>(e => e.LabelTemplate, LabelTemplateIdProperty);
         public PrintTemplate LabelTemplate {
            get { return this.GetRefEntity<PrintTemplate>(LabelTemplateProperty); }
            set { this.SetRefEntity(LabelTemplateProperty, value); }
        }

    }
}
