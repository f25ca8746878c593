/*
 * Declares the MSA domain module; its Initialize override receives the application instance and
 * does nothing with it, so loading the module runs no setup.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Modules;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.GrrAnalysis;
using CYVIVO.MSA.Plans;
using CYVIVO.MSA.StabilityAnalysis;

namespace CYVIVO.MSA
{
    public class Module : DomainModule
    {
        #region Methods

        #region Public

        public override void Initialize(IApp app)
        {

        }

        #endregion

        #endregion
    }
}
