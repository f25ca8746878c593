/*
 * Defines a serial-number child record for a lend bill, built on BaseSn, with two references: one
 * to the owning InventoryLend and one to a single InventoryLendDetail line. Each reference is a
 * pair of static descriptors, an id descriptor plus an entity descriptor registered against it,
 * and both accessors of a pair go through that same registration. The config class maps the entity
 * to table INV_LEND_SN.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.INV.BorrowLend
{
    /// <summary>
    /// 借货序列号
    /// </summary>
    [CYVIVO.ObjectModel.Label("序列号")]
    [ChildEntity]
    [Serializable]
    public class InventoryLendSn : BaseSn
    {
        /// <summary>
        /// 借货单ID
        /// </summary>
        #region InventoryLendId : double - 借货单ID

        /// <summary>
        /// 借货单ID（InventoryLendId）的属性信息：${Label}。
        /// </summary>
        public static readonly CYVIVO.Domain.IRefIdProperty InventoryLendIdProperty = P<InventoryLendSn>.RegisterRefId<double>(e => e.InventoryLendId, CYVIVO.Domain.ReferenceType.Parent);

        /// <summary>
        /// 借货单ID
        /// </summary>
        public double InventoryLendId
        {
            // The id descriptor is registered with ReferenceType.Parent, which marks the lend bill
            // as this record's parent. The getter casts the stored id back to double.
            get { return (double)GetRefId(InventoryLendIdProperty); }
            set { SetRefId(InventoryLendIdProperty, value); }
        }

        #endregion

        /// <summary>
        /// 借货单
        /// </summary>
        #region InventoryLend : InventoryLend - 借货单

        /// <summary>
        /// 借货单（InventoryLend）的属性信息：${Label}。
        /// </summary>
        public static readonly RefEntityProperty<InventoryLend> InventoryLendProperty = P<InventoryLendSn>.RegisterRef(e => e.InventoryLend, InventoryLendIdProperty);

        /// <summary>
        /// 借货单
        /// </summary>
        public InventoryLend InventoryLend
        {
            // Registered against InventoryLendIdProperty, so this entity and the id above describe
            // one link.
            get { return GetRefEntity(InventoryLendProperty); }
            set { SetRefEntity(InventoryLendProperty, value); }
        }

        #endregion

        /// <summary>
        /// 借货单明细Id
        /// </summary>
        #region DetailId : double - 借货单明细Id

        /// <summary>
        /// 借货单明细Id（DetailId）的属性信息：${Label}。
        /// </summary>
        public static readonly IRefIdProperty DetailIdProperty = P<InventoryLendSn>.RegisterRefId<double>(e => e.DetailId, CYVIVO.Domain.ReferenceType.Normal);

        /// <summary>
        /// 借货单明细Id
        /// </summary>
        public double DetailId
        {
            // Registered as ReferenceType.Normal, unlike InventoryLendId, so only the lend bill is
            // marked as the parent of this record.
            get { return (double)GetRefId(DetailIdProperty); }
            set { SetRefId(DetailIdProperty, value); }
        }

        #endregion

        /// <summary>
        /// 借货单明细
        /// </summary>
        #region Detail : InventoryLendDetail - 借货单明细

        /// <summary>
        /// 借货单明细（Detail）的属性信息：${Label}。
        /// </summary>
        public static readonly RefEntityProperty<InventoryLendDetail> DetailProperty = P<InventoryLendSn>.RegisterRef(e => e.Detail, DetailIdProperty);

        /// <summary>
        /// 借货单明细
        /// </summary>
        public InventoryLendDetail Detail
        {
            // Paired with DetailIdProperty in the same way the bill entity is paired with its id.
            get { return GetRefEntity(DetailProperty); }
            set { SetRefEntity(DetailProperty, value); }
        }

        #endregion

    }

    /// <summary>
    /// Holds the metadata for InventoryLendSn; ConfigMeta binds the entity to its table.
    /// </summary>
    internal class InventoryLendSnConfig : EntityConfig<InventoryLendSn>
    {
        protected override void ConfigMeta()
        {
            // MapTable runs first on the chain and MapAllProperties then maps the registered
            // properties.
            this.Meta.MapTable("INV_LEND_SN").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
