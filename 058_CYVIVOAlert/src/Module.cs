/*
 * Domain module for the alert entities; Initialize is empty, so loading it adds no startup work.
 */
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Modules;

namespace CYVIVO.Alert
{
	public class Module : DomainModule
	{
		public override void Initialize(IApp app)
		{
		}
	}
}
