/*
 * Defines a serializable root data entity for one feed-lot row, whose values live in registered
 * managed properties rather than backing fields. The condition-query attribute ties it to the
 * criteria class, whose Fetch returns the list these rows come from. The product is held twice: as
 * a nullable double reference id and as a referenced Item registered against that id property.
 * ProductCode and ProductName are separate string properties with no link to Product in this code.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.PQC.PatrolInspBills.ViewModels
{

    /// <summary>
    /// 上料批次
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PatrolInspBillFeedDetailViewModelCriteria))]
    [Label("上料批次实体")]
    public class PatrolInspBillFeedDetailViewModel : DataEntity
    {

        #region 业务属性

        ///产品Id
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<PatrolInspBillFeedDetailViewModel>.RegisterRefId(e => e.ProductId);
        /// <summary>
        /// The nullable double lets a row carry no product id at all; the getter casts whatever
        /// GetRefId returns to double?.
        /// </summary>
        public double? ProductId
        {
            get
            {
                return (double?)GetRefId(ProductIdProperty);
            }
            set
            {
                SetRefId(ProductIdProperty, value);
            }
        }


        ///产品
        public static readonly RefEntityProperty<Item> ProductProperty = P<PatrolInspBillFeedDetailViewModel>.RegisterRef(e => e.Product, ProductIdProperty);
        /// <summary>
        /// Registered with ProductIdProperty as its id property, so this reference and ProductId
        /// describe the same product; it reads and writes through the ref-entity accessors, not the
        /// id ones.
        /// </summary>
        public Item Product
        {
            get
            {
                return GetRefEntity(ProductProperty);
            }
            set
            {
                SetRefEntity(ProductProperty, value);
            }
        }

        ///生产批次
        [Label("生产批次")]
        public static readonly Property<string> ProductLotProperty = P<PatrolInspBillFeedDetailViewModel>.Register(e => e.ProductLot);
        public string ProductLot
        {
            get
            {
                return GetProperty(ProductLotProperty);
            }
            set
            {
                this.SetProperty(ProductLotProperty, value);
            }
        }

        ///数量
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<PatrolInspBillFeedDetailViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Non-nullable decimal, so a row cannot mark its quantity as unknown apart from a numeric
        /// value.
        /// </summary>
        public decimal Qty
        {
            get
            {
                return GetProperty(QtyProperty);
            }
            set
            {
                this.SetProperty(QtyProperty, value);
            }
        }

        ///色母号
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<PatrolInspBillFeedDetailViewModel>.Register(e => e.ColorMasterBatch);
        public string ColorMasterBatch
        {
            get
            {
                return GetProperty(ColorMasterBatchProperty);
            }
            set
            {
                this.SetProperty(ColorMasterBatchProperty, value);
            }
        }

        /// <summary>
        /// Kept as its own string property; nothing in this class derives it from Product or
        /// ProductId, so the two can disagree if set separately.
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<PatrolInspBillFeedDetailViewModel>.Register(e => e.ProductCode);
        public string ProductCode
        {
            get
            {
                return GetProperty(ProductCodeProperty);
            }
            set
            {
                this.SetProperty(ProductCodeProperty, value);
            }
        }

        /// <summary>
        /// Like ProductCode, this is a plain stored string that this class never fills from the
        /// referenced Item.
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<PatrolInspBillFeedDetailViewModel>.Register(e => e.ProductName);
        public string ProductName
        {
            get
            {
                return GetProperty(ProductNameProperty);
            }
            set
            {
                this.SetProperty(ProductNameProperty, value);
            }
        }
        #endregion
    }

}
