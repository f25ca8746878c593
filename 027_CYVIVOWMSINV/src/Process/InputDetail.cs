/*
 * An input detail of an in-warehouse process, mapped as a child entity. It stores its own input
 * quantity and holds a strong reference to its InventoryProcess. Plan quantity and document number
 * are view properties read through that reference, so they reflect the linked process rather than
 * data kept on this row. ProcessLot, which InputSn reads through its own reference, is not
 * declared here and comes from the ProcessBaseDetail base.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Items;

namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// Marked serializable and registered as a child entity. The label is the display name shown
    /// for this type.
    /// </summary>
    [Serializable]
    [CYVIVO.ChildEntityAttribute]
    [Label("投入明细")]
    public class InputDetail : ProcessBaseDetail
    {
        #region ctor

        public InputDetail()
        {
        }
        #endregion

        #region 属性

        #region InputQty

        /// <summary>
        /// 投入数量
        /// </summary>
        [Label("投入数量")]
        public static readonly Property<decimal> InputQtyProperty = P<InputDetail>.Register(e => e.InputQty);

        /// <summary>
        /// 投入数量
        /// </summary>
        public decimal InputQty
        {
            // Values are kept in the framework's property store under InputQtyProperty, not in a
            // backing field.
            get { return GetProperty(InputQtyProperty); }
            set { SetProperty(InputQtyProperty, value); }
        }

        #endregion

        #region InventoryProcessId

        /// <summary>
        /// 仓库内加工
        /// </summary>
        [Label("库内加工")]
        public static readonly IRefIdProperty InventoryProcessIdProperty =
            P<InputDetail>.RegisterRefId(e => e.InventoryProcessId, ReferenceType.Strong);

        /// <summary>
        /// 仓库内加工
        /// </summary>
        public double InventoryProcessId
        {
            // The reference id comes back untyped from GetRefId and is cast to double, which is
            // the id type used across these entities.
            get { return (double)GetRefId(InventoryProcessIdProperty); }
            set { SetRefId(InventoryProcessIdProperty, value); }
        }

        #endregion

        #region InventoryProcess

        /// <summary>
        /// RegisterRef ties the entity property to InventoryProcessIdProperty. Reading
        /// InventoryProcess resolves the process by that id, and setting it updates the same link.
        /// </summary>
        public static readonly RefEntityProperty<InventoryProcess> InventoryProcessProperty =
            P<InputDetail>.RegisterRef(e => e.InventoryProcess, InventoryProcessIdProperty);

        /// <summary>
        /// 仓库内加工
        /// </summary>
        public InventoryProcess InventoryProcess
        {
            get { return GetRefEntity(InventoryProcessProperty); }
            set { SetRefEntity(InventoryProcessProperty, value); }
        }

        #region PlanQty	
        /// <summary>
        /// 计划数量的定义
        ///计划数 = 所有明细的比例总和*出现次数*该加工单所有加工出来的产品个数
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<decimal> PlanQtyProperty = P<InputDetail>.RegisterView(e => e.PlanQty, p => p.InventoryProcess.PlanQty);

        /// <summary>
        /// 计划数量
        /// </summary>
        public decimal PlanQty
        {
            // The value is declared as a view of InventoryProcess.PlanQty. It shows the process's
            // plan quantity, not a figure computed per detail row.
            get { return GetProperty(PlanQtyProperty); }
            set { SetProperty(PlanQtyProperty, value); }
        }

        #endregion

        #region 加工单据号
        /// <summary>
        /// 加工单据号
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> InventoryProcessNoProperty = P<InputDetail>.RegisterView(e => e.InventoryProcessNo, p => p.InventoryProcess.No);

        /// <summary>
        /// Read-only view of the linked process's No. It has no setter, so the document number can
        /// change only on the process itself.
        /// </summary>
        public string InventoryProcessNo
        {
            get { return GetProperty(InventoryProcessNoProperty); }
        }
        #endregion

        #endregion
        #endregion
    }
}
