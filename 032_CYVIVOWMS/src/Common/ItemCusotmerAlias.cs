/*
 * Records how a customer refers to an item: an alias code, name and specification, plus a remark,
 * a unit and a validity window. The window runs from ApplyTime to an optional InvalidTime, with a
 * reason for invalidation. It is a root entity with three references, Item, Customer and Unit,
 * each kept as a double id property paired with a ref property over that id. UnitName and
 * CustomerName are read-only view values pulled through those references, and CodeAlias is the
 * display member.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 客户料码别名
    /// </summary>
    [DisplayMember("CodeAlias")]
    [RootEntity]
    [Serializable]
    [Label("客户料码别名")]
    public class ItemCusotmerAlias:DataEntity
    {
		#region 料码别名		
		/// <summary>
		/// MaxLength caps the alias, name, specification and remark strings at 80 characters each;
		/// InvalidReason below allows 2000.
		/// </summary>
		[Label("料码别名"), MaxLength(80)]
        public static readonly Property<string> CodeAliasProperty = P<ItemCusotmerAlias>.Register(e => e.CodeAlias);
        public string CodeAlias
        {
            get { return GetProperty(CodeAliasProperty); }
            set { SetProperty(CodeAliasProperty, value); }
        }
        #endregion

        #region 名称别名
        [Label("名称别名"), MaxLength(80)]
        public static readonly Property<string> NameAliasProperty = P<ItemCusotmerAlias>.Register(e => e.NameAlias);
        public string NameAlias
        {
            get { return GetProperty(NameAliasProperty); }
            set { SetProperty(NameAliasProperty, value); }
        }
        #endregion

        #region 规格别名
        [Label("规格别名"), MaxLength(80)]
        public static readonly Property<string> SpecificationAliasProperty = P<ItemCusotmerAlias>.Register(e => e.SpecificationAlias);
        public string SpecificationAlias
        {
            get { return GetProperty(SpecificationAliasProperty); }
            set { SetProperty(SpecificationAliasProperty, value); }
        }
        #endregion

		#region 备注		
		[Label("备注"), MaxLength(80)]
        public static readonly Property<string> RemarkProperty = P<ItemCusotmerAlias>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
		#endregion

		#region 应用时间		
		/// <summary>
		/// ApplyTime is a non-nullable DateTime, so an unset value is DateTime.MinValue rather than
		/// null. InvalidTime below is nullable, and null means no invalid time has been recorded.
		/// </summary>
		[Label("应用时间")]
        public static readonly Property<DateTime> ApplyTimeProperty = P<ItemCusotmerAlias>.Register(e => e.ApplyTime);
        public DateTime ApplyTime
        {
            get { return GetProperty(ApplyTimeProperty); }
            set { SetProperty(ApplyTimeProperty, value); }
        }
		#endregion

		#region 失效时间		
		[Label("失效时间")]
        public static readonly Property<DateTime?> InvalidTimeProperty = P<ItemCusotmerAlias>.Register(e => e.InvalidTime);
        public DateTime? InvalidTime
        {
            get { return GetProperty(InvalidTimeProperty); }
            set { SetProperty(InvalidTimeProperty, value); }
        }
		#endregion

		#region 失效原因		
		[Label("失效原因"), MaxLength(2000)]
        public static readonly Property<string> InvalidReasonProperty = P<ItemCusotmerAlias>.Register(e => e.InvalidReason);
        public string InvalidReason
        {
            get { return GetProperty(InvalidReasonProperty); }
            set { SetProperty(InvalidReasonProperty, value); }
        }
		#endregion

		#region 单位		
		[Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<ItemCusotmerAlias>.RegisterRefId(e => e.UnitId);
        public double UnitId
        {
            get { return GetRefId(UnitIdProperty); }
            set { SetRefId(UnitIdProperty, value); }
        }
        /// <summary>
        /// UnitProperty is bound to UnitIdProperty, so Unit and UnitId read and write the same
        /// stored key; Item and Customer below follow the same pairing.
        /// </summary>
        public static readonly RefEntityProperty<Unit> UnitProperty = P<ItemCusotmerAlias>.RegisterRef(e => e.Unit, UnitIdProperty);
        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }
        #endregion

        #region 物料		
        /// <summary>
        /// Only the item reference is registered with ReferenceType.Strong; UnitIdProperty and
        /// CustomerIdProperty use the default registration.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemCusotmerAlias>.RegisterRefId(e => e.ItemId,ReferenceType.Strong);
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemCusotmerAlias>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion

        #region 客户
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ItemCusotmerAlias>.RegisterRefId(e => e.CustomerId);
        public double CustomerId
        {
            get { return GetRefId(CustomerIdProperty); }
            set { SetRefId(CustomerIdProperty, value); }
        }
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ItemCusotmerAlias>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }
        #endregion

        #region 单位名称		
		/// <summary>
		/// A view value read through Unit.Name; it has no setter and yields a name only when a unit
		/// is referenced.
		/// </summary>
		[Label("单位名称")]
        public static readonly Property<string> UnitNameProperty = P<ItemCusotmerAlias>.RegisterView(e => e.UnitName, p => p.Unit.Name);
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
        }
        #endregion

        #region 客户名称		
		/// <summary>
		/// The lambda parameter is named e here and p in the other views; it names the entity
		/// either way, so the path is Customer.Name.
		/// </summary>
		[Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<ItemCusotmerAlias>.RegisterView(e => e.CustomerName, e => e.Customer.Name);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }
		#endregion
    }
}
