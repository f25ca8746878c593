using CYVIVO.EventMessages.WMS.Receipt;
using System;

namespace CYVIVO.WMS.Receipt.Events
{
    /// <summary>
    /// 销售出库转其他入库单据事件监听
    /// </summary>
    public class SaleOutToOtherInEventListener
    {
        /// <summary>
        /// 静态实例
        /// </summary>
        public static readonly SaleOutToOtherInEventListener Instance = new SaleOutToOtherInEventListener();

        /// <summary>
        /// 启动
        /// </summary>
        public void Start()
        {
            //订阅事件
            AppRuntime.EventBus.Subscribe<SaleOutToOtherInEvent>(this,
                (e) => 
                {
                  //调用AsnController根据上游单生产IN 
                  AppRuntime.Service.Resolve<AsnController>().CreateSaleOutToOtherIn(e);

                });
        }
    }
}
