/*
 * View model for the cost-center return screen. The user picks a process from a fixed set, a
 * fixture with its tare weight, a component item, an inbound type and a cost center, then submits,
 * which creates an item label on the server and prints it. The chosen process is kept between
 * sessions in Settings.Default.Process as JSON, keyed by the view model type's qualified name. The
 * constructor sets the default inbound type and restores the process, or asks for it, before
 * InitPropertys derives the work group and default cost center from that process. Changing the
 * inbound type clears the selected component, and a successful submit clears the weight and
 * component for the next entry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Newtonsoft.Json;
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Items.AuxWeights;
using CYVIVO.Items.ItemInbounds;
using CYVIVO.Items.ItemInbounds.Enums;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.MES.WIP;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.Properties;
using CYVIVO.Wpf.Workbench;

namespace CYVIVO.Wpf.MES.ProductionNotes.CostCenterAsnReturns
{
    [RootEntity]
    [Serializable]
    public class CostCenterAsnReturnViewModel : BaseMainViewModel
    {
        /// <summary>
        /// These are the only process names offered by ProcessSelector, both on first start and
        /// through SelProcessCommand.
        /// </summary>
        private List<ProcessNameEnum> ProcessNames { get; set; } = new List<ProcessNameEnum>()
        {
             ProcessNameEnum.Fixture,ProcessNameEnum.SMT,ProcessNameEnum.SubwareBaking,ProcessNameEnum.AOI1,ProcessNameEnum.Plugin,
                ProcessNameEnum.Package
        };
        public CostCenterAsnReturnViewModel()
        {
            InboundType = InboundType.Key;
            // InitWorkstation must run before InitPropertys, because InitPropertys reads Process
            // to fill in CostCenter.
            InitWorkstation();
            InitPropertys();
        }

        public virtual void InitPropertys()
        {
            WorkGroupName = AppRuntime.Service.Resolve<WorkGroupController>().GetLoginUserWorkGroup()?.Name;
            // The cost center is reset to the process's own cost center, or to null when no
            // process is set. Running this again after a process change discards any cost center
            // picked by hand.
            CostCenter = Process?.CostCenter;
        }

        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Only changes made through the property setter clear the selection. The component
            // list is filtered by inbound type, so a component picked under the old type would no
            // longer match.
            if (e.Source == ManagedPropertyChangedSource.FromProperty && 
                e.Property.Name == InboundTypeProperty.Name)
            {
                SelItemInbound = null;
            }
        }
        
        #region 托盘重量

        /// <summary>
        /// 工装类型
        /// </summary>
        [Label("工装类型")]
        public static readonly Property<AssistWeight> FixtureTypeProperty =
            P<CostCenterAsnReturnViewModel>.Register(e => e.FixtureType);

        public AssistWeight FixtureType
        {
            get { return GetProperty(FixtureTypeProperty); }
            set { SetProperty(FixtureTypeProperty, value); }
        }
        /// <summary>
        /// 托盘重量
        /// </summary>
        [Label("托盘重量")]
        public static readonly Property<decimal> FixtureWeightProperty =
            P<CostCenterAsnReturnViewModel>.Register(e => e.FixtureWeight);

        public decimal FixtureWeight
        {
            get { return GetProperty(FixtureWeightProperty); }
            set { SetProperty(FixtureWeightProperty, value); }
        }

        #endregion

        #region 入库类型

        /// <summary>
        /// 入库类型
        /// </summary>
        [Label("入库类型")]
        public static readonly Property<InboundType> InboundTypeProperty =
            P<CostCenterAsnReturnViewModel>.Register(e => e.InboundType);

        public InboundType InboundType
        {
            get { return GetProperty(InboundTypeProperty); }
            set { SetProperty(InboundTypeProperty, value); }
        }
        
        #endregion
        #region 选择的组件

        /// <summary>
        /// 选择的组件
        /// </summary>
        [Label("选择的组件")]
        public static readonly Property<ItemInbound> SelItemInboundProperty =
            P<CostCenterAsnReturnViewModel>.Register(e => e.SelItemInbound);

        public ItemInbound SelItemInbound
        {
            get { return GetProperty(SelItemInboundProperty); }
            set { SetProperty(SelItemInboundProperty, value); }
        }

        #endregion

        #region 成本中心

        /// <summary>
        /// 成本中心
        /// </summary>
        [Label("成本中心")]
        public static readonly Property<CostCenter> CostCenterProperty =
            P<CostCenterAsnReturnViewModel>.Register(e => e.CostCenter);

        public CostCenter CostCenter
        {
            get { return GetProperty(CostCenterProperty); }
            set { SetProperty(CostCenterProperty, value); }
        }

        #endregion 
        #region 生产班组

        /// <summary>
        /// 生产班组
        /// </summary>
        [Label("生产班组")]
        public static readonly Property<string> WorkGroupNameProperty =
            P<CostCenterAsnReturnViewModel>.Register(e => e.WorkGroupName);

        public string WorkGroupName
        {
            get { return GetProperty(WorkGroupNameProperty); }
            set { SetProperty(WorkGroupNameProperty, value); }
        }

        #endregion
        #region 方法
        public ICommand SelProcessCommand =>
            new CommandBase(param =>
            {
                // After the selection, the process is saved for the next session and the work
                // group and cost center are refreshed from it.
                this.Process = ProcessSelector.SelectOperation(Process, ProcessNames);
                SaveWorkstation();
                InitPropertys();
            });
        
        public ICommand SelCostCenterCommand =>
            new CommandBase(param =>
            {
                // The cost center list is loaded per process id, so nothing can be offered until a
                // process is chosen.
                if (Process == null) throw new ValidationException("工序为空不能选择成本中心。".L10N());
                CostCenter = DataEntitySelector.SelectOperation(CostCenter, "选择成本中心".L10N(), false,
                    () => AppRuntime.Service.Resolve<ProcessController>().GetCostCenters(Process.Id),
                    pagingInfo => AppRuntime.Service.Resolve<ProcessController>().GetCostCenters( Process.Id, pagingInfo), 
                    CostCenter.NameProperty);
            });

        public ICommand SubmitCommand =>
            new CommandBase(param =>
            {
                // If the user declines, the command returns before validation and before any
                // server call.
                if (!ClientRuntime.MessageService.AskQuestion("是否确认提交？".L10N())) return;
                // Validation throws on the first missing input, before the wait dialog starts, so
                // nothing is submitted or printed.
                Validation();
                // The first action stores the created label in this variable and the second action
                // prints it, so the two must run in the order they are passed.
                ItemLabel itemLabel = null;
                var first= new ActionParam()
                {
                    Tips = "正在提交数据".L10N(),
                    Action = () =>
                    {
                        itemLabel = Submit();
                    }
                };
                var second = new ActionParam()
                {
                    Tips = "打印中".L10N(),
                    Action = () =>
                    {
                        // Prints a one-element list holding the label returned by Submit, using
                        // the CostCenterIn print type.
                        Print(1,CYVIVO.Tech.Processs.Enums.ProcessPrintTypeEnum.CostCenterIn,new ItemLabelPrintable(),new EntityList<ItemLabel>(){itemLabel});
                    }
                };
                WaitDialogHelper.RunWaitDialog("标签打印成功",first,second);
            });
        #endregion

        #region 工作站保存和恢复

        public virtual void InitWorkstation()
        {
            // When no usable process is saved, the user is asked for one, and the choice is saved
            // immediately.
            if (!this.LoadWorkstation())
            {
                this.Process = ProcessSelector.SelectOperation(Process, ProcessNames);
                SaveWorkstation();
            }

        }

        private void SaveWorkstation()
        {
            // Only the employee and process ids carry data. ResourceId and StationId are always
            // written as 0, and a missing process is saved as ProcessId 0.
            var config = new Workcell
            {
                EmployeeId = AppRuntime.IdentityId,
                ResourceId = 0,
                ProcessId = Process?.Id ?? 0,
                StationId = 0
            };
            var configs = Settings.Default.Process;
            Dictionary<string, Workcell> hasConfigs = null;
            // The existing JSON is read back first, so entries saved by other view model types are
            // kept and only this type's key is replaced. For example, {"A":…} becomes {"A":…,
            // thisType:…}.
            if (configs.IsNotEmpty())
                hasConfigs = JsonConvert.DeserializeObject<Dictionary<string, Workcell>>(configs);
            hasConfigs = hasConfigs ?? new Dictionary<string, Workcell>();
            hasConfigs[GetType().GetQualifiedName()] = config;

            Settings.Default.Process = JsonConvert.SerializeObject(hasConfigs);
            Settings.Default.Save();

            // The view model's ProcessId is updated to match what was just saved.
            ProcessId = config.ProcessId;
        }

        private bool LoadWorkstation()
        {

            var configs = Settings.Default.Process;
            if (configs.IsNotEmpty())
            {
                // This returns false when the setting is empty, when this type has no entry, when
                // the saved ProcessId is 0, or when the logged-in employee no longer has that
                // process. In each of these cases InitWorkstation asks for a process again.
                var hasconfigs = JsonConvert.DeserializeObject<Dictionary<string, Workcell>>(configs);
                var key = GetType().GetQualifiedName();
                if (hasconfigs.ContainsKey(key))
                {
                    var selectWorkcell = hasconfigs[key];
                    if (selectWorkcell.ProcessId == 0) return false;
                     if (!AppRuntime.Service.Resolve<ProcessController>().EmployeeHasProcess(AppRuntime.IdentityId,
                        selectWorkcell.ProcessId)) return false;
                    // On success only ProcessId is restored. The saved employee, resource and
                    // station ids are not applied.
                    ProcessId = selectWorkcell.ProcessId;
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region 校验
        private void Validation()
        {
            // The checks run in this order and stop at the first failure. A tare weight of exactly
            // 0 is rejected, because it must be strictly positive.
            if (FixtureType == null) throw new ValidationException("请选择[工装类型]".L10N());
            if (FixtureWeight <= 0) throw new ValidationException("[托盘重量]应该大于零".L10N());
            if (SelItemInbound == null) throw new ValidationException("[组件料号]不能为空。".L10N());
            if (Process == null) throw new ValidationException("[工序]不能为空。".L10N());
            if (CostCenter == null) throw new ValidationException("[成本中心]不能为空。".L10N());
        }
        #endregion

        private ItemLabel Submit()
        {
            // The fixture is sent by name with the tare weight, and the business type is fixed to
            // CompoundOut.
            var result=AppRuntime.Service.Resolve<SilkWorkOrderController>().SumbitCostCenterAsnReturn(
                new SubmitLabelData()
                {
                    ProcessId = Process?.Id,
                    ItemCode = SelItemInbound.ItemCode,
                    FixtureType = FixtureType.Name,
                    TareWeight = FixtureWeight,
                    BusinessType = ItemLabelBusinessType.CompoundOut,
                    InboundType = InboundType,
                    CostCenterId = CostCenter?.Id
                });
            // These lines are reached only if the server call returns without throwing. The weight
            // and component are cleared for the next entry, while the fixture type, inbound type,
            // process and cost center stay as they are.
            FixtureWeight = 0;
            SelItemInbound = null;
            return result;
        }
    }
}
