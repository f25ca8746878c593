/*
 * Registers one shared instance that, once started, sends each PanelScrapEvent on the application
 * event bus to a PanelBindingController taken from the service container.
 */
namespace CYVIVO.MES.PanelBindings.Listeners
{
    using CYVIVO.EventMessages.MES.Panels;
using CYVIVO.MES.PanelBindings;
using CYVIVO.Services;
using System;

    /// <summary>
    /// 拼板报废监听
    /// </summary>
    public class PanelScrapListener
    {
        /// <summary>
        /// 单例。
        /// </summary>
        public static PanelScrapListener Instance { get; } = new PanelScrapListener();

        public void Start()
        {
            // The controller is resolved again for each event, not once when Start runs.
            AppRuntime.EventBus.Subscribe<PanelScrapEvent>(this, e => ((IServiceResolver)AppRuntime.Service).Resolve<PanelBindingController>().PanelScrap(e));
        }
    }
}
