/*
 * Provides the base view model for WIP work-cell screens. It holds the operator's workstation
 * selection of employee, resource, process and station, and restores and saves it in user settings
 * keyed by the concrete view model type. It also checks the selection against the employee's
 * permissions and process skills. Subclasses call InitWorkstation or InitWorkstationByBarcodeType,
 * then react through the EmployeeChanged, ResourceChanged, ProcessChanged and StationChanged
 * hooks, which the property-change handler raises as the selection is edited. GetWorkcell caches a
 * validated Workcell until the next workstation change clears it, and helpers run work on the UI
 * thread, show errors and display wait dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WIP;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Stations;
using CYVIVO.View;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Controls;
using CYVIVO.Wpf.Controls.WaitProgress;
using DevExpress.Xpf.Editors;
using CYVIVO.Core.Barcodes;
using CYVIVO.Threading;

namespace CYVIVO.Wpf.MES.WIP
{
    [CYVIVO.RootEntity]
    [Serializable]
    public class WorkCellViewModel : CYVIVO.Domain.ViewModel, IFocusTrigger
    {
        /// <summary>
        /// Read through Workstation, which creates the instance on first access.
        /// </summary>
        public Workstation _workstation;

        /// <summary>
        /// Set while the handler itself clears Process or Station, so the nested change events
        /// raised by those assignments can skip WorkstationChanged; a nested Process event resets
        /// it to false before it returns.
        /// </summary>
        private bool isWorkstationPropertyChanging;
        /// <summary>
        /// Built by GetWorkcell and cleared by WorkstationChanged, so the next GetWorkcell call
        /// rebuilds it from the current selection.
        /// </summary>
        private Workcell _workcell;
        #region
        public event EventHandler Focused;
        /// <summary>
        /// Raises Focused with empty arguments; nothing happens when no view has subscribed.
        /// </summary>
        public void FocuseBarcode()
        {
            if (Focused != null)
                Focused(this, EventArgs.Empty);
        }
        #endregion
        /// <summary>
        /// A thread-pool task posts the action to the main thread, so the caller returns at once
        /// and the action runs later on the UI thread. Exceptions from the action, or from posting
        /// it, are shown through ShowError(Exception) rather than thrown.
        /// </summary>
        protected void AsyncExecute(Action action)
        {
            Task.Run(AsyncHelper.WithCurrentThreadContext(() =>
            {
                    try
                    {
                        // make sure invoke in property thread
                        ClientRuntime.MainThread.InvokeAsync(() =>
                        {
                            try
                            {
                                action();
                            }
                            catch (Exception ex)
                            {
                                ShowError(ex);
                            }
                        });

                    }
                    catch (Exception ex)
                    {
                        ShowError(ex);
                    }
                }));
        }

        /// <summary>
        /// Empty virtual hooks for subclasses; this class never calls Onload, OnClose or Reset
        /// itself.
        /// </summary>
        public virtual void Onload()
        {

        }
        public virtual void OnClose()
        {
        }
        public virtual void Reset()
        {
           
        }
        public Workstation Workstation
        {
            get
            {
                return _workstation ?? (_workstation = new Workstation());
            }
        }
        /// <summary>
        /// Adds the process types and the signed-in user, then tries to restore the saved
        /// selection. If that fails, the operator picks one through WorkstationSelector, the
        /// employee hook runs and the result is saved. The change handler is attached only after
        /// this, so restoring or picking raises no WorkstationChanged. Broken validation rules are
        /// shown, not thrown.
        /// </summary>
        public virtual void InitWorkstation(params ProcessType[] processTypes)
        {
            Workstation.ProcessTypes.AddRange(processTypes);
            Workstation.EmployeeId = AppRuntime.IdentityId;
            if (!LoadWorkstation())
            {
                WorkstationSelector.SelectOperation(Workstation);

                EmployeeChanged(Workstation.Employee);
                SaveWorkstation();
            }
            Workstation.PropertyChanged += OnWorkstationPropertyChanged;

            BrokenRulesCollection brokenRules = Validator.Validate(Workstation);
            if (brokenRules.Count > 0)
            {
                ShowError(brokenRules.ToString());
            }
        }
        /// <summary>
        /// Works like InitWorkstation but also records the barcode types the workstation accepts.
        /// </summary>
        public virtual void InitWorkstationByBarcodeType(List<BarcodeType> barcodeType, params ProcessType[] processTypes)
        {
            Workstation.ProcessTypes.AddRange(processTypes);
            Workstation.BarcodeTypes.AddRange(barcodeType);
            Workstation.EmployeeId = AppRuntime.IdentityId;
            if (!LoadWorkstation())
            {
                WorkstationSelector.SelectOperation(Workstation);

                EmployeeChanged(Workstation.Employee);
                SaveWorkstation();
            }
            Workstation.PropertyChanged += OnWorkstationPropertyChanged;

            BrokenRulesCollection brokenRules = Validator.Validate(Workstation);
            if (brokenRules.Count > 0)
            {
                ShowError(brokenRules.ToString());
            }
        }

        void OnWorkstationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Id-only changes return here without calling WorkstationChanged; the handling below
            // keys on the entity property names.
            if (e.PropertyName == "EmployeeId" ||
                e.PropertyName == "ResourceId" ||
                e.PropertyName == "ProcessId" ||
                e.PropertyName == "StationId")
                return;
            if (e.PropertyName == "Employee")
            {
                if (Workstation.Employee != null)
                {
                    // The current selection stays only when resource, process and station are all
                    // set, the employee may use that combination and has the process skill.
                    // Otherwise process and station are cleared and the operator picks again.
                    if (Workstation.ResourceId.HasValue && Workstation.ProcessId.HasValue && Workstation.StationId.HasValue 
                        && CheckUserWorkStation(Workstation.EmployeeId.Value, Workstation.ResourceId.Value, Workstation.ProcessId.Value, Workstation.StationId.Value)
                        && AppRuntime.Service.Resolve<ProcessController>().IsEmpHasProcessSkill(Workstation.ProcessId.Value, Workstation.EmployeeId.Value))
                    {

                    }
                    else
                    {
                        isWorkstationPropertyChanging = true;
                        Workstation.Process = null;
                        Workstation.Station = null;

                        isWorkstationPropertyChanging = false;
                        WorkstationSelector.SelectOperation(Workstation);
                    }
                }
                this.EmployeeChanged(Workstation.Employee);
            }
            // A new resource clears the process before the resource hook runs.
            if (e.PropertyName == "Resource")
            {
                isWorkstationPropertyChanging = true;
                Workstation.Process = null;
                isWorkstationPropertyChanging = false;
                this.ResourceChanged(Workstation.Resource);
            }
            if (e.PropertyName == "Process")
            {
             
                // The station is cleared because a station must list the chosen process (see
                // CheckUserWorkStation). A missing skill only shows a message and does not undo
                // the choice.
                if (Workstation.Station != null || Workstation.Process != null)
                {
                    isWorkstationPropertyChanging = true;
                    Workstation.Station = null;
                    if (Workstation.ProcessId.HasValue && AppRuntime.Service.Resolve<ProcessController>().IsEmpHasProcessSkill(Workstation.ProcessId.Value, Workstation.EmployeeId.Value)==false)
                    {
                        ClientRuntime.MessageService.ShowError("您没有获得工序【{0}】需要的技能，请重新选择工序".L10nFormat(Workstation.Process.Name));
                    }
                    isWorkstationPropertyChanging = false;
                    this.ProcessChanged(Workstation.Process);
                }
            }

            if (e.PropertyName == "Station")
                this.StationChanged(Workstation.Station);

            // Any change not made inside this handler's own clearing drops the cached workcell and
            // saves the selection.
            if (!isWorkstationPropertyChanging)
                this.WorkstationChanged();
        }

        protected virtual void WorkstationChanged()
        {
            _workcell = null;
            SaveWorkstation();
           
        }
        /// <summary>
        /// Keeps every screen's selection in one JSON dictionary in the Workcell user setting,
        /// keyed by this view model's qualified type name, so each screen type keeps its own entry.
        /// Missing ids are saved as 0, which LoadWorkstation treats as no usable saved selection.
        /// </summary>
        private void SaveWorkstation()
        {
            if (Workstation == null)
                throw new PlatformException("工作单元未初始化".L10N());

            Workcell cell = new Workcell
            {
                EmployeeId = this.Workstation.EmployeeId.GetValueOrDefault(),
                ResourceId = this.Workstation.ResourceId.GetValueOrDefault(),
                ProcessId = this.Workstation.ProcessId.GetValueOrDefault(),
                StationId = this.Workstation.StationId.GetValueOrDefault(),

            };
            string workcells = Properties.Settings.Default.Workcell;
         
            Dictionary<string, Workcell> detal = null;
            if (workcells.IsNotEmpty())
                detal = JsonConvert.DeserializeObject<Dictionary<string, Workcell>>(workcells);

            if (detal == null)
            {
                detal = new Dictionary<string, Workcell>();
            }
            // Entries for other types are kept; only this type's key is replaced.
            string type = GetType().GetQualifiedName();
            detal[type] = cell;
            Properties.Settings.Default.Workcell = JsonConvert.SerializeObject(detal);
            Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Restores this type's saved selection and returns true only when it fully applies. It
        /// returns false when nothing is saved, any of resource, process or station is 0, the user
        /// no longer holds that combination, or the user lacks the process skill. EmployeeId,
        /// ResourceId and ProcessId are set before the skill check, so a false return after it
        /// leaves them filled in.
        /// </summary>
        private bool LoadWorkstation()
        {
            var state = Properties.Settings.Default.Workcell;
            if (state.IsNotEmpty())
            {
                Dictionary<string, Workcell> detal = JsonConvert.DeserializeObject<Dictionary<string, Workcell>>(state);
                string type = GetType().GetQualifiedName();
                if (detal.ContainsKey(type))
                {
                    Workcell cell = detal[type];
                    if (cell.ResourceId == 0 || cell.StationId == 0 || cell.ProcessId == 0)
                        return false;
                    if (CheckUserWorkStation(AppRuntime.IdentityId, cell.ResourceId, cell.ProcessId, cell.StationId) == false)
                        return false;
                    // Uses the signed-in identity rather than the saved EmployeeId, so the saved
                    // ids are checked against the current user.
                    Workstation.EmployeeId = AppRuntime.IdentityId;
                    Workstation.ResourceId = cell.ResourceId;
                    Workstation.ProcessId = cell.ProcessId;
                    if (Workstation.ProcessId != null && AppRuntime.Service.Resolve<ProcessController>()
                        .IsEmpHasProcessSkill(this.Workstation.ProcessId.Value,
                        this.Workstation.EmployeeId.Value) == false)
                    {
                        return false;
                    }
                    Workstation.StationId = cell.StationId;
                    // Hooks run in the order employee, resource, station, process, called directly
                    // because no change handler is attached yet.
                    EmployeeChanged(Workstation.Employee);
                    ResourceChanged(Workstation.Resource);
                    StationChanged(Workstation.Station);
                    ProcessChanged(Workstation.Process);
                    return true;
                }
                
            }
            return false;

        }

        /// <summary>
        /// A combination is valid only when the user holds the resource and is assigned the
        /// process, and the station exists, lists that process and belongs to that resource.
        /// Example: station 5 on resource 2 listing processes 7 and 8 accepts resource 2 with
        /// process 7, but rejects resource 3 with process 7, or resource 2 with process 9.
        /// </summary>
        private bool CheckUserWorkStation(double userId,double resourceId,double processId,double stationId)
        {
            EmployeeController employeeCtrl = AppRuntime.Service.Resolve<EmployeeController>();
            if (!employeeCtrl.UserHasResource(userId, resourceId))
            {
                return false;
            }
            ProcessController processCtrl = AppRuntime.Service.Resolve<ProcessController>();
            if (!processCtrl.EmployeeHasProcess(userId, processId))
            {
                return false;
            }
            StationController stationCtrl = AppRuntime.Service.Resolve<StationController>();
            Station station = stationCtrl.GetStation(stationId);
            if (station == null)
            {
                return false;
            }

            var List = station.StationProcessList.Select(p => p.ProcessId).ToList();
            if (!List.Contains(processId) || station.ResourceId != resourceId)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the workcell once per selection and reads the ids with .Value only after
        /// validation passes; broken rules throw ValidationException. On a rebuild ProcessChanged
        /// runs again for the current process.
        /// </summary>
        public Workcell GetWorkcell()
        {
            if (_workcell == null)
            {
                BrokenRulesCollection brokenRules = Validator.Validate(this.Workstation);
                if (brokenRules.Count > 0)
                    throw new Domain.Validation.ValidationException(brokenRules.ToString());
                _workcell = new Workcell();
                _workcell.EmployeeId = this.Workstation.EmployeeId.Value;
                _workcell.ProcessId = this.Workstation.ProcessId.Value;
                _workcell.StationId = this.Workstation.StationId.Value;
                _workcell.ResourceId = this.Workstation.ResourceId.Value;
                this.ProcessChanged(Workstation.Process);
            }
            return _workcell;
        }
        /// <summary>
        /// Empty by default; subclasses override these to react when part of the selection changes.
        /// </summary>
        protected virtual void EmployeeChanged(Employee employee)
        {

        }

        protected virtual void ResourceChanged(WipResource resource)
        {
            
        }
        protected virtual void ProcessChanged(Process process)
        {
           
        }
        protected virtual void StationChanged(Station station)
        {
          
        }

        /// <summary>
        /// Removes CRLF pairs so a multi-line message shows as one line; a null message shows
        /// nothing.
        /// </summary>
        public virtual void ShowError(string error)
        {
            if (error == null)
                return;
            ClientRuntime.MessageService.ShowError(error.Replace("\r\n", string.Empty));
        }

        /// <summary>
        /// When the innermost base exception is a ValidationException, its message goes through the
        /// message service; any other exception goes to Alert.
        /// </summary>
        public virtual void ShowError(Exception exc)
        {
            var dexc = exc.GetBaseException() as Domain.Validation.ValidationException;
            if (dexc != null)
            {
                this.ShowError(dexc.Message.Display());
            }
            else
            {
                exc.Alert();
            }
        }

        /// <summary>
        /// Shows a non-modal wait window on the UI thread, runs the callback synchronously there
        /// with that window, then closes it. An exception from the callback is reported through
        /// Alert instead of thrown.
        /// </summary>
        protected void ShowLoading(Action<WaitDialog> callback)
        {

            Application.Current.Dispatcher.Invoke(() =>
            {
                var win = new WaitDialog
                {
                    Width = 200,
                    Height = 100,
                    WindowStyle = System.Windows.WindowStyle.None,
                    AllowsTransparency = true,
                    Background = Brushes.White,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Topmost = true,
                    ShowInTaskbar = false,
                    Text = string.Empty,
                    SizeToContent = SizeToContent.Manual,//内容不变
                    ResizeMode = ResizeMode.NoResize,   //窗体大小不能手动更改
                 
                };

                // Clears the border and margin of the window's content only when that content is a
                // Control.
                var c = win.Content as System.Windows.Controls.Control;
                if (c != null)
                {
                    c.BorderThickness = new Thickness(0);
                    c.BorderBrush = Brushes.Transparent;
                    c.Margin = new Thickness(0);
                }

                var progress = win.GetLogicalChild<ProgressBarEdit>();
                if (progress != null)
                {
                    progress.StyleSettings = new ProgressBarMarqueeStyleSettings();
                    // NaN width with Stretch lets the bar fill the window width, less the 20-unit
                    // margin.
                    progress.Width = double.NaN;
                    progress.Height =  20;
                    progress.HorizontalAlignment =  HorizontalAlignment.Stretch;
                    progress.VerticalAlignment = VerticalAlignment.Center;
                    progress.Margin = new Thickness(20);
                }
                win.Show();
                try
                {
                    callback(win);
                }
                catch (Exception exc)
                {
                    win.Close();
                    exc.Alert();
                }
                finally
                {
                    win.Close();
                }
            });
        }

        /// <summary>
        /// Show a loading dialog while the work is running. 
        /// </summary>
        /// <param name="work">The work should do in background.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="work"/> is <c>null</c>.</exception>
        public void ShowLoading(Action work)
        {
            if (work == null)
                throw new ArgumentNullException("work");

            Task backgroundTask = null;
            Exception workException = null;

            // make sure invoke in property thread
            Application.Current.Dispatcher.Invoke(() =>
            {
                var win = new WaitDialog
                {
                    Width = 300,
                    Height = 120,
                    WindowStyle = System.Windows.WindowStyle.None,
                    AllowsTransparency = true,
                    Background = Brushes.White,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Topmost = true,
                    ShowInTaskbar = false,
                    Text = string.Empty,
                    SizeToContent = SizeToContent.Manual,
                    ResizeMode = ResizeMode.NoResize,
                };
                var progress = win.GetLogicalChild<ProgressBarEdit>();
                if (progress != null)
                {
                    progress.StyleSettings = new ProgressBarMarqueeStyleSettings();
                    progress.Width = double.NaN;
                    progress.Height = 20;
                    progress.HorizontalAlignment = HorizontalAlignment.Stretch;
                    progress.VerticalAlignment = VerticalAlignment.Center;
                    progress.Margin = new Thickness(20);
                }

                // The work runs on the thread pool while ShowDialog below blocks inside this
                // dispatcher call, in a nested message loop. The continuation closes the window
                // through BeginInvoke once the work ends, whether it succeeded or failed.
                backgroundTask = Task.Run(work);
                backgroundTask.ContinueWith((t) =>
                {
                    // A faulted task's exception is kept here so it can be rethrown after the
                    // dialog returns.
                    if (t.Exception != null)
                    {
                        workException = UnwrapException(t.Exception);
                    }

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Closes the window only if it is still visible.
                        if (win.IsVisible)
                            win.Close();
                    }));
                }, TaskScheduler.Default);

                win.ShowDialog();
            });

            try
            {
                // Wait rethrows a failure wrapped in AggregateException; unwrapping it lets
                // callers see the exception the work threw.
                backgroundTask.Wait();
            }
            catch (AggregateException exc)
            {
                throw UnwrapException(exc);
            }

            if (workException != null)
            {
                throw workException;
            }
        }

        /// <summary>
        /// Removes layers of AggregateException that hold a single inner exception, and returns an
        /// aggregate with several inner exceptions flattened. Example: an aggregate wrapping an
        /// aggregate that wraps an InvalidOperationException yields the InvalidOperationException,
        /// while an aggregate of A and B yields a flattened aggregate of A and B.
        /// </summary>
        private static Exception UnwrapException(Exception exception)
        {
            var exc = exception;

            while (true)
            {
                var aggregateException = exc as AggregateException;
                if (aggregateException == null)
                {
                    break;
                }

                if (aggregateException.InnerExceptions.Count == 1)
                    exc = aggregateException.InnerExceptions[0];
                else
                    return aggregateException.Flatten();

            }
            return exc;
        }
    }
}
