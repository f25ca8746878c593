/*
 * Defines a child entity of Container that ties one Item to the container, with an optional
 * maximum quantity. The parent link goes through ContainerIdProperty and the item link through
 * ItemIdProperty, each paired with a reference property for the loaded entity. ItemName is read
 * through the item's name.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using System;

namespace CYVIVO.WMS.Containers
{
    [Serializable]
    [ChildEntity]
    [CYVIVO.ObjectModel.Label("专用物料")]
    public class ContainerItem : DataEntity
    {
		
        /// <summary>
        /// Nullable, so a row may carry no maximum.
        /// </summary>
        [CYVIVO.ObjectModel.Label("最大数量")]
		public static readonly Property<decimal?> MaxQtyProperty = P<ContainerItem>.Register(e => e.MaxQty);
        public decimal? MaxQty
        {
            get { return GetProperty(MaxQtyProperty); }
            set { SetProperty(MaxQtyProperty, value); }
        }
        	
        public static readonly IRefIdProperty ItemIdProperty = P<ContainerItem>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// Non-nullable, unlike ContainerId.
        /// </summary>
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty) ; }
            set { SetRefId(ItemIdProperty, value) ; }
        }

        public static readonly RefEntityProperty<Item> ItemProperty
        = P<ContainerItem>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        [CYVIVO.ObjectModel.Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ContainerItem>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
		    
        /// <summary>
        /// Registered as the parent reference, so this row belongs to its Container.
        /// </summary>
        public static readonly IRefIdProperty ContainerIdProperty = P<ContainerItem>.RegisterRefId(e => e.ContainerId, ReferenceType.Parent);
        public double? ContainerId
        {
            get { return GetRefNullableId(ContainerIdProperty) ; }
            set { SetRefNullableId(ContainerIdProperty, value) ; }
        }

        public static readonly RefEntityProperty<Container> ContainerProperty
        = P<ContainerItem>.RegisterRef(e => e.Container, ContainerIdProperty);
        public Container Container
        {
            get { return GetRefEntity(ContainerProperty); }
            set { SetRefEntity(ContainerProperty, value); }
        }
    }
}
