/*
 * Carries one execution parameter for screens, the demand offset as a whole number of days, as a
 * ViewModel rather than a mapped entity.
 */
using CYVIVO.Common;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System;

namespace CYVIVO.APS.Kitting.MrpAssignProjects.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("执行参数")]
    public class DemandOffsetDaysViewModel : ViewModel
    {
        /// <summary>
        /// 需求偏移天数
        /// </summary>
        [Label("需求偏移天数")]
        public static readonly Property<int> DemandOffsetDaysProperty = P<DemandOffsetDaysViewModel>.Register(e => e.DemandOffsetDays);
        /// <summary>
        /// An int, so the offset is whole days and may be zero or negative.
        /// </summary>
        public int DemandOffsetDays
        {
            get { return GetProperty(DemandOffsetDaysProperty); }
            set { SetProperty(DemandOffsetDaysProperty, value); }
        }


    }
}
