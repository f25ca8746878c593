/*
 * Registers the common WCS controller as the transient IInstruct implementation when this domain
 * module initializes.
 */
using CYVIVO.Modules;
using CYVIVO.Services;
using CYVIVO.WMS.Interfaces;

namespace CYVIVO.WCS
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            AppRuntime.Service.Register<IInstruct, CYVIVO.WCS.Commom.WcsCommonController>(ServiceLifeStyle.Transient);
        }
    }
}
