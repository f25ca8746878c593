/*
 * Configuration value that holds two print template references for stock-on-hand initialisation,
 * one for documents and one for labels, and renders them as display text. Each reference is a
 * nullable id property paired with an entity property that is registered on that id.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;

using CYVIVO;
using CYVIVO.Resources;
using CYVIVO.Domain;
using CYVIVO.Core;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using WMS = CYVIVO.WMS;
using Receipt = CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.Receipt.InvOnhandInit.Configs
{
    /// <summary>
    /// Marked serializable and registered as a root entity, with a label used as its display name.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库存初始化打印模板配置")]
    public class OnhandInitPrintTemplateConfigValue : ConfigValue
    {
        /// <summary>
        /// Id side of the print template reference. PrintTemplateProperty below is registered with
        /// this id property as its key.
        /// </summary>
        [Label("打印模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty = P<OnhandInitPrintTemplateConfigValue>.RegisterRefId<double>(e => e.PrintTemplateId, ReferenceType.Normal);
        public static readonly RefEntityProperty<PrintTemplate> PrintTemplateProperty = P<OnhandInitPrintTemplateConfigValue>.RegisterRef<PrintTemplate>(e => e.PrintTemplate, PrintTemplateIdProperty);
        public double? PrintTemplateId
        {
            get { return (double?)GetRefNullableId(PrintTemplateIdProperty); }
            set { SetRefNullableId(PrintTemplateIdProperty, value); }
        }

        public PrintTemplate PrintTemplate
        {
            get { return GetRefEntity<PrintTemplate>(PrintTemplateProperty); }
            set { SetRefEntity(PrintTemplateProperty, value); }
        }
        /// <summary>
        /// Same id/entity pattern as the print template above, but marked Required, unlike
        /// PrintTemplateIdProperty.
        /// </summary>
        [Label("标签打印模板")]
        [Required]
        public static readonly IRefIdProperty LabelTemplateIdProperty = P<OnhandInitPrintTemplateConfigValue>.RegisterRefId<double>(e => e.LabelTemplateId, ReferenceType.Normal);
        public static readonly RefEntityProperty<PrintTemplate> LabelTemplateProperty = P<OnhandInitPrintTemplateConfigValue>.RegisterRef<PrintTemplate>(e => e.LabelTemplate, LabelTemplateIdProperty);
        public double? LabelTemplateId
        {
            get { return (double?)GetRefNullableId(LabelTemplateIdProperty); }
            set { SetRefNullableId(LabelTemplateIdProperty, value); }
        }

        public PrintTemplate LabelTemplate
        {
            get { return GetRefEntity<PrintTemplate>(LabelTemplateProperty); }
            set { SetRefEntity(LabelTemplateProperty, value); }
        }

        /// <summary>
        /// Adds one localised entry for each template that is set, using that template's FileName,
        /// and joins the entries with a comma. If only the label template is set, the result is a
        /// single entry with no comma.
        /// </summary>
        public override string Display()
        {
            var output = new List<string>();
            if (PrintTemplate != null) output.Add(string.Format("打印模板:{0}".L10nFormat(PrintTemplate.FileName)));
            if (LabelTemplate != null) output.Add(string.Format("标签打印模板:{0}".L10nFormat(LabelTemplate.FileName)));
            // Returned when neither template is set. This value uses a semicolon, unlike the comma
            // used to join entries below.
            if (output.Count == 0) return "NIL;NIL";
            return String.Join(",", output);
        }
    }
}
