/*
 * Domain module for the job classes; Initialize performs no setup.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Modules;
using CYVIVO.Services;

namespace CYVIVO.WMS.Job
{
	public class Module : DomainModule
	{
		public override void Initialize(IApp app)
		{
			
		}
	}
}
