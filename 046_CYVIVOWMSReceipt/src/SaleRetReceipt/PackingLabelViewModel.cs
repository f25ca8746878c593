/*
 * Models one original label on a sales return as a view entity. It references a PackingLabelEx by
 * id and holds the measured length, width and quantity entered for the return. It also exposes the
 * label's barcode, design length, design width and original quantity as read-only view properties
 * read through that reference, so actual and original values can be shown side by side.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using System;
using System.Linq.Expressions;


namespace CYVIVO.WMS.Receipt.SaleRetReceipt
{
     [System.Serializable()]
    [RootEntity]
    [Label("销售退货原标签")]
    public class PackingLabelViewModel : DataEntity
    {
        # region Properties

        #region PackingLabelExId

        [Label("标签")]
        public static readonly IRefIdProperty PackingLabelExIdProperty = P<PackingLabelViewModel>.RegisterRefId<double>(e => e.PackingLabelExId);

        /// <summary>
        /// The getter uses GetRefId rather than a nullable variant, so the id is a plain double.
        /// </summary>
        public double PackingLabelExId
        {
            get { return this.GetRefId(PackingLabelExIdProperty); }
            set { this.SetRefId(PackingLabelExIdProperty, value); }
        }

        /// <summary>
        /// Resolves the PackingLabelEx entity from PackingLabelExIdProperty, and every view
        /// property below reads through this reference.
        /// </summary>
        public static readonly RefEntityProperty<PackingLabelEx> PackingLabelExProperty = P<PackingLabelViewModel>.RegisterRef(e => e.PackingLabelEx, PackingLabelExIdProperty);

        public PackingLabelEx PackingLabelEx
        {
            get
            {
                return this.GetRefEntity<PackingLabelEx>(PackingLabelExProperty);
            }

            set
            {
                SetRefEntity(PackingLabelExProperty, value);
            }
        }

        #endregion

        #region ActualVolumeLong
        /// <summary>
        /// 卷长
        /// </summary>
        [Label("实际卷长(m)")]
        public static readonly Property<Decimal?> ActualVolumeLongProperty = P<PackingLabelViewModel>.Register(e => e.ActualVolumeLong);

        /// <summary>
        /// Nullable, so an unset length stays distinct from a length of zero.
        /// </summary>
        public Decimal? ActualVolumeLong
        {
            get { return this.GetProperty(ActualVolumeLongProperty); }
            set { this.SetProperty(ActualVolumeLongProperty, value); }
        }



        #endregion

        #region ActualWidth
        /// <summary>
        /// 幅宽
        /// </summary>
        [Label("实际幅宽(m)")]
        public static readonly Property<Decimal?> ActualWidthProperty = P<PackingLabelViewModel>.Register(e => e.ActualWidth);

        public Decimal? ActualWidth
        {
            get { return this.GetProperty(ActualWidthProperty); }
            set { this.SetProperty(ActualWidthProperty, value); }
        }
        #endregion
        
        #region ActualQty
        [Label("实际数量")]
        public static readonly Property<Decimal> ActualQtyProperty = P<PackingLabelViewModel>.Register(e => e.ActualQty);

        /// <summary>
        /// Unlike the actual length and width, the quantity is non-nullable, so it always holds a
        /// number.
        /// </summary>
        public Decimal ActualQty
        {
            get { return this.GetProperty(ActualQtyProperty); }
            set { this.SetProperty(ActualQtyProperty, value); }
        }
        #endregion
        
        #region No
        /// <summary>
        /// Read-only view of PackingLabelEx.No; it has no setter because the value comes from the
        /// referenced label.
        /// </summary>
        [Label("条码")]
        public static readonly Property<String> NoProperty = P<PackingLabelViewModel>.RegisterView(e => e.No, p => p.PackingLabelEx.No);

        public String No
        {
            get { return this.GetProperty(NoProperty); }
        }

        #endregion
        
        #region VolumeLongDesign
        /// <summary>
        /// Design length taken from the label, shown next to ActualVolumeLong so the two can be
        /// compared.
        /// </summary>
        [Label("原卷长(设计卷长)")]
        public static readonly Property<Decimal?> VolumeLongDesignProperty = P<PackingLabelViewModel>.RegisterView(e => e.VolumeLongDesign, p => p.PackingLabelEx.VolumeLongDesign);

        public Decimal? VolumeLongDesign
        {
            get { return this.GetProperty(VolumeLongDesignProperty); }
        }
        #endregion
        
        #region DesignWidth
        [Label("原幅宽(设计幅宽)")]
        public static readonly Property<Decimal?> DesignWidthProperty = P<PackingLabelViewModel>.RegisterView(e => e.DesignWidth, p => p.PackingLabelEx.DesignWidth);

        public Decimal? DesignWidth
        {
            get { return this.GetProperty(DesignWidthProperty); }
        }
        #endregion
        
        #region OriQty
        /// <summary>
        /// Maps to PackingLabelEx.Qty, the label's current quantity. The controller's submit step
        /// overwrites that Qty with the return's actual quantity, so after submission this reads
        /// the new value.
        /// </summary>
        [Label("原数量")]
        public static readonly Property<Decimal> OriQtyProperty = P<PackingLabelViewModel>.RegisterView(e => e.OriQty, p => p.PackingLabelEx.Qty);

        public Decimal OriQty
        {
            get { return this.GetProperty(OriQtyProperty); }
        }
        #endregion
        #endregion
    }
}
