/*
 * Supplies translated captions for wizard buttons and starts DevExpress localizer setup once the
 * app's metadata is complete. Initialize attaches the module to two app events, and only the
 * metadata handler does any work.
 */
using static CYVIVO.Wpf.ClientRuntime;
using System;
using System.Dynamic;
using CYVIVO.Modules;
using System.Reflection;
using DevExpress.Xpf.Ribbon;
using System.Windows.Controls;
using DevExpress.Xpf.Docking;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.RichEdit;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using System.Windows.Threading;
using CYVIVO.Dev.Localization;
using DevExpress.Xpf.Gauges;
using DevExpress.Xpf.Controls;

namespace CYVIVO.Dev.Localization{
	public class XpfWizardLocalizer : WizardLocalizer {

		/// <summary>
		/// Maps the four navigation button ids to captions passed through L10N; any other id falls
		/// back to the base localizer's text.
		/// </summary>
		public override string GetLocalizedString(WizardStringId id) {
			switch(id) {
				case WizardStringId.BackButtonText: return "< 返回".L10N();
				case WizardStringId.CancelButtonText: return "取消".L10N();
				case WizardStringId.FinishButtonText: return "结束".L10N();
				case WizardStringId.NextButtonText: return "前进 >".L10N();
				default: return base.GetLocalizedString(id);
			}
		}
	}

	public class Module : DomainModule {

		public override void Initialize(IApp app) {

			// Handlers attached here only see events raised after Initialize runs.
			app.AppMetaCompleted += App_AppMetaCompleted;
			app.AllModulesIntialized += App_AllModulesIntialized;
		}

		private void App_AppMetaCompleted(object sender, EventArgs e) {
						
			// Localizer setup goes through the main thread at Background dispatcher priority.
			MainThread.InvokeIfRequired(() => {

				InitDevExpressLocalizers.Instance.InitDevLocalizer();

			}, System.Windows.Threading.DispatcherPriority.Background);
		}

		private void App_AllModulesIntialized(object sender, EventArgs e) {

		}
	}
}
