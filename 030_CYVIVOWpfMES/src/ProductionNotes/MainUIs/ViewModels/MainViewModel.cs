/*
 * Empty home-page view model; MainUIForm uses its type as its data context and module key.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels
{
    [Serializable]
    [Label("主页")]
    [RootEntity]
    public class MainViewModel : ViewModel
    {
    }
}
