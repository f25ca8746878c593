using System;
using CYVIVO;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 外协工单发料查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("外协工单发料查询实体")]
    public class OutWorkFeedSOCriteria : ShippingOrderCriteria
    {
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateByName
        {
            get { return GetProperty(CreateByNameProperty); }
            // The setter writes CreateByNameProperty, the same property the getter reads, so a
            // value set here comes back through this getter.
            set { SetProperty(CreateByNameProperty, value); }
        }

        /// <summary>
        /// ERP子库
        /// </summary>
        public string ErpWarehouseName
        {
            get { return GetProperty(ErpWarehouseNameProperty); }
            set { SetProperty(ErpWarehouseNameProperty, value); }
        }

        /// <summary>
        /// 查询获取
        /// </summary>
        protected override EntityList Fetch()
        {
            // The search runs through ShippingOrderService.GetShippingOrderForCriter with this
            // object as the filter, so every filter field must be one that the service reads.
            return AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderForCriter(this);
        }

        /// <summary>
        /// 默认构造方法
        /// </summary>
        public OutWorkFeedSOCriteria()
        {
        }


        /// <summary>
        /// 属性定义 - 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<OutWorkFeedSOCriteria>.Register(e => e.CreateByName);

        /// <summary>
        /// 属性定义 - ERP子库
        /// </summary>
        [Label("ERP子库")]
        public static readonly Property<string> ErpWarehouseNameProperty = P<OutWorkFeedSOCriteria>.Register(e => e.ErpWarehouseName);
    }
}
