/*
 * Defines a child row of a PCB item property that names one sub-product item together with its
 * quantity and extension-property value. A row holds two references. ProductId and Product point
 * to the sub-product, and PcbItemPropertyId and PcbItemProperty point to the parent record, which
 * is registered as ReferenceType.Parent. ItemId, ItemType, ProductCode, ProductName and
 * EnableExtendProperty are read-only view properties whose registered paths read through those two
 * references, so they have no setters. The rules in PcbPropertyRule validate these rows and their
 * parent.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Elec.Core.Items
{
    // <summary>
    //  PCB物料属性明细（组合板明细）
    // </summary>
    [Serializable]
    [ChildEntity]
    [Label("PCB物料属性明细")]
    public class PcbPropertyDetail : DataEntity
    {
        /// <summary>
        ///  产品Id
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<PcbPropertyDetail>.RegisterRefId<double>(e => e.ProductId,ReferenceType.Normal);

        /// <summary>
        ///  产品
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<PcbPropertyDetail>.RegisterRef(e=> e.Product,ProductIdProperty);
        
        /// <summary>
        ///  产品Id
        /// </summary>
        public double ProductId
        {
            // The stored reference id comes back untyped and is cast to double, the id type
            // registered for ProductIdProperty.
            get => (double)GetRefId(ProductIdProperty);
            set => SetRefId(ProductIdProperty, value);
        }

        /// <summary>
        ///  产品
        /// </summary>
        public Item Product
        {
            // ProductProperty is registered against ProductIdProperty, so this entity and
            // ProductId describe one reference.
            get => GetRefEntity(ProductProperty);
            set => SetRefEntity(ProductProperty, value);
        }

        /// <summary>
        ///  数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<int> QtyProperty = 
            P<PcbPropertyDetail>.Register(e => e.Qty);
        
        /// <summary>
        ///  数量
        /// </summary>
        public int Qty
        {
            // When a product is set, PcbPropertyDtlExtPropRule rejects a Qty of 0 or below.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        ///  拼板子产品扩展信息Id
        /// </summary>
        [Label("产品扩展属性")]
        public static readonly Property<string> ProductExtPropProperty =
            P<PcbPropertyDetail>.Register(e => e.ProductExtProp);

        /// <summary>
        ///  拼板子产品扩展信息Id
        /// </summary>
        public string ProductExtProp
        {
            // Must be non-empty when the product's EnableExtendProperty flag is true, as checked
            // by PcbPropertyDtlExtPropRule.
            get => GetProperty(ProductExtPropProperty);
            set => SetProperty(ProductExtPropProperty, value);
        }
        
        /// <summary>
        ///  拼板子产品扩展信息名
        /// </summary>
        [Label("产品扩展属性")]
        public static readonly Property<string> ProductExtPropNameProperty =
            P<PcbPropertyDetail>.Register(e => e.ProductExtPropName);

        /// <summary>
        ///  拼板子产品扩展信息名
        /// </summary>
        public string ProductExtPropName
        {
            // Registered under the same label as ProductExtProp and holds the name that goes with
            // the id stored there.
            get => GetProperty(ProductExtPropNameProperty);
            set => SetProperty(ProductExtPropNameProperty, value);
        }
        
        /// <summary>
        ///  Pcb物料属性Id
        /// </summary>
        public static readonly IRefIdProperty PcbItemPropertyIdProperty = P<PcbPropertyDetail>.RegisterRefId<double>(e=> e.PcbItemPropertyId, ReferenceType.Parent);
        /// <summary>
        ///  Pcb物料属性
        /// </summary>
        public static readonly RefEntityProperty<PcbItemProperty> PcbItemPropertyProperty = P<PcbPropertyDetail>.RegisterRef(e=>e.PcbItemProperty,PcbItemPropertyIdProperty);
        
        /// <summary>
        ///  Pcb物料属性Id
        /// </summary>
        public double PcbItemPropertyId
        {
            // ProductNotDuplicateRule pairs this parent id with ProductId as its duplicate key.
            get => (double)GetRefId(PcbItemPropertyIdProperty);
            set => SetRefId(PcbItemPropertyIdProperty, value);
        }
        /// <summary>
        ///  Pcb物料属性
        /// </summary>
        public PcbItemProperty PcbItemProperty
        {
            // Uses the parent reference, and the view paths for ItemId and ItemType read through
            // it.
            get => GetRefEntity(PcbItemPropertyProperty);
            set => SetRefEntity(PcbItemPropertyProperty, value);
        }

        /// <summary>
        ///  物料Id
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty =
            P<PcbPropertyDetail>.RegisterView(e=> e.ItemId, p=> p.PcbItemProperty.Item.Id);

        /// <summary>
        ///  物料Id
        /// </summary>
        public double ItemId
        {
            // Read through PcbItemProperty.Item.Id, which is the item that owns the parent record
            // and not the sub-product. Compare it with ProductCode, which reads through Product.
            get { return GetProperty(ItemIdProperty); }
        }

        /// <summary>
        ///  物料类型
        /// </summary>
        [Label("物料类型")]
        public static readonly Property<ItemType> ItemTypeProperty =
            P<PcbPropertyDetail>.RegisterView(e=> e.ItemType, p=> p.PcbItemProperty.Item.Type);

        /// <summary>
        ///  物料类型
        /// </summary>
        public ItemType ItemType
        {
            // Like ItemId, this is taken from the parent's item rather than from the sub-product.
            get { return GetProperty(ItemTypeProperty); }
        }
        /// <summary>
        ///  子产品编码
        /// </summary>
        [Label("子产品编码")]
        public static readonly Property<string> ProductCodeProperty =
            P<PcbPropertyDetail>.RegisterView(e=> e.ProductCode, p=> p.Product.Code);
        
        /// <summary>
        ///  子产品编码
        /// </summary>
        public string ProductCode
        {
            // The sub-product's code, read through Product.
            get { return GetProperty(ProductCodeProperty); }
        }
        
        /// <summary>
        ///  子产品名称
        /// </summary>
        [Label("子产品名称")]
        public static readonly Property<string> ProductNameProperty =
            P<PcbPropertyDetail>.RegisterView(e=> e.ProductName, p=> p.Product.Name);

        /// <summary>
        ///  子产品名称
        /// </summary>
        public string ProductName
        {
            // The sub-product's name, read through Product like ProductCode.
            get { return GetProperty(ProductNameProperty); }
        }
        
        /// <summary>
        ///  启用扩展属性
        /// </summary>
        [Label("启用扩展属性")]
        public static readonly Property<bool> EnableExtendPropertyProperty =
            P<PcbPropertyDetail>.RegisterView(e=> e.EnableExtendProperty, p=> p.Product.EnableExtendProperty);

        /// <summary>
        ///  启用扩展属性
        /// </summary>
        public bool EnableExtendProperty
        {
            // Mirrors Product.EnableExtendProperty. PcbPropertyDtlExtPropRule reads that same flag
            // from Product before it requires ProductExtProp.
            get { return GetProperty(EnableExtendPropertyProperty); }
        }
    }
}
