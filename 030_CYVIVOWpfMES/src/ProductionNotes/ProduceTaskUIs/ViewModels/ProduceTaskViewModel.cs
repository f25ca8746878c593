/*
 * Drives the production task main screen. For the selected machine and process it loads production
 * note and work order relationships from SilkWorkOrderController, four per page, numbers them, and
 * picks a 1×1, 1×2 or 2×2 grid from how many came back. The machine and process come from a
 * workstation kept in user settings as JSON, one entry per view model type. InitWorkstation
 * restores that workstation or asks the user through ProdNoteWorkstationSelector, and
 * SaveWorkstation writes it back and copies its ids into ProcessId and MachineId. Those changes
 * pass through OnPropertyChanged, which resets the page on a machine change and sets Visibility
 * from the process name.
 */
using Newtonsoft.Json;
using CYVIVO.Core.Processs;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes.Silks.ViewModels;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WIP;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.Properties;
using CYVIVO.Wpf.MES.WIP;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CYVIVO.MES.ProductionNotes.Silks;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels
{
    /// <summary>
    /// 生产任务视图模型
    /// </summary>
    [RootEntity]
    [Label("生产任务")]
    [Serializable]
    public class ProduceTaskViewModel : BaseMainViewModel
    {
        #region ManagedProperty
        /// <summary>
        /// 当前时间标题
        /// </summary>
        [Label("当前时间标题")]
        public static readonly Property<string> CurrentTimeTitleProperty = P<ProduceTaskViewModel>.Register(e => e.CurrentTimeTitle);

        /// <summary>
        /// 当前页数
        /// </summary>
        [Label("当前页")]
        public static readonly Property<int> CurrentPageProperty = P<ProduceTaskViewModel>.Register(e => e.CurrentPage);

        /// <summary>
        /// 列表行数
        /// </summary>
        [Label("列表行数")]
        public static readonly Property<int> RowCountProperty = P<ProduceTaskViewModel>.Register(e => e.RowCount);

        /// <summary>
        /// 列表列数
        /// </summary>
        [Label("列表列数")]
        public static readonly Property<int> ColumnCountProperty = P<ProduceTaskViewModel>.Register(e => e.ColumnCount);

        /// <summary>
        /// 是否第一页
        /// </summary>
        [Label("是否第一页")]
        public static readonly Property<bool> IsFirstPageEnabledProperty = P<ProduceTaskViewModel>.Register(e => e.IsFirstPageEnabled);

        /// <summary>
        /// 是否最后一页
        /// </summary>
        [Label("是否最后一页")]
        public static readonly Property<bool> IsLastPageEnabledProperty = P<ProduceTaskViewModel>.Register(e => e.IsLastPageEnabled);

        /// <summary>
        /// 可视
        /// </summary>
        [Label("可视")]
        public static readonly Property<Visibility> VisibilityProperty = P<ProduceTaskViewModel>.Register
            (e => e.Visibility);
        /// <summary>
        /// Process names for which Visibility becomes Visible. OnPropertyChanged reads it whenever
        /// ProcessId changes.
        /// </summary>
        private List<string> LawnProcessNames;

        /// <summary>
        /// 草丝生产通知单关系列表
        /// </summary>
        [Label("草丝生产通知单关系列表")]
        public static readonly Property<ObservableCollection<SilkWOProdNote>> SilkWOProdNoteItemsProperty =
            P<ProduceTaskViewModel>.Register(e => e.SilkWOProdNoteItems);

        #endregion

        /// <summary>
        /// 当前时间标题
        /// </summary>
        public string CurrentTimeTitle
        {
            get { return GetProperty(CurrentTimeTitleProperty); }
            set { this.SetProperty(CurrentTimeTitleProperty, value); }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage
        {
            get { return GetProperty(CurrentPageProperty); }
            set { this.SetProperty(CurrentPageProperty, value); }
        }

        /// <summary>
        /// 列表行数
        /// </summary>
        public int RowCount
        {
            get { return GetProperty(RowCountProperty); }
            set { this.SetProperty(RowCountProperty, value); }
        }

        /// <summary>
        /// 列表列数
        /// </summary>
        public int ColumnCount
        {
            get { return GetProperty(ColumnCountProperty); }
            set { this.SetProperty(ColumnCountProperty, value); }
        }
        public bool IsFirstPageEnabled
        {
            get { return GetProperty(IsFirstPageEnabledProperty); }
            set { SetProperty(IsFirstPageEnabledProperty, value); }
        }

        public bool IsLastPageEnabled
        {
            get { return GetProperty(IsLastPageEnabledProperty); }
            set { SetProperty(IsLastPageEnabledProperty, value); }
        }

        /// <summary>
        /// 可视
        /// </summary>
        public System.Windows.Visibility Visibility
        {
            get { return GetProperty(VisibilityProperty); }
            set { SetProperty(VisibilityProperty, value); }
        }

        /// <summary>
        /// 草丝生产通知单关系列表
        /// </summary>
        public ObservableCollection<SilkWOProdNote> SilkWOProdNoteItems
        {
            get { return GetProperty(SilkWOProdNoteItemsProperty); }
            set { SetProperty(SilkWOProdNoteItemsProperty, value); }
        }

        /// <summary>
        /// 获取上一页命令（按钮命令）
        /// </summary>
        public ICommand PreviousPageCommand
        {
            get
            {
                // CurrentPage changes before the reload because GetProduceTaskLoad reads it for
                // both the PagingInfo and the sequence numbers.
                return new CommandBase(param =>
                {
                    CurrentPage--;
                    GetProduceTaskLoad();
                });
            }
        }

        /// <summary>
        /// 获取下一页命令（按钮命令）
        /// </summary>
        public ICommand NextPageCommand
        {
            get
            {
                // The page number rises first, then GetProduceTaskLoad fetches that page and
                // recomputes both page flags.
                return new CommandBase(param =>
                {
                    CurrentPage++;
                    GetProduceTaskLoad();
                });
            }
        }

        /// <summary>
        /// 获取工序切换命令（按钮命令）
        /// </summary>
        public ICommand SelProcessCommand
        {
            get
            {
                // Lets the user pick a workstation and persists it, which also sets ProcessId and
                // MachineId, then reloads the list. If the machine changed, OnPropertyChanged has
                // already reset CurrentPage to 1 by the time the reload runs.
                return new CommandBase(param =>
                {
                    ProdNoteWorkstationSelector.SelectOperation(Workstation, null);
                    SaveWorkstation();
                    GetProduceTaskLoad();
                });
            }
        }

        /// <summary>
        /// 获取生产任务信息
        /// </summary>
        public void GetProduceTaskLoad()
        {
            var sworderController = AppRuntime.Service.Resolve<SilkWorkOrderController>();
            // The page size is fixed at 4 here, independent of RowCount and ColumnCount, which are
            // derived from the result afterwards. SilkWOProdNoteItems must already be assigned,
            // since it is cleared and filled in place.
            var pagingInfo = new PagingInfo(CurrentPage, 4, true);
            //序号
            var seqNo = (CurrentPage - 1) * 4 + 1;
            // Sequence numbers continue across pages: on page 3 the first row gets (3-1)*4+1 = 9
            // and the rest get 10 to 12. The list is cleared before the fetch, so it stays empty
            // if the fetch throws.
            SilkWOProdNoteItems.Clear();
            var sworders = sworderController.GetSilkWOProdNotes(MachineId, ProcessId, pagingInfo);
            sworders.ForEach(data =>
            {
                data.SeqNo = seqNo++;
                SilkWOProdNoteItems.Add(data);
            });
            // Layout comes from the row count: 0 to 2 rows give RowCount 1 and 3 or 4 give 2,
            // while ColumnCount is 2 once at least 2 rows exist (2/2 = 1). So 1 item gives 1×1, 2
            // gives 1×2, and 3 or 4 give 2×2.
            RowCount = SilkWOProdNoteItems.Count > 2 ? 2 : 1;
            ColumnCount = SilkWOProdNoteItems.Count / 2 >= 1 ? 2 : 1;
            if (sworders.TotalCount > 0)
            {
                // TotalCount covers all pages. For example, 9 notes / 4 = 2.25, rounded up to 3
                // pages, so on page 3 the next direction is disabled.
                var numTotalPages = Math.Ceiling((decimal)sworders.TotalCount / 4);
                IsFirstPageEnabled = CurrentPage > 1;
                IsLastPageEnabled = CurrentPage < numTotalPages;
            }
            else
            {
                // With no notes the page returns to 1 and both directions are off.
                CurrentPage = 1;
                IsFirstPageEnabled = false;
                IsLastPageEnabled = false;
            }
        }

        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            // Visibility follows the process name only when Process is set; otherwise it keeps its
            // last value.
            if (e.Property.Equals(ProcessIdProperty))
            {
                if (Process != null)
                {
                    if(LawnProcessNames.Contains(this.Process.Name))
                    {
                        Visibility = Visibility.Visible;
                    }
                    else
                    {
                        Visibility = Visibility.Collapsed;
                    }
                }
            }
            // A new machine starts from the first page. This runs before the base handler is
            // called.
            if (e.Property.Equals(MachineIdProperty))
            {
                CurrentPage = 1;
            }
            base.OnPropertyChanged(e);
        }


        private Workstation _workstation;

        /// <summary>
        /// Created lazily on first read, so this getter never returns null.
        /// </summary>
        public Workstation Workstation
        {
            get { return _workstation ?? (_workstation = new Workstation()); }
        }


        /// <summary>
        /// Adds the given process types to the workstation and stamps the current user, then tries
        /// the saved workstation. If none is usable, the user is prompted and the choice is saved.
        /// Either path sets ProcessId and MachineId, so this must run before GetProduceTaskLoad.
        /// </summary>
        public virtual void InitWorkstation(params Tech.Processs.ProcessType[] processTypes)
        {
            Workstation.ProcessTypes.AddRange(processTypes);
            Workstation.EmployeeId = AppRuntime.IdentityId;
            if (!LoadWorkstation())
            {
                ProdNoteWorkstationSelector.SelectOperation(Workstation, null);
                SaveWorkstation();
            }
        }

        private void SaveWorkstation()
        {
            if (Workstation == null) throw new PlatformException("工作单元未初始化".L10N());
           
            // Missing ids become 0 through GetValueOrDefault. LoadWorkstation treats a 0 resource
            // or process id as no saved workstation, so the user is prompted again next time.
            var workcell = new Workcell
            {
                EmployeeId = Workstation.EmployeeId.GetValueOrDefault(),
                ResourceId = Workstation.ResourceId.GetValueOrDefault(),
                ProcessId = Workstation.ProcessId.GetValueOrDefault(),
                StationId = Workstation.StationId.GetValueOrDefault()
            };
            var json = Properties.Settings.Default.Workcell;
            Dictionary<string, Workcell> workcells = null;
            // Entries saved for other view model types are read back and kept. Only this type's
            // entry, keyed by its qualified type name, is overwritten before the whole dictionary
            // is serialised and saved.
            if (json.IsNotEmpty()) workcells = JsonConvert.DeserializeObject<Dictionary<string, Workcell>>(json);
            if (workcells == null) workcells = new Dictionary<string, Workcell>();
            string key = this.GetType().GetQualifiedName();
            workcells[key] = workcell;
            Properties.Settings.Default.Workcell = JsonConvert.SerializeObject(workcells);
            Properties.Settings.Default.Save();
            // The ids are copied onto the view model after saving. Setting ProcessId and MachineId
            // runs OnPropertyChanged, which updates Visibility and resets CurrentPage.
            ProcessId = workcell.ProcessId;
            Process = Workstation.Process;
            MachineId = workcell.ResourceId;
            Machine = Workstation.Resource;
        }

        /// <summary>
        /// Returns true only when settings hold an entry for this type with nonzero resource and
        /// process ids that the current user still has rights to. In that case it fills Workstation
        /// and sets ProcessId and MachineId, but not the Process and Machine objects.
        /// </summary>
        private bool LoadWorkstation()
        {

            var json = Properties.Settings.Default.Workcell;
            if (json.IsNotEmpty())
            {
                var workcells = JsonConvert.DeserializeObject<Dictionary<string, Workcell>>(json);
                string key = this.GetType().GetQualifiedName();
                if (workcells.ContainsKey(key))
                {
                    var workcell = workcells[key];
                    if (workcell.ResourceId == 0 || workcell.ProcessId == 0)
                        return false;
                    if (!CheckUserWorkStation(AppRuntime.IdentityId, workcell.ResourceId, workcell.ProcessId))
                        return false;
                    Workstation.EmployeeId = AppRuntime.IdentityId;
                    Workstation.ResourceId = workcell.ResourceId;
                    Workstation.ProcessId = workcell.ProcessId;
                    Workstation.StationId = workcell.StationId;
                    ProcessId = workcell.ProcessId;
                    MachineId = workcell.ResourceId;

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks resource access first and only asks about the process if that passes; either
        /// refusal returns false.
        /// </summary>
        private bool CheckUserWorkStation(double userId, double resourceId, double processId)
        {
            var userController = AppRuntime.Service.Resolve<EmployeeController>();
            if (!userController.UserHasResource(userId, resourceId))
            {
                return false;
            }
            var processController = AppRuntime.Service.Resolve<ProcessController>();
            if (!processController.EmployeeHasProcess(userId, processId))
            {
                return false;
            }
            return true;
        }
    }
}
