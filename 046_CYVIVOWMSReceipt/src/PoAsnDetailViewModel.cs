/*
 * Row type for a selection list of purchase order lines, filled by PoAsnDetailViewModelCriteria
 * through the ConditionQueryType link. On top of AsnDetailViewModelBase, each row identifies a
 * purchase order detail by id and line number. It carries the ordered, unbilled-unreceived and
 * not-received quantities twice, once labelled as main units and once as purchase units. It also
 * holds the purchase unit name, a conversion rate, a numerator and denominator, a delivery date
 * and an optional project type. No property computes another: each is a registered Property stored
 * and read through GetProperty/SetProperty, so whatever builds a row must set the main-unit and
 * purchase-unit values consistently.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PoAsnDetailViewModelCriteria))]
    [ObjectModel.Label("批量添加采购类型收货明细视图")]
    public class PoAsnDetailViewModel : AsnDetailViewModelBase
    {

        #region 构造函数

        public PoAsnDetailViewModel()
        {
        }

        #endregion

        #region PoDetailIdProperty

        /// <summary>
        /// Registered without a Label, unlike the other properties here; being a non-nullable
        /// double, it cannot express a missing purchase order detail.
        /// </summary>
        public static readonly Property<double> PoDetailIdProperty = P<PoAsnDetailViewModel>.Register(e => e.PoDetailId);

        public double PoDetailId
        {
            get
            {
                return GetProperty(PoDetailIdProperty);
            }
            set
            {
                SetProperty(PoDetailIdProperty, value);
            }
        }

        #endregion


        #region PoLineNoProperty

        /// <summary>
        /// String line number kept beside the numeric PoDetailId; the two are not checked against
        /// each other here.
        /// </summary>
        [ObjectModel.Label("采购订单行号")]
        public static readonly Property<string> PoLineNoProperty = P<PoAsnDetailViewModel>.Register(e => e.PoLineNo);

        public string PoLineNo
        {
            get
            {
                return GetProperty(PoLineNoProperty);
            }
            set
            {
                SetProperty(PoLineNoProperty, value);
            }
        }

        #endregion

        #region QuantityProperty

        /// <summary>
        /// Main-unit counterpart of PurchaseQty; it is set independently, not derived from it.
        /// </summary>
        [ObjectModel.Label("采购数量(主)")]
        public static readonly Property<decimal> QuantityProperty = P<PoAsnDetailViewModel>.Register(e => e.Quantity);

        public decimal Quantity
        {
            get
            {
                return GetProperty(QuantityProperty);
            }
            set
            {
                SetProperty(QuantityProperty, value);
            }
        }

        #endregion

        #region UndDeliveredQtyProperty

        /// <summary>
        /// Labelled as the main-unit quantity with no bill created and not yet received; its
        /// purchase-unit twin is PurchaseUnDeliveredQty.
        /// </summary>
        [ObjectModel.Label("未建单未收数(主)")]
        public static readonly Property<decimal> UnDeliveredQtyProperty = P<PoAsnDetailViewModel>.Register(e => e.UnDeliveredQty);

        public decimal UnDeliveredQty
        {
            get
            {
                return GetProperty(UnDeliveredQtyProperty);
            }
            set
            {
                SetProperty(UnDeliveredQtyProperty, value);
            }
        }

        #endregion

        #region NotReceiveQtyProperty
        /// <summary>
        /// Main-unit not-received quantity, paired with PurchaseNotReceiveQty in purchase units.
        /// </summary>
        [ObjectModel.Label("未收数量(主)")]
        public static readonly Property<decimal> NotReceiveQtyProperty = P<PoAsnDetailViewModel>.Register(e => e.NotReceiveQty);

        public decimal NotReceiveQty
        {
            get
            {
                return GetProperty(NotReceiveQtyProperty);
            }
            set
            {
                SetProperty(NotReceiveQtyProperty, value);
            }
        }

        #endregion

        #region DeliveryDateProperty
        /// <summary>
        /// Non-nullable, unlike the nullable DeliveryDate on SoAsnDetailViewModel, so every row
        /// carries some date value.
        /// </summary>
        [ObjectModel.Label("交货日期")]
        public static readonly Property<DateTime> DeliveryDateProperty = P<PoAsnDetailViewModel>.Register(e => e.DeliveryDate);

        public DateTime DeliveryDate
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

        #region Purchase～属性

        [ObjectModel.Label("未建单未收数(采)")]
        public static readonly Property<decimal> PurchaseUnDeliveredQtyProperty = P<PoAsnDetailViewModel>.Register(e => e.PurchaseUnDeliveredQty);

        public decimal PurchaseUnDeliveredQty
        {
            get
            {
                return GetProperty(PurchaseUnDeliveredQtyProperty);
            }
            set
            {
                SetProperty(PurchaseUnDeliveredQtyProperty, value);
            }
        }


        /// <summary>
        /// The only nullable quantity declared in this class, so an expected quantity that was
        /// never supplied stays distinguishable from 0.
        /// </summary>
        [ObjectModel.Label("预期数量(采)")]
        public static readonly Property<decimal?> PurchaseExpectQtyProperty = P<PoAsnDetailViewModel>.Register(e => e.PurchaseExpectQty);

        public decimal? PurchaseExpectQty
        {
            get
            {
                return GetProperty(PurchaseExpectQtyProperty);
            }
            set
            {
                SetProperty(PurchaseExpectQtyProperty, value);
            }
        }


        [ObjectModel.Label("采购数量(采)")]
        public static readonly Property<decimal> PurchaseQtyProperty = P<PoAsnDetailViewModel>.Register(e => e.PurchaseQty);

        public decimal PurchaseQty
        {
            get
            {
                return GetProperty(PurchaseQtyProperty);
            }
            set
            {
                SetProperty(PurchaseQtyProperty, value);
            }
        }


        /// <summary>
        /// MaxLength(80) declares an 80-character limit for the unit name; it is the only
        /// length-limited property here.
        /// </summary>
        [ObjectModel.Label("单位(采)")]
        [CYVIVO.Domain.MaxLength(80)]
        public static readonly Property<string> PurchaseUnitProperty = P<PoAsnDetailViewModel>.Register(e => e.PurchaseUnit);

        public string PurchaseUnit
        {
            get
            {
                return GetProperty(PurchaseUnitProperty);
            }
            set
            {
                SetProperty(PurchaseUnitProperty, value);
            }
        }


        /// <summary>
        /// Labelled as the purchase-to-main conversion rate; this class stores it but never applies
        /// it to any quantity.
        /// </summary>
        [ObjectModel.Label("采购转主转换率")]
        public static readonly Property<decimal> ConvertFigreProperty = P<PoAsnDetailViewModel>.Register(e => e.ConvertFigre);

        public decimal ConvertFigre
        {
            get
            {
                return GetProperty(ConvertFigreProperty);
            }
            set
            {
                SetProperty(ConvertFigreProperty, value);
            }
        }


        [ObjectModel.Label("未收数量(采)")]
        public static readonly Property<decimal> PurchaseNotReceiveQtyProperty = P<PoAsnDetailViewModel>.Register(e => e.PurchaseNotReceiveQty);

        public decimal PurchaseNotReceiveQty
        {
            get
            {
                return GetProperty(PurchaseNotReceiveQtyProperty);
            }
            set
            {
                SetProperty(PurchaseNotReceiveQtyProperty, value);
            }
        }


        /// <summary>
        /// Nullable enum from the purchase orders namespace, so a row may carry no project type.
        /// </summary>
        [ObjectModel.Label("项目类型")]
        public static readonly Property<PO.PurchaseOrders.PsType?> PsTypeProperty = P<PoAsnDetailViewModel>.Register(e => e.PsType);

        public PO.PurchaseOrders.PsType? PsType
        {
            get
            {
                return GetProperty(PsTypeProperty);
            }
            set
            {
                SetProperty(PsTypeProperty, value);
            }
        }


        /// <summary>
        /// Stored beside ConvertFigre, with no relation between them enforced here.
        /// </summary>
        [ObjectModel.Label("分子")]
        public static readonly Property<decimal> NumeratorProperty = P<PoAsnDetailViewModel>.Register(e => e.Numerator);

        public decimal Numerator
        {
            get
            {
                return GetProperty(NumeratorProperty);
            }
            set
            {
                SetProperty(NumeratorProperty, value);
            }
        }


        /// <summary>
        /// Defaults to 0 when unset, so code that divides Numerator by it has to handle a zero
        /// denominator.
        /// </summary>
        [ObjectModel.Label("分母")]
        public static readonly Property<decimal> DenominatorProperty = P<PoAsnDetailViewModel>.Register(e => e.Denominator);

        public decimal Denominator
        {
            get
            {
                return GetProperty(DenominatorProperty);
            }
            set
            {
                SetProperty(DenominatorProperty, value);
            }
        }

        #endregion
    }
}
