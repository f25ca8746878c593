using System;
using CYVIVO.EventMessages.WMS.Receipt;

namespace CYVIVO.WMS.Receipt.Events
{
    /// <summary>
    /// 丝印不良品生成指定项目号转移单事件监听
    /// </summary>
    public class SilkScrapToCostCenterAsnEventListener
    {
        /// <summary>
        /// 静态实例
        /// </summary>
        public static readonly SilkScrapToCostCenterAsnEventListener Instance = new SilkScrapToCostCenterAsnEventListener();

        /// <summary>
        /// 启动
        /// </summary>
        public void Start()
        {
            //订阅事件
            AppRuntime.EventBus.Subscribe<SilkScrapToCostCenterAsnEvent>(this,
                (e) =>
                {
                    //调用AsnController根据上游单生产IN 
                    AppRuntime.Service.Resolve<AsnController>().CreateCostCenterAsn(e);

                });
        }
    }
}
