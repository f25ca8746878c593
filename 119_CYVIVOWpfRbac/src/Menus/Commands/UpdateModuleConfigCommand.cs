/*
 * Refreshes the stored configuration of modules from their metadata inside a cancellable progress
 * window. Execute asks for confirmation, then passes every root module to UpdateModules. The
 * window's work loads the view metadata and the stored modules, then matches each module to its
 * stored record and updates it, logging progress and errors. The shared WaitWin field is cleared
 * when the window closes.
 */
using CYVIVO.Common.Users;
using CYVIVO.Domain;
using CYVIVO.Rbac.Menus;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.Command;

using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.MetaModel;
using CYVIVO.Mda;
using CYVIVO.Mda.Metadatas.Modules;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Rbac.Menus.Commands
{
	/// <summary>
	/// 更新功能模块
	/// </summary>
	[Command(Label = "更新功能模块", ToolTip = "配置功能菜单需要先更新功能模块，当前只更新WPF模块，WEB模块请到WEB页面更新", Location = CommandLocation.TopViewToolbar, GroupType = 20, ImageName = "Reload")]
	public class UpdateModuleConfigCommand : ViewCommand
	{
		protected Wpf.Controls.WaitProgress.WaitDetailsWindow WaitWin { get; set; }

		public override void Execute(LogicalView view)
		{
			// If the user declines, nothing is loaded or updated.
			if(!ClientRuntime.MessageService.AskQuestion("确定更新功能模块"))
            {
				return;
            }
			UpdateModules(CommonModel.Modules.Roots);
		}
		/// <summary>
		/// 完成
		/// </summary>
		protected virtual void OnCompleted()
		{
			// Reloads the data of the first related view, so the view must have at least one
			// relation.
			this.View.Relations[0].View.DataLoader.ReloadDataAsync();

		}
		/// <summary>
		/// 更新模块
		/// </summary>
		/// <param name="moduleMetas"></param>
		protected virtual void UpdateModules(IEnumerable<ModuleMeta> moduleMetas)
		{

			WaitWin = new Wpf.Controls.WaitProgress.WaitDetailsWindow();
			WaitWin.Width = 600;
			WaitWin.Height = 400;
			WaitWin.Title = "更新功能模块";
			WaitWin.CanCancel = true;
			WaitWin.DoWork += (x, y) =>
			{
				WaitWin.SetProgressText("正在执行更新功能模块,请稍等...");
				WaitWin.AddOutput("开始加载视图元数据");
				// Cancellation is checked after each load step and before each module, and the
				// token is also passed into UpdateModule.
				var entityViews = ModuleConfigUpdator.Instance.LoadViewMetas(WaitWin.CancellationToken);
				if (WaitWin.CancellationToken.IsCancellationRequested)
				{
					return;
				}
				WaitWin.AddOutput("开始加载数据库功能模块");
				var dbModules = ModuleConfigUpdator.Instance.LoadAllModules();
				if (WaitWin.CancellationToken.IsCancellationRequested)
				{
					return;
				}

				// Progress uses integer math: with 4 modules it reports 25, 50, 75, then 100.
				var count = moduleMetas.Count();
				var i = 1;
				// Logger messages go to the window output, and error messages are shown in red.
				UpdateLogger logger = new UpdateLogger((msg, error) =>
				{
					if (error)
						WaitWin.AddOutput(msg, System.Windows.Media.Brushes.Red);
					else
						WaitWin.AddOutput(msg);
				});
				foreach (var moduleMeta in moduleMetas)
				{
					if (WaitWin.CancellationToken.IsCancellationRequested)
					{
						return;
					}
					WaitWin.AddOutput("开始更新:" + moduleMeta.Label + "," + moduleMeta.Key);
					try
					{
						// Stored modules are keyed as Key plus "!" plus the UI platform, e.g. key
						// K on platform P is "K!P". When no record matches, dbModule stays null.
						var key = moduleMeta.Key + "!" + ModuleConfigUpdator.Instance.GetUiPlatform(moduleMeta).ToString();
						dbModules.TryGetValue(key, out var dbModule);
						ModuleConfigUpdator.Instance.UpdateModule(dbModule, moduleMeta, entityViews, logger, WaitWin.CancellationToken);

					}
					catch (Exception ex)
					{
						// A failure in one module is logged and the loop goes on to the next
						// module.
						WaitWin.AddOutput(ex.GetExceptionDetail(), System.Windows.Media.Brushes.Red);
					}
					WaitWin.SetProgress(100 * i / count);
					i++;
				}
				// OnCompleted runs only when the loop finishes without being cancelled.
				OnCompleted();
			};
			WaitWin.Closed += (x, y) =>
			{
				// Clearing the field on close drops the reference to the finished window.
				WaitWin = null;
			};
			WaitWin.Show();
			WaitWin.Run();
		}
	}
}
