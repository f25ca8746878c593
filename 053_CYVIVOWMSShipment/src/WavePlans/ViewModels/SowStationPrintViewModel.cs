/*
 * View model for choosing the print template used to print sow stations. It holds one nullable
 * print template reference, stored as an id property, with an entity property registered against
 * that id so the template can be read or set either way.
 */
using System;

using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.WavePlans.ViewModels
{
    /// <summary>
    /// 播种工位打印设置视图
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("播种工位打印")]
    public class SowStationPrintViewModel : ViewModel
    {
        public SowStationPrintViewModel()
            : base()
        {
        }
        #region 属性

        /// <summary>
        /// 打印模板Id属性
        /// </summary>
        [Label("打印模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty =
            P<SowStationPrintViewModel>.RegisterRefId<double>(e => e.PrintTemplateId, ReferenceType.Normal);
        /// <summary>
        /// Null when no template has been chosen yet.
        /// </summary>
        public double? PrintTemplateId
        {
            get { return GetRefNullableId(PrintTemplateIdProperty); }
            set { SetRefNullableId(PrintTemplateIdProperty, value); }
        }

        /// <summary>
        /// 打印模板属性
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> PrintTemplateProperty =
            P<SowStationPrintViewModel>.RegisterRef(e => e.PrintTemplate, PrintTemplateIdProperty);
        /// <summary>
        /// Resolved through PrintTemplateProperty, which is bound to the id above, so setting
        /// either one updates the same link.
        /// </summary>
        public PrintTemplate PrintTemplate
        {
            get { return GetRefEntity(PrintTemplateProperty); }
            set { SetRefEntity(PrintTemplateProperty, value); }
        }
        #endregion
    }
}
