/*
 * Serializable root view model holding one optional item reference, kept both as a nullable id and
 * as an Item entity property.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WCS.WcsItems
{
    [Serializable]
    [RootEntity]
    [Label("界面模型")]
    public class WcsmapViewModel : ViewModel
    {
        /// <summary>
        /// SetNullOnForeignEntityDelete makes this reference nullable, so the id is read and
        /// written through the nullable-id helpers.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<WcsmapViewModel>.RegisterRefId(e => e.ItemId, ReferenceType.SetNullOnForeignEntityDelete);
        public double? ItemId { get => GetRefNullableId<double>(ItemIdProperty); set => SetRefNullableId(ItemIdProperty, value); }
        /// <summary>
        /// Bound to ItemIdProperty, so setting Item or ItemId changes the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<WcsmapViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
    }
}
