/*
 * Defines a child record that links a customer's own material code, name and specification to an
 * internal item, and maps it to table CSM_CUST_CODE. The item and customer links each pair an id
 * property with an entity property registered over that same id. The customer link is registered
 * as a Parent reference, matching the ChildEntity attribute. Read-only view properties pull the
 * customer name and the item code, name and specification through those links. The config class
 * maps every property, sets the specification column length and enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.CSM.Customers
{
    [Serializable]
    [ChildEntity]
    [Label("客户编码维护")]
    public class CustomerCode : DataEntity
    {
        #region 属性

        [Label("客户物料编码")]
        public static readonly Property<string> CodeProperty = P<CustomerCode>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("客户物料名称")]
        public static readonly Property<string> NameProperty = P<CustomerCode>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("客户物料规格")]
        [MaxLength(2000)]
        public static readonly Property<string> SpecificationModelProperty = P<CustomerCode>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<CustomerCode>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// The id is exposed as a double, and the import handler assigns it from item ids it has
        /// cached as doubles.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Shares ItemIdProperty, so setting ItemId and setting Item act on the same stored
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<CustomerCode>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<CustomerCode>.RegisterRefId(e => e.CustomerId, ReferenceType.Parent);
        public double CustomerId
        {
            get { return (double)GetRefId(CustomerIdProperty); }
            set { SetRefId(CustomerIdProperty, value); }
        }

        public static readonly RefEntityProperty<Customer> CustomerProperty = P<CustomerCode>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<CustomerCode>.RegisterView<string>(e => e.CustomerName, p => p.Customer.Name);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<CustomerCode>.RegisterView<string>(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CustomerCode>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<CustomerCode>.RegisterView<string>(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }
        
        #endregion
    }

    class CustomerCodeConfig : EntityConfig<CustomerCode>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties covers each registered property, and the next line then changes one
            // column's metadata.
            Meta.MapTable("CSM_CUST_CODE").MapAllProperties();

            // A length of 2000 matches the MaxLength attribute on SpecificationModelProperty, so
            // changing one of them without the other lets them disagree.
            Meta.Property(CustomerCode.SpecificationModelProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }
    }
}
