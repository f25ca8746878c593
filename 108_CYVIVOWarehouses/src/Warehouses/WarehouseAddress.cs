/*
 * Defines a warehouse address record and maps it onto table WH_ADDRESS. The record holds a code, a
 * name, an optional warehouse link, the full address text, a contact name, a phone number and a
 * state. Each value is a static property paired with a wrapper over GetProperty and SetProperty,
 * and Code is the display member.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 仓库地址（收货地点与联系人）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("仓库地址")]
    [DisplayMember(nameof(Code))]
    public class WarehouseAddress : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<WarehouseAddress>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<WarehouseAddress>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<WarehouseAddress>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Nullable: null means the address is linked to no warehouse.
        /// </summary>
        public double? WarehouseId
        {
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Warehouse here resolves to the WMS Warehouse in this namespace, not
        /// CYVIVO.Core.Warehouses.Warehouse.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<WarehouseAddress>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 详细地址
        /// </summary>
        [Label("详细地址")]
        public static readonly Property<string> FullAddressProperty = P<WarehouseAddress>.Register(e => e.FullAddress);
        /// <summary>
        /// The whole address is one string; no parts are split out.
        /// </summary>
        public string FullAddress
        {
            get { return GetProperty(FullAddressProperty); }
            set { SetProperty(FullAddressProperty, value); }
        }

        /// <summary>
        /// 联系人
        /// </summary>
        [Label("联系人")]
        public static readonly Property<string> EmployeeNameProperty = P<WarehouseAddress>.Register(e => e.EmployeeName);
        public string EmployeeName
        {
            get { return GetProperty(EmployeeNameProperty); }
            set { SetProperty(EmployeeNameProperty, value); }
        }

        /// <summary>
        /// 联系电话
        /// </summary>
        [Label("联系电话")]
        public static readonly Property<string> PhoneProperty = P<WarehouseAddress>.Register(e => e.Phone);
        /// <summary>
        /// Phone is free text with no format check in this class.
        /// </summary>
        public string Phone
        {
            get { return GetProperty(PhoneProperty); }
            set { SetProperty(PhoneProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<WarehouseAddress>.Register(e => e.State);
        /// <summary>
        /// State has the same enum type as on Warehouse and ErpWarehouse.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

    }

    /// <summary>
    /// 仓库地址映射到表 WH_ADDRESS
    /// </summary>
    internal class WarehouseAddressConfig : EntityConfig<WarehouseAddress>
    {
        protected override void ConfigMeta()
        {
            // All properties are mapped onto WH_ADDRESS, with phantoms enabled as for the other
            // entities here.
            Meta.MapTable("WH_ADDRESS").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
