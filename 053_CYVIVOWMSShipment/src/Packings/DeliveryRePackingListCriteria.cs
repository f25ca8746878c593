/*
 * Holds the filters for a packing-list query: box number, customer, shipping order number, packing
 * state, upload state, request state, material label and outer box label. Every value is kept in a
 * registered static property and read or written through GetProperty/SetProperty or the
 * reference-id helpers, not in plain fields. The customer and the three states are nullable, so
 * each can be left without a value. Fetch resolves RePackingListController from the runtime
 * service container and hands it this criteria object, so the controller sees whichever filters
 * the caller set.
 */
namespace CYVIVO.WMS.Shipment.Packings
{
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;
    using System;

    /// <summary>
    /// 装箱清单查询实体
    /// </summary>    
    [Serializable]
    [QueryEntity]
    [Label("装箱清单查询实体")]
    public class DeliveryRePackingListCriteria : Criteria
    {
        /// <summary>
        /// 装箱单号
        /// </summary>        
        [Label("装箱单号")]
        public static readonly Property<string> NoProperty = P<DeliveryRePackingListCriteria>.Register(e => e.No);
        /// <summary>
        /// 装箱单号
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<DeliveryRePackingListCriteria>.RegisterRefId(e => e.CustomerId);
        /// <summary>
        /// 客户
        /// </summary>
        public double? CustomerId
        {
            // GetRefNullableId returns double?, so a criteria with no customer chosen yields null
            // instead of a numeric id.
            get { return GetRefNullableId<double>(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<CSM.Customers.Customer> CustomerProperty = P<DeliveryRePackingListCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 客户
        /// </summary>
        public CSM.Customers.Customer Customer
        {
            // CustomerProperty was registered with CustomerIdProperty, so this entity and
            // CustomerId describe the same customer reference.
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 销售出库单
        /// </summary>        
        [Label("销售出库单")]
        public static readonly Property<string> ShippingOrderNoProperty = P<DeliveryRePackingListCriteria>.Register(e => e.ShippingOrderNo);
        /// <summary>
        /// 销售出库单
        /// </summary>
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { SetProperty(ShippingOrderNoProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>        
        [Label("状态")]
        public static readonly Property<DeliveryRePackingState?> StateProperty = P<DeliveryRePackingListCriteria>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public DeliveryRePackingState? State
        {
            // Nullable enum, so the criteria can be built without any packing state.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 上传状态
        /// </summary>        
        [Label("上传状态")]
        public static readonly Property<UploadState?> UploadStateProperty = P<DeliveryRePackingListCriteria>.Register(e => e.UploadState);
        /// <summary>
        /// 上传状态
        /// </summary>
        public UploadState? UploadState
        {
            // Like State, UploadState is nullable and may be left unset.
            get { return GetProperty(UploadStateProperty); }
            set { SetProperty(UploadStateProperty, value); }
        }

        /// <summary>
        /// 请求状态
        /// </summary>        
        [Label("请求状态")]
        public static readonly Property<UploadRequestState?> RequestStateProperty = P<DeliveryRePackingListCriteria>.Register(e => e.RequestState);
        /// <summary>
        /// 请求状态
        /// </summary>
        public UploadRequestState? RequestState
        {
            get { return GetProperty(RequestStateProperty); }
            set { SetProperty(RequestStateProperty, value); }
        }

        /// <summary>
        /// 物料标签号
        /// </summary>
        [Label("物料标签号")]
        public static readonly Property<string> LabelNoProperty = P<DeliveryRePackingListCriteria>.Register(e => e.LabelNo);
        /// <summary>
        /// 物料标签号
        /// </summary>
        public string LabelNo
        {
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }
        /// <summary>
        /// 外箱标签号
        /// </summary>
        [Label("外箱标签号")]
        public static readonly Property<string> OutBoxLabelNoProperty = P<DeliveryRePackingListCriteria>.Register(e => e.OutBoxLabelNo);
        /// <summary>
        /// 外箱标签号
        /// </summary>
        public string OutBoxLabelNo
        {
            get { return GetProperty(OutBoxLabelNoProperty); }
            set { SetProperty(OutBoxLabelNoProperty, value); }
        }
        /// <summary>
        /// 取得国内装箱清单列表
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // The controller is resolved on every Fetch call; no instance is kept on the criteria.
            var ctrl = AppRuntime.Service.Resolve<RePackingListController>();
            // The whole criteria is passed, so every property above is available to the
            // controller, and its EntityList is returned unchanged as the query result.
            return ctrl.GetDeliveryRePackingLists(this);
        }
    }
}
