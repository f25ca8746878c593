/*
 * Defines the equipment purchase order root entity on top of the shared purchase order type. It
 * adds its own list of detail lines and two department name properties. The name properties are
 * registered like other managed properties, but EquipPOConfig keeps them out of the column
 * mapping. They only hold what CriteriaEquipPO fills in from enterprise codes after loading.
 */
using System;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Equipments.EquipmentCards;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Rbac.Users;
using CYVIVO.Services;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.ObjectModel;
namespace CYVIVO.EMS.EquipPOs
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(EquipPOCriteria))]
    [Label("设备采购订单")]
    [DisplayMember(nameof(No))]
    public class EquipPO : CYVIVO.PO.PurchaseOrders.PurchaseOrder
    {
        /// <summary>
        /// 采购订单明细列表
        /// </summary>
        ///
        [Label("采购订单明细列表")]
        public static readonly ListProperty<EntityList<EquipPODetail>> PurchaseOrderDetailListProperty = P<EquipPO>.RegisterList(e => e.PurchaseOrderDetailList);
        /// <summary>
        /// Read through GetLazyList on the registered list property; each EquipPODetail points back
        /// through its parent reference.
        /// </summary>
        public EntityList<EquipPODetail> PurchaseOrderDetailList => GetLazyList(PurchaseOrderDetailListProperty);
        /// <summary>
        /// OA单据管理部门名称
        /// </summary>
        ///
        [Label("OA单据管理部门名称")]
        public static readonly Property<string> OaManageDepartmentNameProperty = P<EquipPO>.Register(e => e.OaManageDepartmentName);
        /// <summary>
        /// Set by CriteriaEquipPO from the enterprise whose code equals OaManageDepartment in the
        /// current inventory organisation; stays unset when no such enterprise exists.
        /// </summary>
        public string OaManageDepartmentName
        {
            get => GetProperty(OaManageDepartmentNameProperty);
            set => SetProperty(OaManageDepartmentNameProperty, value);
        }

        /// <summary>
        /// OA单据需求部门名称
        /// </summary>
        ///
        [Label("OA单据需求部门名称")]
        public static readonly Property<string> OaUseDepartmentNameProperty = P<EquipPO>.Register(e => e.OaUseDepartmentName);
        /// <summary>
        /// Filled the same way from OaUseDepartment.
        /// </summary>
        public string OaUseDepartmentName
        {
            get => GetProperty(OaUseDepartmentNameProperty);
            set => SetProperty(OaUseDepartmentNameProperty, value);
        }
    }
}
