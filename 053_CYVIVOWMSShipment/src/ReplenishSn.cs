/*
 * Defines a child data entity for replenishment serial numbers. It holds four string fields (line
 * number, parent barcode, serial number, assignment id) and a decimal quantity. It also holds
 * double-typed references to a replenishment plan detail, an item and a replenishment plan. Every
 * value is stored through a statically registered property descriptor and read or written via the
 * base class's GetProperty/SetProperty or ref-id/ref-entity helpers rather than backing fields. A
 * read-only view property exposes the linked item's code, and ReplenishSnConfig maps the entity to
 * its table.
 */
namespace CYVIVO.WMS.Shipment {
    using System;
    using System.Linq.Expressions;
    using System.Reflection;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;

    using CYVIVO.Items;

    [Serializable]
    [ChildEntity]
    [Label("补货序列号")]
    public class ReplenishSn : DataEntity {

        // 行号
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<ReplenishSn>.Register( e => e.LineNo );

        public string LineNo {
            get {
                // Reads go through the static descriptor, so the value lives in the entity's
                // property store, not in a field of this class.
                return this.GetProperty(LineNoProperty);
            }
            set {
                this.SetProperty(LineNoProperty, value);
            }
        }

        // 上级条码
        [Label("上级条码")]
        public static readonly Property<string> PackageNoProperty = P<ReplenishSn>.Register( e => e.PackageNo );

        public string PackageNo {
            get {
                return this.GetProperty(PackageNoProperty);
            }
            set {
                this.SetProperty(PackageNoProperty, value);
            }
        }

        // 序列号
        [Label("序列号")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> SNProperty = P<ReplenishSn>.Register( e => e.SN );

        /// <summary>
        /// SNProperty carries Required and NotDuplicate, so a missing or repeated serial number is
        /// meant to be rejected by the framework's rule checks; this accessor itself does no
        /// checking.
        /// </summary>
        public string SN {
            get {
                return this.GetProperty(SNProperty);
            }
            set {
                this.SetProperty(SNProperty, value);
            }
        }

        // 数量
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ReplenishSn>.Register( e => e.Qty );

        /// <summary>
        /// Quantity is a decimal, while line number and serial number are kept as strings.
        /// </summary>
        public decimal Qty {
            get {
                return this.GetProperty(QtyProperty);
            }
            set {
                this.SetProperty(QtyProperty, value);
            }
        }

        // 分配ID
        [Label("分配ID")]
        public static readonly Property<string> AssignIdProperty = P<ReplenishSn>.Register( e => e.AssignId );

        public string AssignId {
            get {
                return this.GetProperty(AssignIdProperty);
            }
            set {
                this.SetProperty(AssignIdProperty, value);
            }
        }

        


        /// <summary>
        /// 补货明细
        /// </summary>
        public static readonly IRefIdProperty ReplenishPlanDetailIdProperty = P<ReplenishSn>.RegisterRefId<double>( e => e.ReplenishPlanDetailId, ReferenceType.Association );

        /// <summary>
        /// The detail id is registered as an Association reference with a double key. The
        /// ReplenishPlanDetail property below is registered on top of this id property, so both
        /// read the same reference.
        /// </summary>
        public double ReplenishPlanDetailId
        {
            get { return GetRefId(ReplenishPlanDetailIdProperty); }
            set { SetRefId(ReplenishPlanDetailIdProperty, value); }
        }
    
        /// <summary>
        /// 补货明细
        /// </summary>
        public static readonly RefEntityProperty<ReplenishPlanDetail> ReplenishPlanDetailProperty = P<ReplenishSn>.RegisterRef<ReplenishPlanDetail>(e => e.ReplenishPlanDetail, ReplenishPlanDetailIdProperty);

        public ReplenishPlanDetail ReplenishPlanDetail
        {
            // GetRefEntity resolves the detail entity from the id held in
            // ReplenishPlanDetailIdProperty.
            get { return GetRefEntity(ReplenishPlanDetailProperty); }
            set { SetRefEntity(ReplenishPlanDetailProperty, value); }
        }    


        /// <summary>
        /// 物料
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<ReplenishSn>.RegisterRefId<double>( e => e.ItemId, ReferenceType.Association );

        /// <summary>
        /// Also an Association reference; ItemCode below reads through the Item this id points to.
        /// </summary>
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
    
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ReplenishSn>.RegisterRef<Item>(e => e.Item, ItemIdProperty);

        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }    


        /// <summary>
        /// 补货计划调整单
        /// </summary>
        public static readonly IRefIdProperty ReplenishPlanIdProperty = P<ReplenishSn>.RegisterRefId<double>( e => e.ReplenishPlanId );

        /// <summary>
        /// Unlike the detail and item ids, this reference is registered without a ReferenceType
        /// argument, so it takes the registration's default kind.
        /// </summary>
        public double ReplenishPlanId
        {
            get { return GetRefId(ReplenishPlanIdProperty); }
            set { SetRefId(ReplenishPlanIdProperty, value); }
        }
    
        /// <summary>
        /// 补货计划调整单
        /// </summary>
        public static readonly RefEntityProperty<ReplenishPlan> ReplenishPlanProperty = P<ReplenishSn>.RegisterRef<ReplenishPlan>(e => e.ReplenishPlan, ReplenishPlanIdProperty);

        public ReplenishPlan ReplenishPlan
        {
            get { return GetRefEntity(ReplenishPlanProperty); }
            set { SetRefEntity(ReplenishPlanProperty, value); }
        }    




        #region 扩展属性

        /// <summary>
        /// A view property computed from e.Item.Code, so its value depends on ItemId resolving to
        /// an existing Item.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ReplenishSn>.RegisterView<string> (p => p.ItemCode, e => e.Item.Code);
        /// <summary>
        /// No setter is declared; the code can only be changed on the referenced Item.
        /// </summary>
        public string ItemCode {
            get {
                return GetProperty(ItemCodeProperty);
            }
        }

        #endregion

    }
}
