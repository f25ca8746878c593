/*
 * Compares the entity metadata declared in code with the EntityMetadata rows stored in the
 * database and updates them, inside a cancellable progress window. Execute asks for confirmation
 * and passes UpdateMetadata a delegate that loads every entity meta. UpdateMetadata builds the
 * window, and its DoWork handler does the following in order: reads rule and event types from
 * domain modules, loads stored metadata keyed by type, and hands each entity to MetadataUpdator
 * with a logger that writes to the window. WaitWin doubles as a busy flag: it is set when the
 * window is created and cleared when it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Mda.Metadatas.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.Command;
using CYVIVO.MetaModel;
using CYVIVO.Mda;
using CYVIVO.View;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Controls;
using CYVIVO.Wpf.Controls.WaitProgress;
using CYVIVO.Wpf.Editors;
using System.Windows.Media;

namespace CYVIVO.Wpf.Mda.Domain.Command
{
    [Command(Label = "更新", ToolTip = "更新所有实体", GroupType = 20, ImageName = "Reload")]
    public class UpdateMetadataCommand : ListViewCommand
    {
        protected WaitDetailsWindow WaitWin { get; set; }
        public override bool CanExecute(ListLogicalView view)
        {
            // Prevents starting a second update while an update window is still open.
            return WaitWin == null;
        }

        public override void Execute(ListLogicalView view)
        {
            if (ClientRuntime.MessageService.AskQuestion("确定更新所有实体元数据?".L10N()))
            {
                UpdateMetadata(() =>
                {
                    CommonModel.Entities.EnsureAllLoaded();
                    return CommonModel.Entities;
                });
            }
        }

        /// <summary>
        /// The delegate is only invoked inside DoWork, so loading all entities happens as part of
        /// the window's work rather than before the window opens.
        /// </summary>
        protected virtual void UpdateMetadata(Func<IEnumerable<EntityMeta>> meta)
        {
            WaitWin = new WaitDetailsWindow();
            WaitWin.Width = 600;
            WaitWin.Height = 400;
            WaitWin.Title = "实体元数据更新";
            WaitWin.CanCancel = true;
            WaitWin.DoWork += (x, y) =>
            {
                WaitWin.SetProgressText("正在执行实体元数据更新,请稍等...");
                var metaList = meta();
                WaitWin.AddOutput("开始读取代码中所有规则和事件", null);
                // Only modules whose instance is a DomainModule and whose assembly differs from
                // the one defining Entity are scanned for rule and event types.
                var rules = MetadataUpdator.LoadRuleAndEventTypes(AppRuntime.GetAllModules().Where(f => (f.Instance as Modules.DomainModule)!=null&&f.Assembly != typeof(Entity).Assembly));
                WaitWin.AddOutput("开始读取数据库中所有规则和事件", null);
                // Stored rows are keyed by Type, which the loop later matches against each entity
                // type's qualified name. A duplicate Type makes ToDictionary throw before any
                // entity is processed.
                var storedMetadata = RF.GetAll<EntityMetadata>().ToDictionary(p => p.Type);
                WaitWin.AddOutput("开始对比更新", null);
                var total = metaList.Count();
                var entityNumber = 1;
                // Messages the updater flags as errors are written in red; all other messages use
                // the window's default colour.
                var logger = new UpdateLogger((msg, error) =>
                {
                    if (error)
                    {
                        WaitWin.AddOutput(msg, Brushes.Red);
                    }
                    else
                    {
                        WaitWin.AddOutput(msg);
                    }
                });
                foreach (var eachMeta in metaList)
                {
                    // Cancellation is checked once per entity before it starts. The same token is
                    // passed to the updater so it can stop part-way through an entity.
                    if (WaitWin.CancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                    var key = eachMeta.EntityType.GetQualifiedName();
                    WaitWin.AddOutput("开始更新:" + key);
                    try
                    {
                        EntityMetadata persist;
                        // When no stored row matches the qualified name, persist stays null and
                        // the updater receives null for that entity.
                        storedMetadata.TryGetValue(key, out persist);
                        MetadataUpdator.UpdateMetadata(eachMeta, persist, rules, logger, WaitWin.CancellationToken);
                    }
                    catch (Exception ex)
                    {
                        WaitWin.AddOutput(ex.GetExceptionDetail(), Brushes.Red);
                    }
                    // Integer percentage: with 3 entities the progress reads 33, 66, then 100. An
                    // empty list never enters the loop, so total is never used as a zero divisor.
                    WaitWin.SetProgress(100 * entityNumber / total);
                    entityNumber++;
                }
            };
            // Clearing WaitWin on close makes CanExecute true again.
            WaitWin.Closed += (x, y) => { WaitWin = null; };
            WaitWin.Show();
            WaitWin.Run();
        }
    }
}
