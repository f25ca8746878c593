/*
 * Holds the input of the production return dialog for one unbound serial number. It has a return
 * transaction type, return warehouse, replenish reason, responsible department, responsible
 * employee and remark. Each reference is stored as a nullable double id paired with an entity
 * property registered on that id, except the reason, which is held as a whole Catalog value. Its
 * fields parallel ReturnData's TransactionId, WarehouseId, RepItemCode, RepDepartId and
 * RepPersonId, though ReturnData carries the reason as a code string.
 */
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.Wpf.MES.WIP.RepairCollections
{
    /// <summary>
    /// 返修采集解绑后的生产退料弹窗：退料类型、仓库、补料原因、责任部门与责任人
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("生产退料")]
    public class RepairRetViewModel : CYVIVO.Domain.Entity<Double>
    {
        public RepairRetViewModel() { }

        /// <summary>
        /// Fills SN so the dialog opens bound to the serial number being returned. All other fields
        /// start empty.
        /// </summary>
        public RepairRetViewModel(string sn)
        {
            SN = sn;
        }

        [Label("SN")]
        public static readonly Property<String> SNProperty = P<RepairRetViewModel>.Register(e => e.SN);
        public String SN { get { return GetProperty(SNProperty); } set { this.SetProperty(SNProperty, value); } }

        /// <summary>
        /// TransactionId and Transaction share one registered ref id. Setting either one sets the
        /// reference that both read.
        /// </summary>
        [Label("退料类型")]
        public static readonly IRefIdProperty TransactionIdProperty = P<RepairRetViewModel>.RegisterRefId(e => e.TransactionId);
        public Double? TransactionId { get { return GetRefNullableId(TransactionIdProperty); } set { SetRefNullableId(TransactionIdProperty, value); } }
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<RepairRetViewModel>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        public Transaction Transaction { get { return GetRefEntity(TransactionProperty); } set { SetRefEntity(TransactionProperty, value); } }

        [Label("退料仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<RepairRetViewModel>.RegisterRefId(e => e.WarehouseId);
        public Double? WarehouseId { get { return GetRefNullableId(WarehouseIdProperty); } set { SetRefNullableId(WarehouseIdProperty, value); } }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<RepairRetViewModel>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse { get { return GetRefEntity(WarehouseProperty); } set { SetRefEntity(WarehouseProperty, value); } }

        /// <summary>
        /// Kept as a Catalog object rather than a ref id, so any code string must be read from it
        /// when the dialog's values are passed on.
        /// </summary>
        [Label("补料原因")]
        public static readonly Property<Catalog> RepItemCodeProperty = P<RepairRetViewModel>.Register(e => e.RepItemCode);
        public Catalog RepItemCode { get { return GetProperty(RepItemCodeProperty); } set { this.SetProperty(RepItemCodeProperty, value); } }

        /// <summary>
        /// The responsible department is typed as a WipResource reference and uses the same
        /// id-plus-entity pairing as the fields above.
        /// </summary>
        [Label("责任部门")]
        public static readonly IRefIdProperty RepDepartIdProperty = P<RepairRetViewModel>.RegisterRefId(e => e.RepDepartId);
        public Double? RepDepartId { get { return GetRefNullableId(RepDepartIdProperty); } set { SetRefNullableId(RepDepartIdProperty, value); } }
        public static readonly RefEntityProperty<WipResource> RepDepartProperty = P<RepairRetViewModel>.RegisterRef(e => e.RepDepart, RepDepartIdProperty);
        public WipResource RepDepart { get { return GetRefEntity(RepDepartProperty); } set { SetRefEntity(RepDepartProperty, value); } }

        /// <summary>
        /// Named RepEmployee here, while the corresponding ReturnData field is RepPersonId.
        /// </summary>
        [Label("责任人")]
        public static readonly IRefIdProperty RepEmployeeIdProperty = P<RepairRetViewModel>.RegisterRefId(e => e.RepEmployeeId);
        public Double? RepEmployeeId { get { return GetRefNullableId(RepEmployeeIdProperty); } set { SetRefNullableId(RepEmployeeIdProperty, value); } }
        public static readonly RefEntityProperty<Employee> RepEmployeeProperty = P<RepairRetViewModel>.RegisterRef(e => e.RepEmployee, RepEmployeeIdProperty);
        public Employee RepEmployee { get { return GetRefEntity(RepEmployeeProperty); } set { SetRefEntity(RepEmployeeProperty, value); } }

        [Label("备注")]
        public static readonly Property<String> RemarkProperty = P<RepairRetViewModel>.Register(e => e.Remark);
        public String Remark { get { return GetProperty(RemarkProperty); } set { this.SetProperty(RemarkProperty, value); } }
    }
}
