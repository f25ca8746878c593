#pragma warning disable 1591

namespace CYVIVO.MES.OutSourceItemBills
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using CYVIVO;
    using CYVIVO.Domain;
    using RootEntityAttribute = CYVIVO.Domain.RootEntityAttribute;
    using CYVIVO.ObjectModel;
    using CYVIVO.ManagedProperty;

    /// <summary>
    /// 委外用料清单明细可退数量视图
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("委外用料清单明细可退数量视图")]
    public class OSItemBillDtlReturnQtyViewModel : Entity<double>
    {


        #region Reference Properties 引用字段属性

        /// <summary>
        /// 委外用料清单
        /// </summary>
        [Label("委外用料清单")]
        public static readonly IRefIdProperty OutSourceItemBillIdProperty = P<OSItemBillDtlReturnQtyViewModel>.RegisterRefId(e => e.OutSourceItemBillId, ReferenceType.Strong);

        /// <summary>
        /// 委外用料清单
        /// </summary>
        public double OutSourceItemBillId
        {
             // The id is unboxed straight to a non-nullable double, so this link is treated as
             // always present, which matches its Strong registration; CreateById in the criteria
             // uses double? instead.
             get { return (double)GetRefId(OutSourceItemBillIdProperty); }
             set { SetRefId(OutSourceItemBillIdProperty, value); }
        }
               
        
        #endregion
        
        #region Navigation Properties 引用实体属性
                
        /// <summary>
        /// 委外用料清单
        /// </summary>
        public static readonly RefEntityProperty<OutSourceItemBill> OutSourceItemBillProperty = P<OSItemBillDtlReturnQtyViewModel>.RegisterRef(e => e.OutSourceItemBill, OutSourceItemBillIdProperty);
        /// <summary>
        /// 委外用料清单
        /// </summary>
        public OutSourceItemBill OutSourceItemBill
        {
            // Resolved through the reference property built on OutSourceItemBillIdProperty, so the
            // id and this navigation describe the same bill link.
            get { return GetRefEntity<OutSourceItemBill>(OutSourceItemBillProperty); }
            set { SetRefEntity(OutSourceItemBillProperty, value); }
        }
        
        #endregion


    
        /// <summary>
        /// 可退数量
        /// </summary>
        [Label("可退数量")]
        public static readonly Property<decimal> QtyProperty = P<OSItemBillDtlReturnQtyViewModel>.Register(e => e.Qty);
  
        /// <summary>
        /// 可退数量
        /// </summary>
        [Label("可退数量")]
        public decimal Qty
        {
            // Decimal keeps the returnable quantity free of binary rounding, unlike the double
            // ids.
            get { return GetProperty<decimal>(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly Property<double> ItemIdProperty = P<OSItemBillDtlReturnQtyViewModel>.Register(e => e.ItemId);
  
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public double ItemId
        {
            // A plain registered value rather than a reference id, so there is no navigation
            // property to an item entity; callers get only the raw id.
            get { return GetProperty<double>(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

    
    }
}

#pragma warning restore 1591


namespace CYVIVO.MES.OutSourceItemBills
{
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;

    internal class OSItemBillDtlReturnQtyViewModelViewConfig : CYVIVO.MetaModel.EntityConfig<OSItemBillDtlReturnQtyViewModel>
    {
        /// <summary>
        /// The view mapping comes first and the column mapping for every registered property
        /// follows, so new properties need a matching view column; EnableInvOrg and EnablePhantoms
        /// are then switched on for this entity.
        /// </summary>
        protected override void ConfigMeta()
        {
            //将实体显式映射到 OS_ITEM_BILL_DTL_RETURN_VIEW 视图
            this.Meta.MapView("OS_ITEM_BILL_DTL_RETURN_VIEW");

            //映射所有属性到视图的列，例如 SomeProperty 映射到列 SOME_PROPERTY_ID (StringHelper.ToWordPlural)
            this.Meta.MapAllProperties();

            this.Meta.EnableInvOrg();
            this.Meta.EnablePhantoms();
        }
    }
}
