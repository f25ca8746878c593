/*
 * Row type for a selection list of shipping order lines, filled by SoAsnDetailViewModelCriteria
 * through the ConditionQueryType link. Each row names the order detail by id and line number. It
 * carries returnable and shipped quantities, a shipping date, customer and production department
 * text, and a return-to-original-lot flag with its source lot as both an id and a Lot reference.
 * It also holds a lot number and the assignment and reservation identifiers. Every value is a
 * registered Property kept in the entity's property store; none is computed here.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SoAsnDetailViewModelCriteria))]
    [ObjectModel.Label("批量添加采购类型收货明细视图")]
    public class SoAsnDetailViewModel : AsnDetailViewModelBase
    {

        #region 构造函数

        public SoAsnDetailViewModel()
        {
        }

        #endregion

        #region SoDetailIdProperty

        /// <summary>
        /// Registered without a Label; as a non-nullable double, it cannot express a missing order
        /// detail.
        /// </summary>
        public static readonly Property<double> SoDetailIdProperty = P<SoAsnDetailViewModel>.Register(e => e.SoDetailId);

        public double SoDetailId
        {
            get
            {
                return GetProperty(SoDetailIdProperty);
            }
            set
            {
                SetProperty(SoDetailIdProperty, value);
            }
        }

        #endregion


        #region SoLineNoProperty

        [ObjectModel.Label("发运订单行号")]
        public static readonly Property<string> SoLineNoProperty = P<SoAsnDetailViewModel>.Register(e => e.SoLineNo);

        public string SoLineNo
        {
            get
            {
                return GetProperty(SoLineNoProperty);
            }
            set
            {
                SetProperty(SoLineNoProperty, value);
            }
        }

        #endregion

        #region CanReturnQty

        /// <summary>
        /// Nullable, unlike the quantities on PoAsnDetailViewModel, so a row can report no
        /// returnable figure at all instead of 0.
        /// </summary>
        [ObjectModel.Label("可退数(主)")]
        public static readonly Property<decimal?> CanReturnQtyProperty = P<SoAsnDetailViewModel>.Register(e => e.CanReturnQty);

        public decimal? CanReturnQty
        {
            get
            {
                return GetProperty(CanReturnQtyProperty);
            }
            set
            {
                SetProperty(CanReturnQtyProperty, value);
            }
        }

        #endregion


        #region ShippingQty
        /// <summary>
        /// Nullable shipped quantity kept beside CanReturnQty; this class does not check one
        /// against the other.
        /// </summary>
        [ObjectModel.Label("发货数")]
        public static readonly Property<decimal?> ShippingQtyProperty = P<SoAsnDetailViewModel>.Register(e => e.ShippingQty);

        public decimal? ShippingQty
        {
            get
            {
                return GetProperty(ShippingQtyProperty);
            }
            set
            {
                SetProperty(ShippingQtyProperty, value);
            }
        }

        #endregion

        #region DeliveryDateProperty
        /// <summary>
        /// Nullable, so a row may have no shipping date; the purchase-side view uses a non-nullable
        /// date.
        /// </summary>
        [ObjectModel.Label("发货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<SoAsnDetailViewModel>.Register(e => e.DeliveryDate);

        public DateTime? DeliveryDate
        {
            get
            {
                return GetProperty(DeliveryDateProperty);
            }
            set
            {
                SetProperty(DeliveryDateProperty, value);
            }
        }


        #endregion

        #region CustomerProperty
        /// <summary>
        /// Customer and ProdDept are held as plain strings, not as references to other entities.
        /// </summary>
        [ObjectModel.Label("客户")]
        public static readonly Property<string> CustomerProperty = P<SoAsnDetailViewModel>.Register(e => e.Customer);

        public string Customer
        {
            get
            {
                return GetProperty(CustomerProperty);
            }
            set
            {
                SetProperty(CustomerProperty, value);
            }
        }

        #endregion

        #region ProdDeptProperty
        [ObjectModel.Label("生产部门")]
        public static readonly Property<string> ProdDeptProperty = P<SoAsnDetailViewModel>.Register(e => e.ProdDept);

        public string ProdDept
        {
            get
            {
                return GetProperty(ProdDeptProperty);
            }
            set
            {
                SetProperty(ProdDeptProperty, value);
            }
        }

        #endregion

        #region IsReturnSourceLotProperty
        /// <summary>
        /// Registered on this type itself, so it is a separate property from the identically named
        /// one on NoBillAsnDetailViewModel, which this class does not inherit.
        /// </summary>
        [ObjectModel.Label("原批次退")]
        public static readonly Property<bool?> IsReturnSourceLotProperty = P<SoAsnDetailViewModel>.Register(e => e.IsReturnSourceLot);

        public bool? IsReturnSourceLot
        {
            get
            {
                return GetProperty(IsReturnSourceLotProperty);
            }
            set
            {
                SetProperty(IsReturnSourceLotProperty, value);
            }
        }

        #endregion

        #region SourceLotIdProperty

        /// <summary>
        /// Must be registered before SourceLotProperty, which takes it as the id of the Lot
        /// reference.
        /// </summary>
        [ObjectModel.Label("原批次号")]
        public static readonly IRefIdProperty SourceLotIdProperty = P<SoAsnDetailViewModel>.RegisterRefId(e => e.SourceLotId);

        public Double? SourceLotId
        {
            get
            {
                // The cast yields double?; null means no source lot is set.
                return (double?)GetRefNullableId(SourceLotIdProperty);
            }
            set
            {
                SetRefNullableId(SourceLotIdProperty, value);
            }
        }


        /// <summary>
        /// Lot reference resolved from SourceLotId; the two properties describe one link.
        /// </summary>
        public static readonly RefEntityProperty<Lot> SourceLotProperty = P<SoAsnDetailViewModel>.RegisterRef(e => e.SourceLot, SourceLotIdProperty);

        public Lot SourceLot
        {
            get
            {
                return GetRefEntity(SourceLotProperty);
            }
            set
            {
                SetRefEntity(SourceLotProperty, value);
            }
        }

        #endregion

        #region LotProperty
        /// <summary>
        /// Free-text lot number, separate from SourceLot; nothing here keeps the two in step.
        /// </summary>
        [ObjectModel.Label("批次号")]
        public static readonly Property<string> LotProperty = P<SoAsnDetailViewModel>.Register(e => e.Lot);

        public string Lot
        {
            get
            {
                return GetProperty(LotProperty);
            }
            set
            {
                SetProperty(LotProperty, value);
            }
        }

        /// <summary>
        /// AssignId and the two reservation fields are compact one-line properties; like the rest,
        /// they only store what the row is given.
        /// </summary>
        [ObjectModel.Label("分配Id")]
        public static readonly Property<string> AssignIdProperty = P<SoAsnDetailViewModel>.Register(e => e.AssignId);
        public string AssignId { get { return GetProperty(AssignIdProperty); } set { SetProperty(AssignIdProperty, value); } }

        /// <summary>
        /// The reservation number and its line number travel as a pair of strings, with no link to
        /// the order detail enforced here.
        /// </summary>
        [ObjectModel.Label("预留单号")]
        public static readonly Property<string> ReserveNoProperty = P<SoAsnDetailViewModel>.Register(e => e.ReserveNo);
        public string ReserveNo { get { return GetProperty(ReserveNoProperty); } set { SetProperty(ReserveNoProperty, value); } }

        [ObjectModel.Label("预留单行号")]
        public static readonly Property<string> ReserveLineNoProperty = P<SoAsnDetailViewModel>.Register(e => e.ReserveLineNo);
        public string ReserveLineNo { get { return GetProperty(ReserveLineNoProperty); } set { SetProperty(ReserveLineNoProperty, value); } }


        #endregion



    }
}
