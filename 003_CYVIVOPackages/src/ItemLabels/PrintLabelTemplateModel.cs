/*
 * A view model that only holds the print template chosen for printing labels, as a nullable id
 * plus the PrintTemplate entity bound to it.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Prints;

namespace CYVIVO.Packages.ItemLabels
{
    [Serializable, RootEntity, Label("标签打印模板")]
    public class PrintLabelTemplateModel : ViewModel
    {
        #region LabelTemplateId 条码模板

        [Label("条码模板")]
        public static readonly IRefIdProperty LabelTemplateIdProperty = P<PrintLabelTemplateModel>.RegisterRefId(e => e.LabelTemplateId, ReferenceType.Extend);
        /// <summary>
        /// Null means no template has been selected yet.
        /// </summary>
        public Double? LabelTemplateId
        {
            get { return GetRefNullableId(LabelTemplateIdProperty); }
            set { SetRefNullableId(LabelTemplateIdProperty, value); }
        }
        /// <summary>
        /// Registered on LabelTemplateIdProperty, so the id and the entity describe one reference.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> LabelTemplateProperty = P<PrintLabelTemplateModel>.RegisterRef(e => e.LabelTemplate, LabelTemplateIdProperty);
        /// <summary>
        /// 条码模板
        /// </summary> 
        public PrintTemplate LabelTemplate
        {
            get { return GetRefEntity(LabelTemplateProperty); }
            set { SetRefEntity(LabelTemplateProperty, value); }
        }

        #endregion
    }
}
