/*
 * Carries the input for an adhesive back pre-cut step as a serializable root view model: three
 * record ids, the volume segment number and count, the overall width and up to four segment
 * widths. Each value is a static Property registration with a get/set pair over the managed
 * property store, and the class has no backing fields and no logic. Whoever fills or reads the
 * model owns every rule that links these values.
 */
using System;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.LawnWorkOrders.ViewModels
{
    [Serializable]
    [RootEntity]
    public class AdhesiveBackPreCutViewModel : ViewModel
    {
        #region Property Regist

        [Label("通知单Id")]
        public static readonly Property<double> ProdNoteIdProperty = P<AdhesiveBackPreCutViewModel>.Register(e => e.ProdNoteId);
        /// <summary>
        /// A plain double id, not a registered reference, so setting it loads no note entity.
        /// </summary>
        public double ProdNoteId
        {
            get => GetProperty(ProdNoteIdProperty);
            set => SetProperty(ProdNoteIdProperty, value);
        }

        [Label("生产通知单卷号段ID")]
        public static readonly Property<double> ProductNoteVolumeIdProperty = P<AdhesiveBackPreCutViewModel>.Register(e => e.ProductNoteVolumeId);
        /// <summary>
        /// Held apart from ProductionVolumeId; this class does not link the two ids in any way.
        /// </summary>
        public double ProductNoteVolumeId
        {
            get => GetProperty(ProductNoteVolumeIdProperty);
            set => SetProperty(ProductNoteVolumeIdProperty, value);
        }

        [Label("卷号段Id")]
        public static readonly Property<double> ProductionVolumeIdProperty = P<AdhesiveBackPreCutViewModel>.Register(e => e.ProductionVolumeId);
        public double ProductionVolumeId
        {
            get => GetProperty(ProductionVolumeIdProperty);
            set => SetProperty(ProductionVolumeIdProperty, value);
        }

        [Label("卷号段")]
        public static readonly Property<string> ProductionVolumeNoProperty = P<AdhesiveBackPreCutViewModel>.Register(e => e.ProductionVolumeNo);
        public string ProductionVolumeNo
        {
            get => GetProperty(ProductionVolumeNoProperty);
            set => SetProperty(ProductionVolumeNoProperty, value);
        }

        [Label("卷数")]
        public static readonly Property<decimal> ProductionVolumeQtyProperty = P<AdhesiveBackPreCutViewModel>.Register(e => e.ProductionVolumeQty);
        /// <summary>
        /// A decimal rather than an int, so a fractional volume count is accepted.
        /// </summary>
        public decimal ProductionVolumeQty
        {
            get => GetProperty(ProductionVolumeQtyProperty);
            set => SetProperty(ProductionVolumeQtyProperty, value);
        }

        [Label("幅宽")]
        public static readonly Property<decimal> WidthProperty = P<AdhesiveBackPreCutViewModel>.Register(e => e.Width);
        /// <summary>
        /// Not nullable, unlike the four segment widths, so it can never be left empty.
        /// </summary>
        public decimal Width
        {
            get => GetProperty(WidthProperty);
            set => SetProperty(WidthProperty, value);
        }

        [Label("一段")]
        public static readonly Property<decimal?> OneWidthProperty = P<AdhesiveBackPreCutViewModel>.Register(e => e.OneWidth);
        /// <summary>
        /// OneWidth through FourWidth are nullable, so unused segments can stay empty. This class
        /// computes no sum of them against Width and checks none, so a caller must enforce any such
        /// limit.
        /// </summary>
        public decimal? OneWidth
        {
            get => GetProperty(OneWidthProperty);
            set => SetProperty(OneWidthProperty, value);
        }

        [Label("二段")]
        public static readonly Property<decimal?> TwoWidthProperty = P<AdhesiveBackPreCutViewModel>.Register(e => e.TwoWidth);
        public decimal? TwoWidth
        {
            get => GetProperty(TwoWidthProperty);
            set => SetProperty(TwoWidthProperty, value);
        }

        [Label("三段")]
        public static readonly Property<decimal?> ThreeWidthProperty = P<AdhesiveBackPreCutViewModel>.Register(e => e.ThreeWidth);
        public decimal? ThreeWidth
        {
            get => GetProperty(ThreeWidthProperty);
            set => SetProperty(ThreeWidthProperty, value);
        }


        [Label("四段")]
        public static readonly Property<decimal?> FourWidthProperty = P<AdhesiveBackPreCutViewModel>.Register(e => e.FourWidth);
        public decimal? FourWidth
        {
            get => GetProperty(FourWidthProperty);
            set => SetProperty(FourWidthProperty, value);
        }


        #endregion
    }
}
