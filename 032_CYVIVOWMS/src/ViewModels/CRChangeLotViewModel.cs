/*
 * Carries the inputs labelled for returned-yarn lot conversion: the labels to convert, an on-hand
 * stock id, an item id, a target lot reference, three quantities and a color master number. LotId
 * and LotLpnOnhandId return double? as stored, unlike the GetValueOrDefault getters in the
 * warehouse and spare-part classes, so null stays distinct from 0. The three quantities are
 * nullable decimals, so an empty field is not read as zero. Every value is a registered property
 * read and written through the ViewModel base class's helpers.
 */
using CYVIVO.Inventory.Commom;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.ViewModels
{
    [Serializable]
    [Label("退纱批次转换")]
    [RootEntity]
    public class CRChangeLotViewModel : ViewModel
    {
        public CRChangeLotViewModel() {}

        /// <summary>
        /// 标签
        /// </summary>
        [Label("转换标签")]
        public static readonly Property<List<string>> LabelNosProperty = P<CRChangeLotViewModel>.Register(e => e.LabelNos);
        /// <summary>
        /// Holds the labels as a list. LabelNo and LabelNoStr below are separate string properties,
        /// and nothing in this class keeps the three in step.
        /// </summary>
        public List<string> LabelNos
        {
            get { return GetProperty<List<string>>(LabelNosProperty); }
            set { SetProperty(LabelNosProperty, value); }
        }

        /// <summary>
        /// 标签
        /// </summary>
        [Label("转换标签1")]
        public static readonly Property<string> LabelNoProperty = P<CRChangeLotViewModel>.Register(e => e.LabelNo);
        /// <summary>
        /// Its display label ends in 1, so it does not share its label text. LabelNos and
        /// LabelNoStr both use the same label text.
        /// </summary>
        public string LabelNo
        {
            get { return GetProperty<string>(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }

        /// <summary>
        /// 标签
        /// </summary>
        [Label("转换标签")]
        public static readonly Property<string> LabelNoStrProperty = P<CRChangeLotViewModel>.Register(e => e.LabelNoStr);
        public string LabelNoStr
        {
            get { return GetProperty<string>(LabelNoStrProperty); }
            set { SetProperty(LabelNoStrProperty, value); }
        }

        /// <summary>
        /// 库存Id
        /// </summary>
        [Label("库存Id")]
        public static readonly Property<double?> LotLpnOnhandIdProperty = P<CRChangeLotViewModel>.Register(e => e.LotLpnOnhandId);
        public double? LotLpnOnhandId
        {
            get { return GetProperty<double?>(LotLpnOnhandIdProperty); }
            set { SetProperty(LotLpnOnhandIdProperty, value); }
        }

        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<CRChangeLotViewModel>.Register(e => e.ItemId);
        /// <summary>
        /// A plain double, not a reference, so setting it resolves no Item entity. LotId below is
        /// the only id here paired with an entity property.
        /// </summary>
        public double ItemId
        {
            get { return GetProperty<double>(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 批次ID
        /// </summary>
        [Label("WMS批次号")]
        public static readonly IRefIdProperty LotIdProperty = P<CRChangeLotViewModel>.RegisterRefId<double>(e => e.LotId, ReferenceType.Normal);
        public static readonly RefEntityProperty<Lot> LotProperty = P<CRChangeLotViewModel>.RegisterRef<Lot>(e => e.Lot, LotIdProperty);
        /// <summary>
        /// Exposes the nullable id unchanged, so a cleared lot reads as null. LotProperty is
        /// registered against LotIdProperty, so Lot and LotId address the same reference.
        /// </summary>
        public double? LotId
        {
            get { return GetRefNullableId<double>(LotIdProperty); }
            set { SetRefNullableId<double>(LotIdProperty, value); }
        }

        public Lot Lot
        {
            get { return GetRefEntity<Lot>(LotProperty); }
            set { this.SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal?> QtyProperty = P<CRChangeLotViewModel>.Register(e => e.Qty);
        public decimal? Qty
        {
            get { return GetProperty<decimal?>(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 团数
        /// </summary>
        [Label("团数")]
        public static readonly Property<decimal?> VolumeQtyProperty = P<CRChangeLotViewModel>.Register(e => e.VolumeQty);
        public decimal? VolumeQty
        {
            get { return GetProperty<decimal?>(VolumeQtyProperty); }
            set { SetProperty(VolumeQtyProperty, value); }
        }

        /// <summary>
        /// 色母号
        /// </summary>
        [Label("转换色母号")]
        public static readonly Property<string> ColorNoProperty = P<CRChangeLotViewModel>.Register(e => e.ColorNo);
        public string ColorNo
        {
            get { return GetProperty<string>(ColorNoProperty); }
            set { SetProperty(ColorNoProperty, value); }
        }

        /// <summary>
        /// 拆批数量
        /// </summary>
        [Label("拆批数量")]
        public static readonly Property<decimal?> SpiltQtyProperty = P<CRChangeLotViewModel>.Register(e => e.SpiltQty);
        /// <summary>
        /// Nullable like Qty and VolumeQty. This class does not compare it with Qty, so it does not
        /// reject a split quantity larger than Qty.
        /// </summary>
        public decimal? SpiltQty
        {
            get { return GetProperty<decimal?>(SpiltQtyProperty); }
            set { SetProperty(SpiltQtyProperty, value); }
        }
    }
}
