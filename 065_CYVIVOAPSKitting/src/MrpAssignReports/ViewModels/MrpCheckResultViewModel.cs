/*
 * Declares a serializable root view model, labelled for viewing result details, that holds no
 * properties.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.APS.Kitting;
using CYVIVO.MetaModel;
using CYVIVO;


namespace CYVIVO.APS.Kitting.MrpAssignReports.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("查看结果明细")]
    public class MrpCheckResultViewModel : ViewModel
    {
    }
}
