/*
 * Carries the filter for the wire-drawing history query: an optional machine reference and a date
 * range. Fetch hands the whole criteria object to AdhesiveScadaHisController.LasihisData, and the
 * EntityList it returns becomes the result for LasihisDataViewModel.
 */
using System;

namespace CYVIVO.MES.AdhesiveScadaHis
{
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
	using CYVIVO.Resources.WipResources;

    [QueryEntity]
    [Label("拉丝设备历史信息查询")]
    [Serializable]
    public class LasihisDataViewModelCriteria : Criteria
    {
		/// <summary>
		/// The reference id is registered with type double. The getter casts it back to double?, so
		/// a criteria with no machine chosen reads MachineId as null.
		/// </summary>
		[Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<LasihisDataViewModelCriteria>.RegisterRefId<double>(e => e.MachineId, ReferenceType.Default);
        public double? MachineId
        {
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// This is registered against MachineIdProperty, so Machine is the entity side of the same
        /// reference whose key MachineId holds.
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<LasihisDataViewModelCriteria>.RegisterRef(e => e.Machine, MachineIdProperty);
        public WipResource Machine
        {
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        [Label("查询日期")]
        public static readonly Property<DateRange> QueryDateProperty = P<LasihisDataViewModelCriteria>.Register(e => e.QueryDate);
        public DateRange QueryDate
        { 
            get { return GetProperty(QueryDateProperty); }
            set { SetProperty(QueryDateProperty, value); }
        }

        /// <summary>
        /// The controller is resolved from the service container on every call rather than cached.
        /// Passing this object gives the controller the machine and date filters together.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<AdhesiveScadaHisController>().LasihisData(this);
        }
    }
}
