/*
 * Defines a root view model for choosing a volume number. It carries a patrol-inspection bill id,
 * a volume id, the volume number and its segment. ConditionQueryType links it to
 * VolumeNoSortieViewModelCriteria, and the Fetch of that criteria calls the controller's
 * GetVolumeNoSortieList to fill lists of this type.
 */
using System;
using Newtonsoft.Json;
using CYVIVO.Configuration;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionVolumes.Enums;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionVolumes
{
    [Serializable]
    [RootEntity]	
    [ConditionQueryType(typeof(VolumeNoSortieViewModelCriteria))]
    public class VolumeNoSortieViewModel : ViewModel
    {
        #region  属性
        /// <summary>
        /// 巡检单Id
        /// </summary>
        [Label("巡检单Id")]
        public static readonly Property<double> PatrolInspBillIdProperty = P<VolumeNoSortieViewModel>.Register(e => e.PatrolInspBillId);
        /// <summary>
        /// The two ids are plain double, not double?, unlike the nullable production-note id in
        /// VolumeNoSortieCriteria.
        /// </summary>
        public double PatrolInspBillId { get { return this.GetProperty(PatrolInspBillIdProperty); } set { this.SetProperty(PatrolInspBillIdProperty, value); } }
        /// <summary>
        /// 卷号Id
        /// </summary>
        [Label("卷号Id")]
        public static readonly Property<double> VolumeNoSortieIdProperty = P<VolumeNoSortieViewModel>.Register(e => e.VolumeNoSortieId);
        public double VolumeNoSortieId { get { return this.GetProperty(VolumeNoSortieIdProperty); } set { this.SetProperty(VolumeNoSortieIdProperty, value); } }
        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> NoProperty = P<VolumeNoSortieViewModel>.Register(e => e.No);
        public string No { get { return this.GetProperty(NoProperty); } set { this.SetProperty(NoProperty, value); } }
        /// <summary>
        /// 卷号段
        /// </summary>
        [Label("卷号段")]
        public static readonly Property<string> VolumeNoSegProperty = P<VolumeNoSortieViewModel>.Register(e => e.VolumeNoSeg);
        /// <summary>
        /// This is the same kind of segment string that both criteria classes filter on through
        /// their VolumeNoSegProperty.
        /// </summary>
        public string VolumeNoSeg { get { return this.GetProperty(VolumeNoSegProperty); } set { this.SetProperty(VolumeNoSegProperty, value); } }


        #endregion

    }
}
