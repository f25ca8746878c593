/*
 * Domain module for this entity library; its Initialize does nothing.
 */
using CYVIVO.Modules;
namespace CYVIVO.Commom.Entities {
	public class Module : DomainModule {

		public override void Initialize(IApp app) {
		}
	}
}
