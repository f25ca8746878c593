using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.LES;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common.ViewModels;
using System;
using System.Diagnostics;

namespace  CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// 库内加工打印
    /// </summary>
    [Serializable]
    [RootEntity()]
    [Label("库内加工单打印")]
    public class InvProcessPrintViewModel : BillPrintViewModel
    {

    }

}
