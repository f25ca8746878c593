/*
 * Defines the query form for the masterbatch unloading report: a notice number, a machine
 * reference to a WipResource, and a DateRange of unloading time. Fetch passes the whole criteria
 * object to SeMuMaterialDataController, resolved from AppRuntime.Service, and returns that
 * controller's EntityList unchanged.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources.WipResources;
using CYVIVO.Items.Items;

namespace CYVIVO.MES.SeMuMaterials
{
    /// <summary>
    /// 色母下料报表查询
    /// </summary>
    [QueryEntity()]
    [Serializable()]
    [Label("色母下料报表查询")]
    public class SemuMaterialViewModelCriteria : Criteria
    {
        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductNoteNoProperty = P<SemuMaterialViewModelCriteria>.Register(e => e.ProductNoteNo);
		/// <summary>
		/// 通知单号
		/// </summary>
		public string ProductNoteNo
		{
			get {  return GetProperty(ProductNoteNoProperty); }
			set { SetProperty(ProductNoteNoProperty, value); }
		}
		
		
		
	

        /// <summary>
        /// 机台号 引用标识（ReferenceType:0）
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<SemuMaterialViewModelCriteria>.RegisterRefId<double>(e => e.MachineId, ReferenceType.Normal);
        /// <summary>
        /// 机台号
        /// </summary>
        public double? MachineId
        {
            // MachineId is registered with RegisterRefId<double>, so the getter casts the stored
            // reference id to double?. A null value means no machine is selected.
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }
        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<SemuMaterialViewModelCriteria>.RegisterRef(e => e.Machine,MachineIdProperty);
        /// <summary>
        /// 机台号
        /// </summary>
        public WipResource Machine
        {
            // Machine is registered with RegisterRef against MachineIdProperty, so the entity and
            // the id describe one reference stored under the same key.
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

            /// <summary>
            /// 下料时间
            /// </summary>
            [Label("下料时间")]
            public static readonly Property<DateRange> QueryDateProperty = P<SemuMaterialViewModelCriteria>.Register(e => e.QueryDate);
            /// <summary>
            /// 下料时间
            /// </summary>
            public DateRange QueryDate
            {
                get { return GetProperty(QueryDateProperty); }
                set { SetProperty(QueryDateProperty, value); }
            }
		/// <summary>
		/// 获取数据
		/// </summary>
		/// <returns>实体集合</returns>
		protected override EntityList Fetch()
		{
			// The controller is resolved on each call and receives this object, so a filter
			// property added here takes effect only if GetSemuMaterialData reads it.
			return CYVIVO.Services.AppRuntime.Service.Resolve<SeMuMaterialDataController>().GetSemuMaterialData(this);
		}


		
    }
}
