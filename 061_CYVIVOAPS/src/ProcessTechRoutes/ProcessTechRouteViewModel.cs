/*
 * Declares an empty serializable root-entity view model carrying a Chinese display label.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.ProcessTechRoutes
{
    [Serializable]
    [RootEntityAttribute]
    [Label("工艺建模")]
    public class ProcessTechRouteViewModel : ViewModel
    {
    }
}
