using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.SystemConfigs;
using CYVIVO.Common.DockingPanel;
using CYVIVO.Domain;
using CYVIVO.Locator;
using CYVIVO.Modules;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.ExtendAnalysis;
using CYVIVO.MSA.GrrAnalysis;
using CYVIVO.MSA.Plans;
using CYVIVO.MSA.StabilityAnalysis;
using CYVIVO.Presentation;
using CYVIVO.Presentation.NavigationBar;
using CYVIVO.Presentation.Resources;
using CYVIVO.ReportPolicy;
using CYVIVO.UI.Common.NavigationBar;
using CYVIVO.UI.Common.Resources;
using CustomPermission = CYVIVO.Common.CustomPermission;

namespace CYVIVO.MSA
{
    /// <summary>
    /// Module entry point for the MSA domain, registered with the host application.
    /// </summary>
    public class Module : DomainModule
    {
        #region Methods

        #region Public

        /// <summary>
        /// Nothing is registered at start-up; this module only contributes its types.
        /// </summary>
        public override void Initialize(IApp app)
        {

        }

        #endregion

        #endregion
    }
}
