/*
 * Root view model for printing portal ASNs. It holds only the chosen print template, as a
 * reference, and PtAsnPrintViewModelViewConfig limits which templates can be chosen.
 */
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using System;

namespace CYVIVO.WMS.Portal.Receipt
{
    [Serializable]
    [RootEntity]
    [Label("ASN管理(门户)打印")]
    public class PtAsnPrintViewModel : ViewModel
    {
        [Label("打印模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty = P<PtAsnPrintViewModel>.RegisterRefId(e => e.PrintTemplateId, ReferenceType.Frequent);
        /// <summary>
        /// The getter casts GetRefId to a non-nullable double, unlike the nullable AsnId of
        /// PtAsnSchedule; PrintTemplate resolves the entity from this id through
        /// PrintTemplateProperty.
        /// </summary>
        public double PrintTemplateId
        {
            get { return (double)GetRefId(PrintTemplateIdProperty); }
            set { SetRefId(PrintTemplateIdProperty, value); }
        }
        public static readonly RefEntityProperty<PrintTemplate> PrintTemplateProperty = P<PtAsnPrintViewModel>.RegisterRef(p => p.PrintTemplate, PrintTemplateIdProperty);
        public PrintTemplate PrintTemplate
        {
            get { return GetRefEntity<PrintTemplate>(PrintTemplateProperty); }
            set { SetRefEntity(PrintTemplateProperty, value); }
        }
    }
}
