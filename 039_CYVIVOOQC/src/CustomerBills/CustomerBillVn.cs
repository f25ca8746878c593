/*
 * Stores roll-number rows as a child entity of a customer bill. Each row holds a production note
 * number, a specification model, a roll number, a maximum quantity, a label and an item code.
 * Every value is registered once as a static managed property and read or written through
 * GetProperty and SetProperty, while the parent link goes through a reference id registered with
 * ReferenceType.Parent. CustomerBillVnConfig maps all registered properties to the
 * OQC_CUSTOMER_BILL_VolumeNo table.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.OQC.CustomerBills;
using System;
using System.CodeDom;
using System.Linq.Expressions;

namespace CYVIVO.OQC.CustomerBills
{
    /// <summary>
    /// 卷号子表
    /// </summary>
    [Serializable]
    [Label("确认卷号")]
    [ChildEntity]
    public class CustomerBillVn : DataEntity
    {
        #region 外键主表

        /// <summary>
        /// 客户验货外键标识
        /// </summary>
        [Label("客户验货")]
        public static readonly IRefIdProperty CustomerBillIdProperty = P<CustomerBillVn>.RegisterRefId(e => e.CustomerBillId, ReferenceType.Parent);

        /// <summary>
        /// 客户验货外键ID
        /// </summary>
        public double CustomerBillId
        {
            // The reference id is cast to double, the key type this entity uses for its parent
            // bill.
            get { return (double)GetRefId(CustomerBillIdProperty); }
            set { SetRefId(CustomerBillIdProperty, value); }
        }

        /// <summary>
        /// 客户验货
        /// </summary>
        public static readonly RefEntityProperty<CustomerBill> CustomerBillProperty = P<CustomerBillVn>.RegisterRef(e => e.CustomerBill, CustomerBillIdProperty);

        /// <summary>
        /// 客户验货
        /// </summary>
        public CustomerBill CustomerBill
        {
            // CustomerBillProperty is registered against CustomerBillIdProperty, so the loaded
            // entity and CustomerBillId describe the same parent link.
            get { return GetRefEntity(CustomerBillProperty); }
            set { SetRefEntity(CustomerBillProperty, value); }
        }

        #endregion

        #region 属性

        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<CustomerBillVn>.Register(e => e.ProductionNoteNo);

        /// <summary>
        /// 生产通知单号
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<CustomerBillVn>.Register(e => e.ItemSpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<CustomerBillVn>.Register(e => e.VolumeNoSortie);

        /// <summary>
        /// 卷号
        /// </summary>
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }

        /// <summary>
        /// 最大数量
        /// </summary>
        [Label("最大数量")]
        public static readonly Property<decimal> MaxQtyProperty = P<CustomerBillVn>.Register(e => e.MaxQty);

        /// <summary>
        /// 最大数量
        /// </summary>
        public decimal MaxQty
        {
            // This is a decimal quantity, unlike the string fields around it.
            get { return GetProperty(MaxQtyProperty); }
            set { SetProperty(MaxQtyProperty, value); }
        }

        /// <summary>
        /// 最大数量标签
        /// </summary>
        [Label("最大数量标签")]
        public static readonly Property<string> MaxLabelProperty = P<CustomerBillVn>.Register(e => e.MaxLabel);

        /// <summary>
        /// 最大数量标签
        /// </summary>
        public string MaxLabel
        {
            get { return GetProperty(MaxLabelProperty); }
            set { SetProperty(MaxLabelProperty, value); }
        }

        /// <summary>
        /// 最大数量标签
        /// </summary>
        [Label("最大数量标签")]
        public static readonly Property<string> MaxItemCodeProperty = P<CustomerBillVn>.Register(e => e.MaxItemCode);

        /// <summary>
        /// 最大数量标签
        /// </summary>
        public string MaxItemCode
        {
            get { return GetProperty(MaxItemCodeProperty); }
            set { SetProperty(MaxItemCodeProperty, value); }
        }

        #endregion

        /// <summary>
        /// 构造方法
        /// </summary>
        public CustomerBillVn()
        {
        }

    }

    /// <summary>
    /// The mapping applies to every property registered on the entity, so a newly registered
    /// property is also mapped to a column of this table.
    /// </summary>
    internal class CustomerBillVnConfig : EntityConfig<CustomerBillVn>
    {
        protected override void ConfigMeta()
        {
            // The table name is fixed here, so the database table has to carry it as written.
            Meta.MapTable("OQC_CUSTOMER_BILL_VolumeNo").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
