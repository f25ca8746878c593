/*
 * Subscribes to barcode scrap events on the application event bus and hands each event to the
 * panel binding controller, which scraps the panel barcodes it carries; nothing is handled until
 * Start is called on Instance.
 */
using CYVIVO.EventMessages.MES.Barcodes;
using CYVIVO.Services;
using System;

namespace CYVIVO.MES.Messages
{
    public class BarcodeEventListener
    {
        /// <summary>
        /// 单例。
        /// </summary>
        public static BarcodeEventListener Instance { get; } = new BarcodeEventListener();
        /// <summary>
        /// 启动事件监听。
        /// </summary>
        public void Start()
        {
            AppRuntime.EventBus.Subscribe<BarcodeScrapEvent>(this, arg =>
            {
                AppRuntime.Service.Resolve<PanelBindings.PanelBindingController>().ScrapPanelBarcodes(arg);
            });
         
        }
    }
}
