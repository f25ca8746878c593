/*
 * Extends the feed record line as a root entity for printing, adding a nullable reference to an
 * ItemLabel and read-only views that follow it. The label id is read and written through
 * GetRefNullableId and SetRefNullableId. ItemLabelDontMap then resolves the ItemLabel from that
 * id. The views take colour masterbatch, work group and machine data from that label rather than
 * from the line's own stored fields.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
namespace CYVIVO.MES.ProductFeedRecords
{
    /// <summary>
    /// 投料明细 基对象 (Base Entity)
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("投料明细")]
    public class PrintFeedRecordDetail : CYVIVO.MES.ProductFeedRecords.FeedRecordDetail
    {
        #region Persistence Property
        
		/// <summary>
		/// 物料标签
		/// </summary>
		[Label("物料标签")]
		public static readonly IRefIdProperty ItemLabelDontMapIdProperty = P<PrintFeedRecordDetail>.RegisterRefId(e => e.ItemLabelDontMapId);
		public double? ItemLabelDontMapId
		{
			get { return  (double?)GetRefNullableId(ItemLabelDontMapIdProperty); }
			set {  SetRefNullableId( ItemLabelDontMapIdProperty, value); }
		}
		public static readonly RefEntityProperty<CYVIVO.Packages.ItemLabels.ItemLabel>ItemLabelDontMapProperty  = P<PrintFeedRecordDetail>.RegisterRef(e => e.ItemLabelDontMap,ItemLabelDontMapIdProperty);
		
		public CYVIVO.Packages.ItemLabels.ItemLabel ItemLabelDontMap
		{
			get {  return  GetRefEntity(ItemLabelDontMapProperty); }
			set {   SetRefEntity(ItemLabelDontMapProperty, value); }
		}
        #endregion Persistence Property

        #region Extended Properties
        #region 物料标签
        /// <summary>
        /// Reads the colour masterbatch from the linked label. This is a separate source from the
        /// inherited ColorMasterBatch stored on the line itself, so the two values are not tied
        /// together.
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchViewProperty = P<PrintFeedRecordDetail>.RegisterView(e => e.ColorMasterBatchView,
            p => p.ItemLabelDontMap.ColorMasterBatch);
        public string ColorMasterBatchView => GetProperty(ColorMasterBatchViewProperty);

        /// <summary>
        /// Non-nullable double taken from the label's WorkGroupId.
        /// </summary>
        [Label("属性名")]
        public static readonly Property<double> WorkGroupIdViewProperty = P<PrintFeedRecordDetail>.RegisterView(e => e.WorkGroupIdView,
            p => p.ItemLabelDontMap.WorkGroupId);
        public double WorkGroupIdView => GetProperty(WorkGroupIdViewProperty);

        [Label("班组")]
        public static readonly Property<string> WorkGroupNameViewProperty = P<PrintFeedRecordDetail>.RegisterView(e => e.WorkGroupNameView,
            p => p.ItemLabelDontMap.WorkGroup.Name);
        public string WorkGroupNameView => GetProperty(WorkGroupNameViewProperty);

        /// <summary>
        /// Two references deep: the label, then its Machine, then the machine's Code.
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineCodeViewProperty = P<PrintFeedRecordDetail>.RegisterView(e => e.MachineCodeView,
            p => p.ItemLabelDontMap.Machine.Code);
        public string MachineCodeView => GetProperty(MachineCodeViewProperty);
        #endregion 物料标签

        #endregion Extended Properties
    }
}
