/*
 * Holds the input for reassigning tufting machines: the production-note volume id, the selected
 * volume-number row ids as one string, and the new machine. ChangeTuftingController.ChangeTufting
 * reads and validates these values.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.ProductionVolumes
{
    /// <summary>
    /// 调整簇绒机台ViewModel
    /// </summary>
    [RootEntity]
    [Label("调整簇绒机台")]
    [Serializable]
    public class ChangeTuftingViewModel : ViewModel
    {
        /// <summary>
        /// Identifies the ProductNoteVolume whose production note and volume the change applies to.
        /// </summary>
        [Label("卷号段Id")]
        public static readonly Property<double> ProductNoteVolumeIdProperty = P<ChangeTuftingViewModel>.Register(e => e.ProductNoteVolumeId);
        /// <summary>
        /// 卷号段Id
        /// </summary>
        public double ProductNoteVolumeId
        {
            get { return GetProperty(ProductNoteVolumeIdProperty); }
            set { this.SetProperty(ProductNoteVolumeIdProperty, value); }
        }

        /// <summary>
        /// Comma-separated ids of the VolumeNoSortie rows to move, such as "12,15"; each entry must
        /// parse as a number.
        /// </summary>
        [Label("卷号Ids")]
        public static readonly Property<string> VolumeNoIdsProperty = P<ChangeTuftingViewModel>.Register(e => e.VolumeNoIds);
        /// <summary>
        /// 卷号Ids
        /// </summary>
        public string VolumeNoIds
        {
            get { return GetProperty(VolumeNoIdsProperty); }
            set { this.SetProperty(VolumeNoIdsProperty, value); }
        }

        #region TuftingMachineId
        /// <summary>
        /// 新簇绒机台
        /// </summary>
        [Label("新簇绒机台")]
        public static readonly IRefIdProperty TuftingMachineIdProperty = P<ChangeTuftingViewModel>.RegisterRefId<double>(e => e.TuftingMachineId);

        /// <summary>
        /// 新簇绒机台
        /// </summary>
        public double? TuftingMachineId
        {
            // Null means no machine was chosen, which ChangeTufting rejects before opening its
            // transaction.
            get { return GetRefNullableId(TuftingMachineIdProperty); }
            set { this.SetRefNullableId(TuftingMachineIdProperty, value); }
        }

        /// <summary>
        /// 新簇绒机台
        /// </summary>
        public static readonly RefEntityProperty<WipResource> TuftingMachineProperty = P<ChangeTuftingViewModel>.RegisterRef(e => e.TuftingMachine, TuftingMachineIdProperty);
        /// <summary>
        /// 新簇绒机台
        /// </summary>
        public WipResource TuftingMachine
        {
            // TuftingMachine is registered on TuftingMachineIdProperty, so it reads the
            // WipResource for the stored id.
            get { return GetRefEntity(TuftingMachineProperty); }
            set { this.SetRefEntity(TuftingMachineProperty, value); }
        }
        #endregion
    }
}
