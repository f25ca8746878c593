/*
 * Holds the operator input for handling a short roll: the parent and child labels, the roll
 * number, and the production notice Id and number. It also carries the short roll's length, width
 * and quantity next to the original ones, a grass roll type and an inspection number. Every
 * property is a managed property registered through P<DealShortRollViewModel>.Register and read or
 * written only through GetProperty and SetProperty. The class keeps no backing fields and contains
 * no logic beyond these accessors.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items.Items.Enums;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.QMS.RolledChecks.ViewModels
{
    /// <summary>
    /// 处理短卷--操作信息
    /// </summary>
    [RootEntity]
    [Serializable]
    public class DealShortRollViewModel : CYVIVO.Domain.ViewModel
    {
        /// <summary>
        /// 主标签
        /// </summary>
        [Label("主标签")]
        public static readonly Property<string> ParentLabelProperty = P<DealShortRollViewModel>.Register(e => e.ParentLabel);
        /// <summary>
        /// Reads and writes go through ParentLabelProperty, so a change is recorded by the
        /// framework's property store rather than a field.
        /// </summary>
        public string ParentLabel
        {
            get { return GetProperty(ParentLabelProperty); }
            set { SetProperty(ParentLabelProperty, value); }
        }
        /// <summary>
        /// 子标签
        /// </summary>
        [Label("子标签")]
        public static readonly Property<string> ItemLabelNoProperty = P<DealShortRollViewModel>.Register(e => e.ItemLabelNo);
        /// <summary>
        /// The child label is stored independently of ParentLabel; nothing in this class checks
        /// that the two belong together.
        /// </summary>
        public string ItemLabelNo
        {
            get { return GetProperty(ItemLabelNoProperty); }
            set { SetProperty(ItemLabelNoProperty, value); }
        }
        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoProperty = P<DealShortRollViewModel>.Register(e => e.VolumeNo);
        /// <summary>
        /// The roll number is a free string; this class applies no format or emptiness check.
        /// </summary>
        public string VolumeNo
        {
            get { return GetProperty(VolumeNoProperty); }
            set { SetProperty(VolumeNoProperty, value); }
        }

        /// <summary>
        /// 生产通知单Id
        /// </summary>
        [Label("通知单Id")]
        public static readonly Property<double> ProdNoteIdProperty = P<DealShortRollViewModel>.Register(e => e.ProdNoteId);
        /// <summary>
        /// The notice Id is a non-nullable double, so it cannot express "no notice" as null, unlike
        /// the string ProductionNoteNo beside it.
        /// </summary>
        public double ProdNoteId
        {
            get { return GetProperty(ProdNoteIdProperty); }
            set { SetProperty(ProdNoteIdProperty, value); }
        }
        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<DealShortRollViewModel>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// The notice number is kept next to ProdNoteId as a separate value; the class does not
        /// keep the two in sync.
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// 短卷卷长
        /// </summary>
        [Label("短卷卷长")]
        public static readonly Property<decimal> VolumeLengthProperty = P<DealShortRollViewModel>.Register(e => e.VolumeLength);
        /// <summary>
        /// The short-roll length, width and quantity are decimals, independent of OldLength,
        /// OldWidth and OldQty. This class enforces no relation between them, such as the short
        /// value being below the original.
        /// </summary>
        public decimal VolumeLength
        {
            get { return GetProperty(VolumeLengthProperty); }
            set { SetProperty(VolumeLengthProperty, value); }
        }
        /// <summary>
        /// 短卷幅宽
        /// </summary>
        [Label("短卷幅宽")]
        public static readonly Property<decimal> VolumeWidthProperty = P<DealShortRollViewModel>.Register(e => e.VolumeWidth);
        public decimal VolumeWidth
        {
            get { return GetProperty(VolumeWidthProperty); }
            set { SetProperty(VolumeWidthProperty, value); }
        }
        /// <summary>
        /// 短卷数量
        /// </summary>
        [Label("短卷数量")]
        public static readonly Property<decimal> VolumeQtyProperty = P<DealShortRollViewModel>.Register(e => e.VolumeQty);
        public decimal VolumeQty
        {
            get { return GetProperty(VolumeQtyProperty); }
            set { SetProperty(VolumeQtyProperty, value); }
        }



        /// <summary>
        /// 原卷长
        /// </summary>
        [Label("原卷长")]
        public static readonly Property<decimal> OldLengthProperty = P<DealShortRollViewModel>.Register(e => e.OldLength);
        /// <summary>
        /// The original length, with OldWidth and OldQty, keeps the pre-handling values alongside
        /// the new short-roll figures.
        /// </summary>
        public decimal OldLength
        {
            get { return GetProperty(OldLengthProperty); }
            set { SetProperty(OldLengthProperty, value); }
        }
        /// <summary>
        /// 原幅宽
        /// </summary>
        [Label("原幅宽")]
        public static readonly Property<decimal> OldWidthProperty = P<DealShortRollViewModel>.Register(e => e.OldWidth);
        public decimal OldWidth
        {
            get { return GetProperty(OldWidthProperty); }
            set { SetProperty(OldWidthProperty, value); }
        }
        /// <summary>
        /// 原数量
        /// </summary>
        [Label("原数量")]
        public static readonly Property<decimal> OldQtyProperty = P<DealShortRollViewModel>.Register(e => e.OldQty);
        public decimal OldQty
        {
            get { return GetProperty(OldQtyProperty); }
            set { SetProperty(OldQtyProperty, value); }
        }

        /// <summary>
        /// 草卷类型
        /// </summary>
        [Label("草卷类型")]
        public static readonly Property<GrassVolumeType> GrassVolumeTypeProperty = P<DealShortRollViewModel>.Register(e => e.GrassVolumeType);
        /// <summary>
        /// The roll type uses the GrassVolumeType enum and is non-nullable, so it always holds some
        /// enum value.
        /// </summary>
        public GrassVolumeType GrassVolumeType
        {
            get { return GetProperty(GrassVolumeTypeProperty); }
            set { SetProperty(GrassVolumeTypeProperty, value); }
        }

        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> CheckNoProperty = P<DealShortRollViewModel>.Register(e => e.CheckNo);
        /// <summary>
        /// The inspection number is a plain string held with the rest of the handling input.
        /// </summary>
        public string CheckNo
        {
            get { return GetProperty(CheckNoProperty); }
            set { SetProperty(CheckNoProperty, value); }
        }

    }
}
