/*
 * Carries a single free-text requirement string for a view-requirement screen, stored and read
 * through GetProperty and SetProperty.
 */
using CYVIVO.ManagedProperty;
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.MES.LawnWorkOrders.ViewModels
{
    /// <summary>
    /// 需求ViewModel
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("需求ViewModel")]
    public  class ViewRequirementViewModel : ViewModel
    {
        /// <summary>
        /// 具体要求
        /// </summary>
        [Label("具体要求")]
        public static readonly Property<string> RequirementProperty = P<ViewRequirementViewModel>.Register(e => e.Requirement);
        /// <summary>
        /// Specific requirement text; a plain string with no length or content rule applied here.
        /// </summary>
        public string Requirement
        {
            get { return GetProperty(RequirementProperty); }
            set { SetProperty(RequirementProperty, value); }
        }
    }
}
