/*
 * Dialog model for choosing how an OQC inspection request is handled. It holds three independent
 * boolean options and one string. Nothing here stops several options being true at once, so any
 * combination is carried as set, and the consumer decides how they interact.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;



namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// OQC报检处理方式
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("OQC报检处理方式")]
    public class OqcInspectionHandleViewModel : ViewModel
    {
        #region 忽略处理

        /// <summary>
        /// Each option is a plain bool registered without a reference, so it has no unset state,
        /// only true or false.
        /// </summary>
        [Label("忽略处理")]
        public static readonly Property<bool> IgnoreProcessingProperty = P<OqcInspectionHandleViewModel>.Register(e => e.IgnoreProcessing);
        public bool IgnoreProcessing
        {
            get { return GetProperty(IgnoreProcessingProperty); }
            set { SetProperty(IgnoreProcessingProperty, value); }
        }

        #endregion 忽略处理

        #region 强制完成

        /// <summary>
        /// Separate from IgnoreProcessing; setting one does not clear the other.
        /// </summary>
        [Label("强制完成")]
        public static readonly Property<bool> ForceCompleteProperty = P<OqcInspectionHandleViewModel>.Register(e => e.ForceComplete);
        public bool ForceComplete
        {
            get { return GetProperty(ForceCompleteProperty); }
            set { SetProperty(ForceCompleteProperty, value); }
        }

        #endregion 强制完成

        #region 已拣先检

        /// <summary>
        /// Third independent flag, stored in the same way as the two above.
        /// </summary>
        [Label("已拣先检")]
        public static readonly Property<bool> HasPickedProperty = P<OqcInspectionHandleViewModel>.Register(e => e.HasPicked);
        public bool HasPicked
        {
            get { return GetProperty(HasPickedProperty); }
            set { SetProperty(HasPickedProperty, value); }
        }

        #endregion 已拣先检

        /// <summary>
        /// 采购订单分配顺序_发布出货
        /// </summary>
        [Label("采购订单分配顺序")]
        public static readonly Property<string> EditorDisplayProperty = P<OqcInspectionHandleViewModel>.Register(e => e.EditorDisplay);
        /// <summary>
        /// Stored as a free string; nothing here limits its content or length, and it is not tied
        /// to the three flags.
        /// </summary>
        public string EditorDisplay
        {
            get
            {
                return GetProperty(EditorDisplayProperty);
            }
            set
            {
                this.SetProperty(EditorDisplayProperty, value);
            }
        }

    }
}
