/*
 * Carries one range and its description, the shape that
 * MrpAssignProjectService.GetRangesToViewModels builds.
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
    [Label("范围")]
    public class RangeViewModel : ViewModel
    {
        /// <summary>
        /// 范围
        /// </summary>
        [Label("范围")]
        public static readonly Property<string> RangeProperty = P<RangeViewModel>.Register(e => e.Range);
        /// <summary>
        /// GetRangesToViewModels fills Range from Item1 of each extraction-point pair and
        /// Description from Item2.
        /// </summary>
        public string Range
        {
            get { return GetProperty(RangeProperty); }
            set { SetProperty(RangeProperty, value); }
        }

        /// <summary>
        /// 说明
        /// </summary>
        [Label("说明")]
        public static readonly Property<string> DescriptionProperty = P<RangeViewModel>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }


    }
}
