/*
 * Carries the inputs labelled for lot conversion: the labels to convert, an optional on-hand stock
 * id, an item id, an optional target lot, two flags labelled merge lots and split lots, and a
 * string labelled lot conversion mode. LotId and LotLpnOnhandId stay nullable, so an unset value
 * reads as null rather than 0. The lot is the only reference. LotProperty is registered against
 * LotIdProperty, so Lot and LotId address the same value. Every value is read and written through
 * the ViewModel base class's registered property helpers.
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
    [Label("批次转换")]
    [RootEntity]
    public class ChangeLotViewModel : ViewModel
    {
        public ChangeLotViewModel() {}

        /// <summary>
        /// 标签
        /// </summary>
        [Label("转换标签")]
        public static readonly Property<List<string>> LabelNosProperty = P<ChangeLotViewModel>.Register(e => e.LabelNos);
        /// <summary>
        /// LabelNos and LabelNoStr are separate registrations with the same display text, and
        /// setting one does not update the other.
        /// </summary>
        public List<string> LabelNos
        {
            get { return GetProperty<List<string>>(LabelNosProperty); }
            set { SetProperty(LabelNosProperty, value); }
        }

        /// <summary>
        /// 标签
        /// </summary>
        [Label("转换标签")]
        public static readonly Property<string> LabelNoStrProperty = P<ChangeLotViewModel>.Register(e => e.LabelNoStr);
        public string LabelNoStr
        {
            get { return GetProperty<string>(LabelNoStrProperty); }
            set { SetProperty(LabelNoStrProperty, value); }
        }

        /// <summary>
        /// 库存Id
        /// </summary>
        [Label("库存Id")]
        public static readonly Property<double?> LotLpnOnhandIdProperty = P<ChangeLotViewModel>.Register(e => e.LotLpnOnhandId);
        public double? LotLpnOnhandId
        {
            get { return GetProperty<double?>(LotLpnOnhandIdProperty); }
            set { SetProperty(LotLpnOnhandIdProperty, value); }
        }

        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<ChangeLotViewModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty<double>(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 批次ID
        /// </summary>
        [Label("WMS批次号")]
        public static readonly IRefIdProperty LotIdProperty = P<ChangeLotViewModel>.RegisterRefId<double>(e => e.LotId, ReferenceType.Normal);
        public static readonly RefEntityProperty<Lot> LotProperty = P<ChangeLotViewModel>.RegisterRef<Lot>(e => e.Lot, LotIdProperty);
        /// <summary>
        /// Returns the nullable id as stored, unlike the GetValueOrDefault getters in
        /// AllocateSnViewModel, so null marks a missing lot.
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
        /// 合批
        /// </summary>
        [Label("合批")]
        public static readonly Property<bool> Batch1Property = P<ChangeLotViewModel>.Register(e => e.Batch1);
        /// <summary>
        /// Batch1 and Batch2 are independent bools. This class does not keep them exclusive, so
        /// both can be true, or both false, at once.
        /// </summary>
        public bool Batch1
        {
            get { return GetProperty<bool>(Batch1Property); }
            set { SetProperty(Batch1Property, value); }
        }

        /// <summary>
        /// 拆批
        /// </summary>
        [Label("拆批")]
        public static readonly Property<bool> Batch2Property = P<ChangeLotViewModel>.Register(e => e.Batch2);
        public bool Batch2
        {
            get { return GetProperty<bool>(Batch2Property); }
            set { SetProperty(Batch2Property, value); }
        }

        /// <summary>
        /// 批次转换方式
        /// </summary>
        [Label("批次转换方式")]
        public static readonly Property<string> EditorDisplayProperty = P<ChangeLotViewModel>.Register(e => e.EditorDisplay);
        /// <summary>
        /// A free string that this class does not tie to Batch1 or Batch2, so the mode text and the
        /// two flags can disagree here.
        /// </summary>
        public string EditorDisplay
        {
            get { return GetProperty<string>(EditorDisplayProperty); }
            set { SetProperty(EditorDisplayProperty, value); }
        }

    }
}
