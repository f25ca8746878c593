/*
 * Declares the UI module for the senders package. Its Initialize hook receives the app but
 * registers nothing.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel.View;
using CYVIVO.Modules;
using CYVIVO.Services;
using CYVIVO.Wpf;
using System.ServiceModel;
using CYVIVO.Senders;
using CYVIVO.WPF.Senders;

namespace CYVIVO.Wpf.Senders
{
	class Module : UIModule
	{
		public override void Initialize(IApp app)
		{
		}
	}
}
