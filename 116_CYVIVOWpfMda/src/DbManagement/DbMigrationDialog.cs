/*
 * Runs database migration from a single reusable window. The user loads connection settings into a
 * grid, picks databases and options, and Run_Click turns these into MigratingOptions. With a
 * direct data connection, each selected database is migrated on a worker task through
 * MigrateInProgressBar, and the executed and failed SQL is collected for saving; otherwise a
 * server-side MigrateService does the work. Either path can then rebuild entity metadata in
 * MigrateInitMeta. Worker code reaches the UI only through AddOutput, SetProgressText and
 * SetProgress, and it polls a cancellation flag that Cancel_Click sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CYVIVO;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM.DbMigration;
using CYVIVO.MetaModel;
using CYVIVO.Modules;
using CYVIVO.Mda;
using CYVIVO.Mda.DbManagement;
using CYVIVO.Mda.Metadatas;
using System.IO;
using System.Windows;
using CYVIVO.Mda.Metadatas.Domain;
using CYVIVO.Threading;
using CYVIVO.Wpf;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using System.ComponentModel;
using System.Diagnostics;
using CYVIVO.Services;

namespace CYVIVO.Wpf.Mda.DbManagement
{
    /// <summary>
    /// Interaction logic for DbMigrationDialog.xaml
    /// </summary>
    public partial class DbMigrationDialog : DXWindow
    {
        /// <summary>
        /// Holds the one open instance so repeated ShowWindow calls reuse it; OnClosed clears it so
        /// the next call builds a fresh window.
        /// </summary>
        private static DbMigrationDialog _dialog;

        public static DbMigrationDialog ShowWindow(bool dialog = false)
        {
            // The running flag is raised only around creating and showing the window. For a modal
            // call it stays raised until the window closes, because ShowDialog blocks until then.
            DbMigration.IsRuning = true;
            try
            {
                if (_dialog == null)
                {
                    _dialog = new DbMigrationDialog();
                }

                if (dialog)
                {
                    _dialog.ShowDialog();
                }
                else
                {
                    _dialog.Show();
                    _dialog.Activate();
                }
                return _dialog;
            }
            finally
            {
                DbMigration.IsRuning = false;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            _dialog = null;
        }

        protected IList<DbSettingItem> SettingItems { get; set; }

        /// <summary>
        /// True from the start of Run_Click until OnComplete; OnClosing reads it to refuse closing
        /// mid-run.
        /// </summary>
        bool isRunning;
        /// <summary>
        /// Restarted for each run; its elapsed minutes are printed after each database and in the
        /// final message.
        /// </summary>
        Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Shared between the UI thread and the worker tasks. Cancel_Click sets it, and the
        /// migration loops and the ItemMigrated handler poll it, so a cancel takes effect only at
        /// those check points.
        /// </summary>
        CancellationToken cancellationToken = new CancellationToken();

        public DbMigrationDialog()
        {
            InitializeComponent();
        }

        void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        async void Run_Click(object sender, RoutedEventArgs e)
        {
            stopwatch.Restart();
            // Clears a cancel left over from a previous run, so this run is not stopped at its
            // first check.
            cancellationToken.IsCancellationRequested = false;
            try
            {
                isRunning = true;
                // Options, Run and Close stay locked and Cancel stays enabled for the whole run.
                // OnComplete in the finally block reverses this after success, error or cancel.
                optionGroup.IsEnabled = false;
                RunButton.IsEnabled = false;
                CancelButton.IsEnabled = true;
                CloseButton.IsEnabled = false;

                // Options are read here on the UI thread, because the worker tasks below cannot
                // touch the checkboxes or the grid.
                MigratingOptions options = GetSelectionResult();

                // Only this direct path collects per-statement SQL and shows the result window;
                // the return still runs the finally block.
                if (AppRuntime.Location.ConnectDataDirectly)
                {
                    var result = await MigrateDbInProgress(options);

                    ShowResult(result);
                    return;
                }

                // On the server path the remote service executes the migration and returns a
                // message. Metadata initialisation still runs in this process afterwards if it was
                // requested.
                await Task.Factory.StartNew(() =>
                {
                    AddOutput("开始在服务器端生成数据库");
                    var msg = AppRuntime.Service.Resolve<MigrateService>().Execute(options);

                    AddOutput("生成数据库执行完成:" + msg);
                    AddOutput("已耗时[{0:0.00}]分钟".FormatArgs(stopwatch.Elapsed.TotalMinutes));

                    if (options.InitMetadata)
                    {
                        MigrateInitMeta(options);
                    }
                });
            }
            catch (Exception exp)
            {
                // Any failure lands here, including the PlatformException thrown by the helpers.
                // Full detail goes to the output in red, and a short message box points to it.
                AddOutput("发生错误:" + exp.GetExceptionDetail(), true);
                MessageBox.Show(this, "发生错误，详情请查看输出:" + exp.GetExceptionMessage(), "发生错误");
            }
            finally
            {
                OnComplete();

                // The timer stops only after the controls are restored, so the final message
                // covers the whole run, whether it ended in error, cancel or success.
                stopwatch.Stop();
                var msg = "已完成,耗时[{0:0.00}]分钟".FormatArgs(stopwatch.Elapsed.TotalMinutes);
                AddOutput(msg);
                SetProgressText(msg);
            }
        }

        Task<MigrationResult> MigrateDbInProgress(MigratingOptions options)
        {
            // Everything below runs on a worker task, so UI updates go through the dispatcher
            // helpers.
            return Task.Factory.StartNew(() =>
            {
                MigrationResult result = new MigrationResult();
                // When history is kept, the history database is migrated first with
                // DataLossOperation.Empty rather than the selected option. A cancel during that
                // step returns before any selected database is touched.
                if (options.ReserveHistory)
                {
                    MigrateInProgressBar(Data.ConnectionStringNames.DbMigrationHistory, c =>
                    {
                        var msg = string.Format("正在生成 {0} 数据库，请稍侯……", Data.ConnectionStringNames.DbMigrationHistory);
                        AddOutput(msg);
                        SetProgressText(msg);

                        c.RunDataLossOperation = DataLossOperation.Empty;
                        c.AutoMigrate();

                        AddOutput("已耗时[{0:0.00}]分钟".FormatArgs(stopwatch.Elapsed.TotalMinutes));
                    }, result, options);

                    if (cancellationToken.IsCancellationRequested)
                    {
                        return result;
                    }
                }

                foreach (string databaseSetting in options.Databases)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    // Both result texts get a header for each database, such as "--Db:Main", so
                    // the saved file groups statements by database even when one side has none.
                    result.SqlSuccess += "--Db:" + databaseSetting + "\r\n";
                    result.SqlFaild += "--Db:" + databaseSetting + "\r\n";

                    MigrateInProgressBar(databaseSetting, c =>
                    {
                        var msg = string.Format("正在生成 {0} 数据库，请稍侯……", databaseSetting);
                        AddOutput(msg);
                        SetProgressText(msg);

                        // The options' data-loss setting applies here, and when history is kept a
                        // DbHistoryRepository is attached before AutoMigrate.
                        c.RunDataLossOperation = options.RunDataLossOperation;
                        if (options.ReserveHistory)
                        {
                            c.HistoryRepository = new DbHistoryRepository();
                        }

                        c.AutoMigrate();
                        // Returning here skips the comment refresh and the timing line, but
                        // MigrateInProgressBar still disposes the context.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        if (options.RefreshComments)
                        {
                            SetProgressText(string.Format("正在生成 {0} 数据库备注，请稍侯……", databaseSetting));
                            c.RefreshComments();
                        }

                        AddOutput("已耗时[{0:0.00}]分钟".FormatArgs(stopwatch.Elapsed.TotalMinutes));
                    }, result, options);
                }

                // A cancelled run skips metadata initialisation but still returns whatever SQL ran
                // so far.
                if (cancellationToken.IsCancellationRequested)
                {
                    return result;
                }

                if (options.InitMetadata)
                {
                    MigrateInitMeta(options);
                }
                return result;
            });
        }

        /// <summary>
        /// Rebuilds stored entity metadata from the code model. Each entity in CommonModel is
        /// matched by qualified type name against the EntityMetadata rows read from the database.
        /// It is then passed to MetadataUpdator together with the rule and event types loaded from
        /// domain modules outside Entity's own assembly.
        /// </summary>
        void MigrateInitMeta(MigratingOptions options)
        {
            SetProgressText("正在初始化实现元数据，请稍侯……");
            CommonModel.Entities.EnsureAllLoaded();

            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            AddOutput("开始从代码读取模块元数据");

            var domainModules = AppRuntime.GetAllModules().Where(f => f.Instance is DomainModule && f.Assembly != typeof(Entity).Assembly);
            int count = CommonModel.Entities.Count();
            // The counter starts at 1 so progress reaches 100 on the last entity. With 10
            // entities, the third sets 100 * 3 / 10 = 30, using integer division.
            int i = 1;
            var ruleTypes = MetadataUpdator.LoadRuleAndEventTypes(domainModules);

            AddOutput("开始从数据库读取模块元数据");
            var dbMeta = RF.GetAll<EntityMetadata>();
            Dictionary<string, EntityMetadata> metaDic = null;

            try
            {
                // ToDictionary throws on a repeated key, so two rows with the same Type abort the
                // update. The catch groups the rows by Type to list each duplicated name before
                // rethrowing.
                metaDic = dbMeta.ToDictionary(p => p.Type);
            }
            catch (Exception exp)
            {
                var str = string.Join(";",
                    dbMeta.GroupBy(p => p.Type).Where(p => p.Count() > 1).Select(p => p.Key));

                AddOutput("出现数据库元数据类型重复:" + str + Environment.NewLine + exp.Message, true);
                throw new PlatformException("升级实体元数据失败", exp);
            }

            // Routes the updater's messages to the output, with error messages highlighted.
            UpdateLogger logger = new UpdateLogger((msg, error) =>
            {
                if (error)
                {
                    AddOutput(msg, true);
                }
                else
                {
                    AddOutput(msg);
                }
            });

            foreach (EntityMeta entity in CommonModel.Entities)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                try
                {
                    if (options.LogDetails)
                    {
                        AddOutput("开始升级实体元数据:" + entity.Name);
                    }
                    var typeName = entity.EntityType.GetQualifiedName();

                    EntityMetadata dbMetadata;
                    // A missing entry leaves dbMetadata null, which UpdateMetadata receives for
                    // entities that are not yet stored.
                    metaDic.TryGetValue(typeName, out dbMetadata);

                    MetadataUpdator.UpdateMetadata(entity, dbMetadata, ruleTypes, logger, cancellationToken);

                    SetProgress(100 * i / count);
                    i++;
                }
                catch (Exception exp)
                {
                    // One failing entity ends the whole update; the entities after it are not
                    // processed.
                    AddOutput("发生错误:" + exp.GetExceptionDetail(), true);
                    throw new PlatformException("升级实体元数据失败", exp);
                }
            }
        }

        /// <summary>
        /// Opens a migration context for one connection setting and wires its events into the
        /// shared MigrationResult, the output and the progress bar. It then runs the caller's
        /// action on it; the using block disposes the context whether the action ends or fails.
        /// </summary>
        void MigrateInProgressBar(string databaseSetting, Action<PlatformDbMigrationContext> action, MigrationResult result, MigratingOptions options)
        {
            using (var context = new PlatformDbMigrationContext(databaseSetting))
            {
                context.SqlRunSuccess += (s, e) =>
                {
                    // Only events that carry a MigrationRun are recorded. Each statement is stored
                    // ending in a semicolon, so "CREATE TABLE T" becomes "CREATE TABLE T;", while
                    // one already ending in ";" is kept as is.
                    if (e.MigrationRun != null)
                    {
                        if (e.MigrationRun.Sql.EndsWith(";"))
                        {
                            result.SqlSuccess += e.MigrationRun.Sql + "\r\n";
                        }
                        else
                        {
                            result.SqlSuccess += e.MigrationRun.Sql + ";\r\n";
                        }

                        if (options.LogDetails)
                        {
                            AddOutput(e.MigrationRun.Sql);
                        }
                    }
                };
                context.SqlRunFaild += (s, e) =>
                {
                    // Each failure writes its error message as a SQL block comment, followed by
                    // the statement when one is known, and always shows in red in the output.
                    result.SqlFaild += "/*" + e.Error.Message + ":* /\r\n";
                    string msg = e.Error.Message;
                    if (e.MigrationRun != null)
                    {
                        result.SqlFaild += e.MigrationRun.Sql + "\r\n";

                        msg += ":" + e.MigrationRun.Sql;
                    }
                    AddOutput(msg, true);
                };

                context.StatusChanged += (s, e) =>
                {
                    AddOutput(e);
                };
                try
                {
                    context.ItemMigrated += (o, e) =>
                    {
                        // Progress is reported per migrated item; for example, index 5 of 20 gives
                        // 25. Copying the shared flag into e.Cancel lets a cancel stop the context
                        // between items.
                        SetProgress(100.0 * e.Index / e.TotalCount);
                        e.Cancel = cancellationToken.IsCancellationRequested;
                    };

                    action(context);
                }
                catch (Exception exp)
                {
                    // The failure is logged and wrapped with the database name. Because the caller
                    // does not catch it, the remaining databases are skipped.
                    AddOutput("发生错误:" + exp.GetExceptionDetail(), true);
                    throw new CYVIVO.PlatformException("升级数据库[{0}]失败".FormatArgs(databaseSetting), exp);
                }
            }
        }

        void OnComplete()
        {
            isRunning = false;
            optionGroup.IsEnabled = true;
            RunButton.IsEnabled = true;
            CancelButton.IsEnabled = false;
            CloseButton.IsEnabled = true;
        }

        void ShowResult(MigrationResult result)
        {
            // Builds a modal, topmost window owned by this dialog, with tabs for the succeeded and
            // failed SQL. Only the OK button saves the result, through SaveResult, before closing.
            var win = new DXWindow()
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            var tabs = new System.Windows.Controls.TabControl();

            tabs.Items.Add(new System.Windows.Controls.TabItem()
            {
                Header = "执行成功",
                Content = new System.Windows.Controls.TextBox
                {
                    TextWrapping = TextWrapping.Wrap,
                    Text = result.SqlSuccess,
                    VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto
                }
            });
            tabs.Items.Add(new System.Windows.Controls.TabItem()
            {
                Header = "执行失败",
                Content = new System.Windows.Controls.TextBox
                {
                    TextWrapping = TextWrapping.Wrap,
                    Text = result.SqlFaild,
                    VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto
                }
            });

            var btns = new System.Windows.Controls.StackPanel()
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right
            };

            var ok = new System.Windows.Controls.Button()
            {
                Content = "确定",
                Margin = new Thickness(0, 5, 5, 5)
            };
            ok.Click += (s, e) =>
            {
                SaveResult(result);
                win.Close();
            };


            var cancel = new System.Windows.Controls.Button()
            {
                Content = "取消",
                Margin = new Thickness(5),
            };
            cancel.Click += (s, e) =>
            {
                win.Close();
            };

            btns.Children.Add(ok);
            btns.Children.Add(cancel);

            var dock = new System.Windows.Controls.DockPanel();

            var lbl = new System.Windows.Controls.Label()
            {
                Content = "执行完成，是否保存到文件?",
            };
            // The label and buttons are docked before the tabs are added, so the tabs, added last,
            // fill the remaining space.
            System.Windows.Controls.DockPanel.SetDock(lbl, System.Windows.Controls.Dock.Top);

            System.Windows.Controls.DockPanel.SetDock(btns, System.Windows.Controls.Dock.Bottom);

            dock.Children.Add(lbl);
            dock.Children.Add(btns);

            dock.Children.Add(tabs);

            win.Content = dock;
            win.Title = "数据库升级";
            win.Topmost = true;
            win.Owner = this;

            win.ShowDialog();
        }

        void SaveResult(MigrationResult result)
        {
            // The yyMMddHHmmss stamp gives each save a distinct twelve-digit name down to the
            // second.
            var dlg = new Microsoft.Win32.SaveFileDialog();
            // Default file name
            dlg.FileName = "DbMigration.{0}.sql".FormatArgs(DateTime.Now.ToString("yyMMddHHmmss"));

            // Show save file dialog box
            Nullable<bool> success = dlg.ShowDialog();

            // Save document 
            if (success == true)
            {
                string fileName = dlg.FileName;
                using (StreamWriter stream = new StreamWriter(fileName))
                {
                    stream.WriteLine(result.SqlSuccess);

                    stream.WriteLine(result.SqlFaild);
                    stream.Close();
                }

                try
                {
                    // Opens the folder holding the saved file in the shell. A failure to open it
                    // is ignored, since the file is already written.
                    Process.Start(Path.GetDirectoryName(fileName));
                }
                catch
                { }
            }
        }

        void AddOutput(string msg, bool isHighline = false)
        {
            // Dispatcher.Invoke blocks the calling worker until the UI thread has appended the
            // line at Background priority, so messages keep their order.
            Dispatcher.Invoke(new Action(() =>
            {
                if (isHighline)
                {
                    paragraph.Inlines.Add(new System.Windows.Documents.Run(msg + "\r\n") { Foreground = System.Windows.Media.Brushes.Red });
                }
                else
                {
                    paragraph.Inlines.Add(msg + "\r\n");
                }
                output.ScrollToEnd();
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        void SetProgressText(string msg)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                progressText.Content = msg;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        void SetProgress(double progress)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                progressBar.Value = progress;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Only sets the shared flag; the run stops at the next point that checks it, and
            // Run_Click's finally block restores the buttons.
            cancellationToken.IsCancellationRequested = true;
            SetProgressText("正在取消，请稍侯……");
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Refuses every close request, including the title-bar button, while a run is in
            // progress.
            if (isRunning)
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
        }

        void GetConnection_Click(object sender, RoutedEventArgs e)
        {
            // Reloads all connection settings into the grid. The selected rows then supply the
            // database names in GetSelectionResult.
            this.SettingItems = AppRuntime.Service.Resolve<DbSettingItemController>().GetAll();

            grid.ItemsSource = SettingItems;
        }

        void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.grid.SelectAll();
        }

        public MigratingOptions GetSelectionResult()
        {
            // Unchecked or indeterminate checkboxes count as false, and Databases holds the Name
            // of each selected grid row.
            return new MigratingOptions()
            {
                ReserveHistory = cbReserveHistory.IsChecked.GetValueOrDefault(),
                RefreshComments = cbRefreshComments.IsChecked.GetValueOrDefault(),
                Databases = grid.SelectedItems.Cast<DbSettingItem>().Select(s => s.Name).ToArray(),
                InitMetadata = cbInitMetadata.IsChecked.GetValueOrDefault(),
                LogDetails = cbOutput.IsChecked.GetValueOrDefault()
            };
        }

        /// <summary>
        /// Accumulates SQL text across all databases of one run. Both strings start as null and are
        /// built by concatenation.
        /// </summary>
        class MigrationResult
        {
            public string SqlSuccess { get; set; }
            public string SqlFaild { get; set; }
        }
    }
}
