using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using CYVIVO.AppControls;
using CYVIVO.Barcodes.Enums;
using CYVIVO.Core.Lib;
using CYVIVO.Core.Lib.Extension;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Fixtures;
using CYVIVO.Fixtures.FixtureDemands;
using CYVIVO.MetaModel;
using CYVIVO.MES.FacilityManagement.Checks.Enums;
using CYVIVO.MES.FacilityManagement.Metrology;
using CYVIVO.MES.FacilityManagement.Metrology.Services;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.SilkWorkOrders.Enum;
using CYVIVO.Rbac;
using CYVIVO.Rbac.Users;
using CYVIVO.Resources;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.SilkBricks;
using CYVIVO.SilkBricks.Enums;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Common.Support;
using CYVIVO.Wpf.Common.Utils;
using CYVIVO.Wpf.Common.ViewModels;
using CYVIVO.Wpf.MES.EquipQueryManagement.ShowableUIs.Views;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ShowableUIs.Views;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using CYVIVO.Wpf.Workbench;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    /// <summary>
    /// Toolbar command gated on the "安装确认" permission of the module that owns MainViewModel.
    /// </summary>
    public class InstallConfirmCommand:ICommand
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// The module key is resolved from MainViewModel on every call and passed as both of the
        /// first two HasCommand arguments. Without the permission the command reports itself
        /// disabled.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            string moudlekey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainUIs.ViewModels.MainViewModel));
            if (!PermissionService.HasCommand(moudlekey, moudlekey, "安装确认"))
                return false;
            return true;
        }
    }
}
