/*
 * Carries the inputs labelled for item conversion: the labels to convert, the on-hand stock id,
 * the current item id and a reference to the new item. The current item is held only as a double
 * id. The new item pairs NewItemIdProperty with NewItemProperty, so it can be read as an
 * Items.Item entity. All values are registered properties read and written through the ViewModel
 * base class's helpers.
 */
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
    [Label("物料转换")]
    [RootEntity]
    public class ChangeItemViewModel : ViewModel
    {
        public ChangeItemViewModel() {}

        /// <summary>
        /// 标签
        /// </summary>
        [Label("转换标签")]
        public static readonly Property<List<string>> LabelNosProperty = P<ChangeItemViewModel>.Register(e => e.LabelNos);
        public List<string> LabelNos
        {
            get { return GetProperty<List<string>>(LabelNosProperty); }
            set { SetProperty(LabelNosProperty, value); }
        }

        /// <summary>
        /// 标签
        /// </summary>
        [Label("转换标签")]
        public static readonly Property<string> LabelNoStrProperty = P<ChangeItemViewModel>.Register(e => e.LabelNoStr);
        public string LabelNoStr
        {
            get { return GetProperty<string>(LabelNoStrProperty); }
            set { SetProperty(LabelNoStrProperty, value); }
        }

        /// <summary>
        /// 库存Id
        /// </summary>
        [Label("库存Id")]
        public static readonly Property<double> LotLpnOnhandIdProperty = P<ChangeItemViewModel>.Register(e => e.LotLpnOnhandId);
        /// <summary>
        /// This id is a non-nullable double, unlike the double? LotLpnOnhandId in
        /// ChangeLotViewModel, so this class has no null state for a missing stock id.
        /// </summary>
        public double LotLpnOnhandId
        {
            get { return GetProperty<double>(LotLpnOnhandIdProperty); }
            set { SetProperty(LotLpnOnhandIdProperty, value); }
        }


        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<ChangeItemViewModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty<double>(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        [Label("新物料")]
        public static readonly IRefIdProperty NewItemIdProperty = P<ChangeItemViewModel>.RegisterRefId<double>(e => e.NewItemId, ReferenceType.Normal);
        public static readonly RefEntityProperty<Items.Item> NewItemProperty = P<ChangeItemViewModel>.RegisterRef<Items.Item>(e => e.NewItem, NewItemIdProperty);
        /// <summary>
        /// Uses the non-nullable reference-id helpers. NewItemProperty is registered against
        /// NewItemIdProperty, so NewItem and NewItemId address the same reference.
        /// </summary>
        public double NewItemId
        {
            get { return GetRefId<double>(NewItemIdProperty); }
            set { SetRefId(NewItemIdProperty, value); }
        }

        public Items.Item NewItem
        {
            get { return GetRefEntity<Items.Item>(NewItemProperty); }
            set { this.SetRefEntity(NewItemProperty, value); }
        }
    }
}
