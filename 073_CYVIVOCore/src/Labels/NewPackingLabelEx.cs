/*
 * Defines the packing label entity mapped to table PACK_LABEL. It holds a lot, an optional item
 * reference, item extension text, a scrapped flag and the FKH value. NewPackingLabelSn rows point
 * to a label by id and read FKH through a view property, so renaming or removing FKH affects that
 * entity too. Its config enables phantoms and turns off data sync.
 */
using System;
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.ObjectModel;
using CYVIVO.Security;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Rbac;
using CYVIVO.Core.Items;

namespace CYVIVO.Core.Labels
{
    [Serializable]
    [RootEntity]
    public class NewPackingLabelEx : DataEntity
    {
        #region attrs

        [Label("批次")]
        public static readonly Property<string> LotProperty = P<NewPackingLabelEx>.Register(e => e.Lot);
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }
        #endregion

        #region refs

        /// <summary>
        /// The id field must be declared above ItemProperty. Static fields initialize in textual
        /// order, and the reference registration takes ItemIdProperty as an argument.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<NewPackingLabelEx>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// Nullable, so a label can exist with no item; the getter casts the stored id back to
        /// double?.
        /// </summary>
        public double? ItemId
        {
            get => (double?)GetRefNullableId(ItemIdProperty);
            set => SetRefNullableId(ItemIdProperty, value);
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<NewPackingLabelEx>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion

        /// <summary>
        /// Extension text is capped at 120 characters.
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<NewPackingLabelEx>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
        [Label("是否报废")]
        public static readonly Property<bool> IsScrappedProperty = P<NewPackingLabelEx>.Register(e => e.IsScrapped);
        public bool IsScrapped
        {
            get { return GetProperty(IsScrappedProperty); }
            set { SetProperty(IsScrappedProperty, value); }
        }

        [Label("客户")]
        public static readonly Property<string> FKHProperty = P<NewPackingLabelEx>.Register(e => e.FKH);
        public string FKH
        {
            get { return GetProperty(FKHProperty); }
            set { SetProperty(FKHProperty, value); }
        }
    }

    internal class NewPackingLabelExConfig : EntityConfig<NewPackingLabelEx>
    {
        protected override void ConfigMeta()
        {
            #region table & columns

            Meta.MapTable("PACK_LABEL").MapAllProperties();

            #endregion

            #region others

            Meta.EnablePhantoms();

            Meta.DisableDataSync();

            #endregion
        }
    }
}
