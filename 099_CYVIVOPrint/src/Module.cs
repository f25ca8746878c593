/*
 * Registers PrintController as the implementation of IPrinterService with the runtime's service
 * registrar when the module initializes, so requests for the print service resolve to this
 * controller.
 */
using CYVIVO.Common.Prints;

namespace CYVIVO.Print
{
    /// <summary>
    /// 批量应用模块
    /// </summary>
    public class Module : CYVIVO.Modules.DomainModule
    {
        /// <summary>
        /// 初始化批量应用
        /// </summary>
        /// <param name="app"></param>
        public override void Initialize(IApp app)
        {
            var registrar = AppRuntime.Service as CYVIVO.Services.IServiceRegistrar;
            registrar.Register(typeof(IPrinterService), typeof(PrintController));
        }
    }
}
