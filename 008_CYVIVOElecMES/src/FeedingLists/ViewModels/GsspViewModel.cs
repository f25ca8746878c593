/*
 * Row model holding a single point-position string, Gssp, which DisplayMember makes the text shown
 * for the row.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Elec.MES.FeedingLists.ViewModels
{
    /// <summary>
    /// 视图模型：点位
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(Gssp))]
    [Label("点位")]
    public class GsspViewModel : ViewModel
    {
        /// <summary>
        /// 点位
        /// </summary>
        [Label("点位")]
        public static readonly Property<string> GsspProperty = P<GsspViewModel>.Register(e => e.Gssp);
        /// <summary>
        /// 点位
        /// </summary>
        public string Gssp
        {
            // The value is kept through the registered GsspProperty rather than a field, so it
            // goes through GetProperty and SetProperty like other managed properties.
            get { return GetProperty(GsspProperty); }
            set { SetProperty(GsspProperty, value); }
        }
    }
}
