/*
 * Defines a root data entity holding a date, a warehouse, an employee name and a quantity, mapped
 * to the Demo_Emp_Receive_Qty table by the config class at the bottom. Each value lives in a
 * static registered property, and the instance accessors only read and write through GetProperty
 * and SetProperty. The warehouse appears three times: WarehouseId stores the reference id,
 * Warehouse resolves the entity bound to that id, and WarehouseCode is a read-only view of
 * Warehouse.Code.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.DashboardDemo
{
    /// <summary>
    /// 每月收货员工数据展示Demo
    /// </summary>
    [Serializable, RootEntity]
    [Label("每日人员收货")]
    public class DemoEmployeeReceiveQty : DataEntity
    {
        #region 属性
        /// <summary>
        /// 单据日期
        /// </summary>
        [Label("日期")]
        public static readonly Property<DateTime> ReceiveDateProperty = P<DemoEmployeeReceiveQty>.Register(e => e.ReceiveDate);
        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime ReceiveDate
        {
            // The controller's date-range filters compare against this value.
            get { return GetProperty(ReceiveDateProperty); }
            set { SetProperty(ReceiveDateProperty, value); }
        }


        /// <summary>
        /// 统计仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<DemoEmployeeReceiveQty>.RegisterRefId(e => e.WarehouseId, ReferenceType.Strong);
        /// <summary>
        /// 统计仓库
        /// </summary>
        public double WarehouseId
        {
            // The value from GetRefId is cast to double, the same id type that the controller's
            // warehouse filters compare with.
            get { return (double)GetRefId(WarehouseIdProperty); }
            // Writing the id changes the reference that Warehouse resolves, because
            // WarehouseProperty is registered on WarehouseIdProperty.
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 统计仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<DemoEmployeeReceiveQty>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 统计仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 员工名称
        /// </summary>
        [Label("员工名称")]
        public static readonly Property<string> EmployeeNameProperty = P<DemoEmployeeReceiveQty>.Register(e => e.EmployeeName);
        /// <summary>
        /// 员工名称
        /// </summary>
        public string EmployeeName
        {
            get { return GetProperty(EmployeeNameProperty); }
            set { SetProperty(EmployeeNameProperty, value); }
        }


        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<DemoEmployeeReceiveQty>.Register(e => e.Qty);
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            // Qty is a decimal, so fractional received quantities are kept exactly rather than
            // rounded to binary floating point.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        #region 视图属性
        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<DemoEmployeeReceiveQty>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode => GetProperty(WarehouseCodeProperty);
        #endregion


        #endregion

    }
    /// <summary>
    /// 配置
    /// </summary>
    class DemoEmployeeReceiveQtyConfig : CYVIVO.MetaModel.EntityConfig<DemoEmployeeReceiveQty>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties is used instead of listing columns, so this line does not need to
            // change when a property is registered above.
            this.Meta.MapTable("Demo_Emp_Receive_Qty").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
