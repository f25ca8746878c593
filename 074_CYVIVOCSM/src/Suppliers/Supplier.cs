/*
 * Defines the supplier master record, the table that links users to suppliers, the search criteria
 * object for suppliers, and the table mappings of both entities. Each value is a static registered
 * property, and its instance accessor reads and writes through GetProperty/SetProperty with that
 * static field. Mapping code such as HasIndex and queries refer to the static field, not to the
 * accessor. Each of the two employee references is split into a nullable id property and an entity
 * property registered against it, and a read-only view property exposes one employee's Code.
 * SupplierCriteria passes itself to SupplierController.GetSuppliers, and
 * SupplierController.GetSuppliers(identityId) reads SupplierUser rows to get from a user to a
 * supplier.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.CSM.Suppliers
{
    /// <summary>
    /// 供应商
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("供应商")]
    [DisplayMember(nameof(Name))]
    public class Supplier : DataEntity
    {
        #region 属性

        /// <summary>
        /// Exact-match key for GetSupplier(string) and the Contains filter of GetSuppliers(codes),
        /// and the one column that SupplierConfig indexes.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<Supplier>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            // Goes through the registered CodeProperty. Every accessor below follows the same
            // pattern, so a new field needs both a static registration and a wrapper that passes
            // that registration.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// This is the property that the class's DisplayMember attribute names. SupplierCriteria
        /// matches it as a substring, and GetSuppliersByNames matches it exactly.
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<Supplier>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("简称")]
        public static readonly Property<string> ShortNameProperty = P<Supplier>.Register(e => e.ShortName);
        /// <summary>
        /// 简称
        /// </summary>
        public string ShortName
        {
            get { return GetProperty(ShortNameProperty); }
            set { SetProperty(ShortNameProperty, value); }
        }

        [Label("英文名称")]
        public static readonly Property<string> EnglishNameProperty = P<Supplier>.Register(e => e.EnglishName);
        /// <summary>
        /// 英文名称
        /// </summary>
        public string EnglishName
        {
            get { return GetProperty(EnglishNameProperty); }
            set { SetProperty(EnglishNameProperty, value); }
        }

        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<Supplier>.Register(e => e.Description);
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        [Label("类型")]
        public static readonly Property<string> TypeProperty = P<Supplier>.Register(e => e.Type);
        /// <summary>
        /// 类型
        /// </summary>
        public string Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// GetEanbleSupplierList returns only suppliers whose State equals State.Enable. The other
        /// lookups in SupplierController return suppliers in any state.
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<Supplier>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        [Label("地区")]
        public static readonly Property<string> RegionProperty = P<Supplier>.Register(e => e.Region);
        /// <summary>
        /// 地区
        /// </summary>
        public string Region
        {
            get { return GetProperty(RegionProperty); }
            set { SetProperty(RegionProperty, value); }
        }

        [Label("税号")]
        public static readonly Property<string> DutyParagraphProperty = P<Supplier>.Register(e => e.DutyParagraph);
        /// <summary>
        /// 税号
        /// </summary>
        public string DutyParagraph
        {
            get { return GetProperty(DutyParagraphProperty); }
            set { SetProperty(DutyParagraphProperty, value); }
        }

        [Label("联系人")]
        public static readonly Property<string> ContactsProperty = P<Supplier>.Register(e => e.Contacts);
        /// <summary>
        /// 联系人
        /// </summary>
        public string Contacts
        {
            get { return GetProperty(ContactsProperty); }
            set { SetProperty(ContactsProperty, value); }
        }

        [Label("联系电话")]
        public static readonly Property<string> ContactNumberProperty = P<Supplier>.Register(e => e.ContactNumber);
        /// <summary>
        /// 联系电话
        /// </summary>
        public string ContactNumber
        {
            get { return GetProperty(ContactNumberProperty); }
            set { SetProperty(ContactNumberProperty, value); }
        }

        [Label("联系地址")]
        public static readonly Property<string> ContactAddressProperty = P<Supplier>.Register(e => e.ContactAddress);
        /// <summary>
        /// 联系地址
        /// </summary>
        public string ContactAddress
        {
            get { return GetProperty(ContactAddressProperty); }
            set { SetProperty(ContactAddressProperty, value); }
        }

        [Label("邮箱")]
        public static readonly Property<string> EMailProperty = P<Supplier>.Register(e => e.EMail);
        /// <summary>
        /// 邮箱
        /// </summary>
        public string EMail
        {
            get { return GetProperty(EMailProperty); }
            set { SetProperty(EMailProperty, value); }
        }

        [Label("邮编")]
        public static readonly Property<string> ZipCodeProperty = P<Supplier>.Register(e => e.ZipCode);
        /// <summary>
        /// 邮编
        /// </summary>
        public string ZipCode
        {
            get { return GetProperty(ZipCodeProperty); }
            set { SetProperty(ZipCodeProperty, value); }
        }

        [Label("来源类型")]
        public static readonly Property<SourceType> SourceTypeProperty = P<Supplier>.Register(e => e.SourceType);
        /// <summary>
        /// 来源类型
        /// </summary>
        public SourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        [Label("启用门户")]
        public static readonly Property<bool> IsPortalProperty = P<Supplier>.Register(e => e.IsPortal);
        /// <summary>
        /// 启用门户
        /// </summary>
        public bool IsPortal
        {
            get { return GetProperty(IsPortalProperty); }
            set { SetProperty(IsPortalProperty, value); }
        }

        [Label("启用委外仓管理")]
        public static readonly Property<bool> IsOutSourceProperty = P<Supplier>.Register(e => e.IsOutSource);
        /// <summary>
        /// 启用委外仓管理
        /// </summary>
        public bool IsOutSource
        {
            get { return GetProperty(IsOutSourceProperty); }
            set { SetProperty(IsOutSourceProperty, value); }
        }

        /// <summary>
        /// Nullable, so a supplier can leave the mode unset as null instead of taking the enum's
        /// zero value.
        /// </summary>
        [Label("倒冲模式")]
        public static readonly Property<PullMode?> PullModeProperty = P<Supplier>.Register(e => e.PullMode);
        /// <summary>
        /// 倒冲模式
        /// </summary>
        public PullMode? PullMode
        {
            get { return GetProperty(PullModeProperty); }
            set { SetProperty(PullModeProperty, value); }
        }

        /// <summary>
        /// Id half of an optional employee reference. FEvtatroCgxdProperty below is registered
        /// against this id property, so the two describe the same link.
        /// </summary>
        [Label("采购员")]
        public static readonly IRefIdProperty FEvtatroCgxdIdProperty = P<Supplier>.RegisterRefId(e => e.FEvtatroCgxdId, ReferenceType.Normal);
        /// <summary>
        /// Null means no employee is linked. It uses GetRefNullableId/SetRefNullableId, unlike the
        /// non-nullable GetRefId used for SupplierUser.SupplierId.
        /// </summary>
        public double? FEvtatroCgxdId
        {
            get { return GetRefNullableId(FEvtatroCgxdIdProperty); }
            set { SetRefNullableId(FEvtatroCgxdIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the reference. Its Code is the source of the FEvtatroCgxdCode view
        /// property.
        /// </summary>
        public static readonly RefEntityProperty<Employee> FEvtatroCgxdProperty = P<Supplier>.RegisterRef(e => e.FEvtatroCgxd, FEvtatroCgxdIdProperty);
        /// <summary>
        /// 采购员
        /// </summary>
        public Employee FEvtatroCgxd
        {
            get { return GetRefEntity(FEvtatroCgxdProperty); }
            set { SetRefEntity(FEvtatroCgxdProperty, value); }
        }

        /// <summary>
        /// Derived from the path FEvtatroCgxd.Code instead of being set directly.
        /// GetSuppliers(criteria) requests LoadWithViewProperty when it loads suppliers.
        /// </summary>
        [Label("采购员编码")]
        public static readonly Property<string> FEvtatroCgxdCodeProperty = P<Supplier>.RegisterView<string>(e => e.FEvtatroCgxdCode, p => p.FEvtatroCgxd.Code);
        /// <summary>
        /// 采购员编码
        /// </summary>
        public string FEvtatroCgxdCode
        {
            // Getter only. To change this value, change FEvtatroCgxd or FEvtatroCgxdId.
            get { return GetProperty(FEvtatroCgxdCodeProperty); }
        }

        /// <summary>
        /// Second optional employee reference, built like FEvtatroCgxdId but without a matching
        /// code view property.
        /// </summary>
        [Label("采购开发")]
        public static readonly IRefIdProperty FEvtatroCgkfIdProperty = P<Supplier>.RegisterRefId(e => e.FEvtatroCgkfId, ReferenceType.Normal);
        public double? FEvtatroCgkfId
        {
            get { return GetRefNullableId(FEvtatroCgkfIdProperty); }
            set { SetRefNullableId(FEvtatroCgkfIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> FEvtatroCgkfProperty = P<Supplier>.RegisterRef(e => e.FEvtatroCgkf, FEvtatroCgkfIdProperty);
        /// <summary>
        /// 采购开发
        /// </summary>
        public Employee FEvtatroCgkf
        {
            get { return GetRefEntity(FEvtatroCgkfProperty); }
            set { SetRefEntity(FEvtatroCgkfProperty, value); }
        }

        /// <summary>
        /// List side of SupplierItem. Each SupplierItem's SupplierId is registered with
        /// ReferenceType.Parent and points back at this supplier.
        /// </summary>
        public static readonly ListProperty<EntityList<SupplierItem>> ItemListProperty = P<Supplier>.RegisterList(e => e.ItemList);
        /// <summary>
        /// 供应商与物料关系
        /// </summary>
        public EntityList<SupplierItem> ItemList
        {
            // No setter; the list comes from GetLazyList. SupplierController.GetItemList queries
            // the same rows directly by SupplierId.
            get { return GetLazyList(ItemListProperty); }
        }

        #endregion
    }

    /// <summary>
    /// 供应商与用户的关联（门户用户只看到所关联的供应商）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("供应商用户")]
    public class SupplierUser : DataEntity
    {
        /// <summary>
        /// Required link to the supplier that this user may see.
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<SupplierUser>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        public double SupplierId
        {
            // Unboxes GetRefId straight to double, unlike the nullable employee ids on Supplier,
            // so every SupplierUser is expected to carry a supplier.
            get { return (double)GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        }

        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<SupplierUser>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// 供应商
        /// </summary>
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// Plain double, not a reference property. GetSuppliers(identityId) matches it against the
        /// User.Id values found for an employee.
        /// </summary>
        [Label("用户")]
        public static readonly Property<double> UserIdProperty = P<SupplierUser>.Register(e => e.UserId);
        /// <summary>
        /// 用户Id
        /// </summary>
        public double UserId
        {
            get { return GetProperty(UserIdProperty); }
            set { SetProperty(UserIdProperty, value); }
        }

        /// <summary>
        /// Stored next to UserId as its own value; nothing in this class derives it from the user.
        /// </summary>
        [Label("用户编码")]
        public static readonly Property<string> UserCodeProperty = P<SupplierUser>.Register(e => e.UserCode);
        /// <summary>
        /// 用户编码
        /// </summary>
        public string UserCode
        {
            get { return GetProperty(UserCodeProperty); }
            set { SetProperty(UserCodeProperty, value); }
        }
    }

    /// <summary>
    /// 供应商查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("供应商查询")]
    public class SupplierCriteria : Criteria<Supplier>
    {
        /// <summary>
        /// Filter text for Supplier.Code. GetSuppliers applies it as a substring match and skips it
        /// when it is null or empty.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<SupplierCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Same substring rule as Code, applied to Supplier.Name.
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<SupplierCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Runs the search by resolving SupplierController and passing this object, which also
        /// supplies OrderInfoList and PagingInfo.
        /// </summary>
        protected override EntityList Fetch()
        {
            return Resolve<SupplierController>().GetSuppliers(this);
        }
    }

    /// <summary>
    /// Maps Supplier to table CSM_SUPPLIER, with every registered property as a column.
    /// </summary>
    internal class SupplierConfig : EntityConfig<Supplier>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("CSM_SUPPLIER").MapAllProperties();
            // Indexes the code column, which GetSupplier(string) and GetSuppliers(codes) query by
            // equality.
            Meta.Property(Supplier.CodeProperty).ColumnMeta.HasIndex();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// Maps SupplierUser to CSM_SUPPLIER_USER and, unlike SupplierConfig, declares no index on any
    /// column.
    /// </summary>
    internal class SupplierUserConfig : EntityConfig<SupplierUser>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("CSM_SUPPLIER_USER").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
