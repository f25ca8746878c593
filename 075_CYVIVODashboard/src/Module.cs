/*
 * Declares the dashboard domain module; its Initialize override leaves the app unchanged.
 */
using System.Reflection;
using CYVIVO.Common;
using CYVIVO.Modules;
using CYVIVO.Services;
using CYVIVO.Common.Configs;

namespace CYVIVO.Dashboard
{
	class Module : DomainModule
	{
        public override void Initialize(IApp app)
        {

		}
    }
}
