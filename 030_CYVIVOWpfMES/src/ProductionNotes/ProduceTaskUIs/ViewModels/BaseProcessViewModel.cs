/*
 * Holds the state behind one production process screen, built around a silk work-order production
 * note. Init stores that note and sets default layout values. It then runs the subclass hooks on
 * the WPF UI thread, which fill the note's name/value rows, the spin plate list and any inventory
 * data. FreshCommand reloads the same note by its Id behind a wait dialog and runs Init again.
 * Every other command property builds a fresh command object each time it is read.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Serialization;
using CYVIVO.Resources;
using System.Collections.ObjectModel;
using CYVIVO.MES.ProductionNotes.Silks;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels
{
    [Serializable, RootEntity]
    public abstract class BaseProcessViewModel : ViewModel
    {
        #region Properties

        /// <summary>
        /// Each registered Property keeps its value in the base ViewModel's property store rather
        /// than a field, and the instance property only forwards to GetProperty/SetProperty; the
        /// other properties below follow the same pattern.
        /// </summary>
        [Label("生产通知单字段列数")]
        public static readonly Property<int> InfoFieldColumnsProperty =
            P<BaseProcessViewModel>.Register(e => e.InfoFieldColumns);
        /// <summary>
        /// Init treats 0 as unset and replaces it with 4, so a non-zero column count set before
        /// Init is kept.
        /// </summary>
        public int InfoFieldColumns
        {
            get { return GetProperty(InfoFieldColumnsProperty); }
            set { SetProperty(InfoFieldColumnsProperty, value); }
        }


        [Label("当前时间标题")]
        public static readonly Property<string> CurrentTimeTitleProperty =
            P<BaseProcessViewModel>.Register(e => e.CurrentTimeTitle);
        /// <summary>
        /// Init overwrites this on every call with the current local date, formatted as
        /// year-month-day.
        /// </summary>
        public string CurrentTimeTitle
        {
            get { return GetProperty(CurrentTimeTitleProperty); }
            set { SetProperty(CurrentTimeTitleProperty, value); }
        }

        [Label("草丝生产通知单关系")]
        public static readonly Property<SilkWOProdNote> SilkWOProdNoteProperty =
            P<BaseProcessViewModel>.Register(e => e.SilkWOProdNote);
        /// <summary>
        /// Set by Init; FreshCommand reads its Id, so Init must have stored a non-null note before
        /// a refresh runs, or the refresh throws a NullReferenceException.
        /// </summary>
        public SilkWOProdNote SilkWOProdNote
        {
            get { return GetProperty(SilkWOProdNoteProperty); }
            set { SetProperty(SilkWOProdNoteProperty, value); }
        }

        [Label("生产通知单属性列表")]
        public static readonly Property<ObservableCollection<ProdNoteProperty>> ProdNotePropertysProperty =
            P<BaseProcessViewModel>.Register(e => e.ProdNotePropertys);
        /// <summary>
        /// Expected to be filled by the subclass in InitProdNotePropertys, which Init calls after
        /// storing SilkWOProdNote.
        /// </summary>
        public ObservableCollection<ProdNoteProperty> ProdNotePropertys
        {
            get { return GetProperty(ProdNotePropertysProperty); }
            set { SetProperty(ProdNotePropertysProperty, value); }
        }
        [Label("通知单扩展信息是否显示")]
        public static readonly Property<bool> IsExtraVisibleProperty =
           P<BaseProcessViewModel>.Register(e => e.IsExtraVisible);
        public bool IsExtraVisible
        {
            get { return GetProperty(IsExtraVisibleProperty); }
            set { SetProperty(IsExtraVisibleProperty, value); }
        }

        [Label("扩展信息")]
        public static readonly Property<ObservableCollection<ProdNoteProperty>> ExtraInfosProperty =
            P<BaseProcessViewModel>.Register(e => e.ExtraInfos);
        public ObservableCollection<ProdNoteProperty> ExtraInfos
        {
            get { return GetProperty(ExtraInfosProperty); }
            set { SetProperty(ExtraInfosProperty, value); }
        }
        [Label("是否标题置顶显示")]
        public static readonly Property<bool> IsTitleTopVisibleProperty =
           P<BaseProcessViewModel>.Register(e => e.IsTitleTopVisible);
        public bool IsTitleTopVisible
        {
            get { return GetProperty(IsTitleTopVisibleProperty); }
            set { SetProperty(IsTitleTopVisibleProperty, value); }
        }

        [Label("喷丝板超期")]
        public static readonly Property<string> SpinPlateOverProperty =
            P<BaseProcessViewModel>.Register(e => e.SpinPlateOver);
        public string SpinPlateOver
        {
            get { return GetProperty(SpinPlateOverProperty); }
            set { SetProperty(SpinPlateOverProperty, value); }
        }

        [Label("是否标题置左显示")]
        public static readonly Property<bool> IsTitleLeftVisibleProperty =
           P<BaseProcessViewModel>.Register(e => e.IsTitleLeftVisible);
        public bool IsTitleLeftVisible
        {
            get { return GetProperty(IsTitleLeftVisibleProperty); }
            set { SetProperty(IsTitleLeftVisibleProperty, value); }
        }
        [Label("喷丝板列表")]
        public static readonly Property<ObservableCollection<ProductSpinPlate>> ProductSpinPlatesProperty =
            P<BaseProcessViewModel>.Register(e => e.ProductSpinPlates);
        /// <summary>
        /// Filled by the subclass in InitProductSpinPlates; SelProductSpinPlate holds the user's
        /// current pick from it.
        /// </summary>
        public ObservableCollection<ProductSpinPlate> ProductSpinPlates
        {
            get { return GetProperty(ProductSpinPlatesProperty); }
            set { SetProperty(ProductSpinPlatesProperty, value); }
        }

        [Label("选中的喷丝板")]
        public static readonly Property<ProductSpinPlate> SelProductSpinPlateProperty =
            P<BaseProcessViewModel>.Register(e => e.SelProductSpinPlate);
        public ProductSpinPlate SelProductSpinPlate
        {
            get { return GetProperty(SelProductSpinPlateProperty); }
            set { SetProperty(SelProductSpinPlateProperty, value); }
        }
        [Label("控件类型")]
        public static readonly Property<Type> UserCtlTypeProperty =
            P<BaseProcessViewModel>.Register(e => e.UserCtlType);
        public Type UserCtlType
        {
            get { return GetProperty(UserCtlTypeProperty); }
            set { SetProperty(UserCtlTypeProperty, value); }
        }
    
        /// <summary>
        /// Runs first among the Init hooks, on the UI thread, after SilkWOProdNote is already set,
        /// so an override can read the note.
        /// </summary>
        public abstract void InitProdNotePropertys();
        #endregion

        #region Commands
        /// <summary>
        /// 返回首页命令
        /// </summary>
        public ICommand ReturnProduceTaskViewCommand
        {
            get
            {
                // The getter builds a new command instance on every read, so no command state
                // carries over between reads; the same holds for each command property below.
                return new ReturnProduceTaskViewCommand();
            }
        }
        //换喷丝板
        public ICommand ReplaceSpinPlateCommand
        {
            get
            {
                return new ReplaceSpinPlateCommand();
            }
        }
        //投料
        public ICommand ProductBatchRecipeCommand
        {
            get
            {
                return new ProductBatchRecipeCommand();
            }
        }
        //生产批投用
        public ICommand ProductBatchCraftCommand
        {
            get
            {
                return new ProductBatchCraftCommand();
            }
        }
        //上料采集
        public ICommand LoadingCollectionCommand
        {
            get
            {
                return new LoadingCollectionCommand();
            }
        }
        //开始
        public ICommand StartCommand
        {
            get
            {
                return new StartCommand();
            }
        }
        //暂停
        public ICommand SuspendCommand
        {
            get
            {
                return new SuspendCommand();
            }
        }
        //完成
        public ICommand FinishCommand
        {
            get
            {
                return new FinishCommand();
            }
        }
        //确认使用说明书
        public ICommand ViewSopCommand
        {
            get
            {
                return new ViewSopCommand();
            }
        }
        //首件确认
        public ICommand InstallConfirmCommand
        {
            get
            {
                return new InstallConfirmCommand();
            }
        }
        //首件报检
        public ICommand GenerateFirstInspBillCommand
        {
            get
            {
                return new GenerateFirstInspBillCommand();
            }
        }
        //报产量
        public ICommand ProductReportCommand
        {
            get
            {
                return new ProductReportCommand();
            }
        }
        //物料返回
        public ICommand MaterialReturnCommand
        {
            get
            {
                return new MaterialReturnCommand();
            }
        }
        //补录产量
        public ICommand ManualReportCommand
        {
            get
            {
                return new ManualReportCommand();
            }
        }
        //报工时-主板
        public ICommand WorkhourReportCommand
        {
            get
            {
                return new WorkhourReportCommand();
            }
        }
        //首件确认
        public ICommand FirstArticleConfirmCommand
        {
            get
            {
                return new FirstArticleConfirmCommand();
            }
        }

        public ICommand AppointDieHeadCommand
        {
            get
            {
                return new AppointDieHeadCommand();
            }
        }

        public ICommand PlDistrPRTReportCommand
        {
            get
            {
                return new PlDistrPRTReportCommand();
            }
        }
        public ICommand AndonNewManageCommand
        {
            get
            {
                return new AndonNewManageCommand();
            }
        }
        //巡检报检
        public ICommand PatrolInspBillCommand
        {
            get
            {
                return new PatrolInspBillCommand();
            }
        }
        //报工-厂务
        public ICommand ReportInfoCommand
        {
            get
            {
                return new ReportInfoCommand();
            }
        }
        //查看生产通知单涉及附件
        public ICommand ViewProdNoteFilesCommand
        {
            get
            {
                return new ViewProdNoteFilesCommand();
            }
        }

        public ICommand FreshCommand
        {
            get
            {
                // Returns a new delegate command each time; executing it ignores the parameter and
                // reloads the current note.
                return new Wpf.MES.ProductionNotes.Commands.CommandBase((param) =>
                {
                    ActionParam action = new ActionParam()
                    {
                        Tips = "正在刷新数据".L10N(),
                        Action = () =>
                        {
                            // Fetches the note again by its existing Id, eager-loading the view
                            // properties, and hands it to Init, which replaces SilkWOProdNote and
                            // rebuilds the lists through the hooks.
                            Init(SilkWOProdNote.Id.GetById<SilkWOProdNote>(new EagerLoadOptions().LoadWithViewProperty()));
                        },
                    };
                    // Runs the single reload action under a wait dialog with an empty title,
                    // showing the localized tip while the action runs.
                    WaitDialogHelper.RunWaitDialog(String.Empty, new ActionParam[] { action });
                });
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Used for the first load and for each refresh. The order matters: defaults, then the
        /// note, then the hooks, because the hooks read SilkWOProdNote.
        /// </summary>
        public void Init(SilkWOProdNote selectData)
        {
            // 0 is the default int value, so only an unset column count gets the default of 4.
            if (InfoFieldColumns == 0)
            {
                InfoFieldColumns = 4;
            }
            CurrentTimeTitle = DateTime.Now.ToString("yyyy-MM-dd");
            SilkWOProdNote = selectData;
            // Dispatcher.Invoke runs the hooks synchronously on the application's UI thread, so
            // Init returns only after they finish. This way the collections they assign are built
            // on the UI thread even when Init is called from another thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                InitProdNotePropertys();
                // Runs after InitProdNotePropertys and before InitSilkInventorys, inside the same
                // dispatcher call.
                InitProductSpinPlates();
                //此方法重载
                InitSilkInventorys();
            });
        }

        /// <summary>
        /// Second Init hook; it can rely on SilkWOProdNote being set and the note's property rows
        /// already built.
        /// </summary>
        public abstract void InitProductSpinPlates();

        /// <summary>
        /// Last Init hook. It does nothing by default, so subclasses without inventory data need
        /// not override it.
        /// </summary>
        public virtual void InitSilkInventorys()
        {

        }

        /// <summary>
        /// A plain auto-property, not a registered managed property, so it bypasses
        /// GetProperty/SetProperty. Init does not set it.
        /// </summary>
        public Workstation Workstation { get; set; }
        #endregion

    }
}
