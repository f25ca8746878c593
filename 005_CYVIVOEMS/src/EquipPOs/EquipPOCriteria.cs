/*
 * Query entity for equipment purchase orders. It adds management and use department references to
 * the inherited purchase order criteria. Its Fetch passes the whole criteria object to
 * EquipPOController.CriteriaEquipPO, which does the filtering, sorting, paging and name fill-in.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;
using CYVIVO.Warehouses.Warehouses;
using System;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;

namespace CYVIVO.EMS.EquipPOs
{
    [Serializable]
    [Label("设备采购订单查询实体")]
    [QueryEntity]
    public class EquipPOCriteria : CYVIVO.PO.PurchaseOrders.PurchaseOrderCriteria
    {
        #region 基础信息
        //+表头+管理部门
        [Label("管理部门")]
        public double? ManageDepartmentId { get => GetRefNullableId(ManageDepartmentIdProperty); set => SetRefNullableId(ManageDepartmentIdProperty, value); }
        /// <summary>
        /// Nullable, normal reference id; CriteriaEquipPO reads only this id and turns it into the
        /// enterprise code it compares against.
        /// </summary>
        public static readonly IRefIdProperty ManageDepartmentIdProperty = P<EquipPOCriteria>.RegisterRefId(e => e.ManageDepartmentId, ReferenceType.Normal);
        public Enterprise ManageDepartment { get => GetRefEntity(ManageDepartmentProperty); set => SetRefEntity(ManageDepartmentProperty, value); }
        /// <summary>
        /// Registered on ManageDepartmentIdProperty, so the entity and the id describe the same
        /// enterprise.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> ManageDepartmentProperty = P<EquipPOCriteria>.RegisterRef(e => e.ManageDepartment, ManageDepartmentIdProperty);
        #endregion

        #region 使用信息
        //+表头+使用部门
        [Label("使用部门")]
        public double? UseDepartmentId { get => GetRefNullableId(UseDepartmentIdProperty); set => SetRefNullableId(UseDepartmentIdProperty, value); }
        /// <summary>
        /// Same pattern as the management department, matched against the order's OaUseDepartment
        /// code.
        /// </summary>
        public static readonly IRefIdProperty UseDepartmentIdProperty = P<EquipPOCriteria>.RegisterRefId(e => e.UseDepartmentId, ReferenceType.Normal);
        public Enterprise UseDepartment { get => GetRefEntity(UseDepartmentProperty); set => SetRefEntity(UseDepartmentProperty, value); }
        public static readonly RefEntityProperty<Enterprise> UseDepartmentProperty = P<EquipPOCriteria>.RegisterRef(e => e.UseDepartment, UseDepartmentIdProperty);
        #endregion

        protected override EntityList Fetch()
        {
            // The result is the controller's paged order list with department names already
            // filled.
            return Resolve<EquipPOController>().CriteriaEquipPO(this);
        }
    }
}
