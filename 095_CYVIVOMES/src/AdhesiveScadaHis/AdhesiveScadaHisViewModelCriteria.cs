/*
 * Holds the filter values for the adhesive SCADA history query, a machine reference and a notice
 * number, and passes itself to AdhesiveScadaHisController.GetAdhesiveScadaHis when the query runs.
 * MachineId and Machine are registered as a pair, with the entity reference built on the id
 * property. Fetch passes the whole criteria object, so a property added here reaches the
 * controller without any change to Fetch.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;

namespace CYVIVO.MES.AdhesiveScadaHis
{
	/// <summary>
	/// 查询带胶速度温区对象的视图模型
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("背胶速度温带烘箱历史记录")]
	public class AdhesiveScadaHisViewModelCriteria : Criteria
	{
		#region 构造函数
		public AdhesiveScadaHisViewModelCriteria() : base()
		{
						
		}
		#endregion

		#region 属性

		/// <summary>
		/// 机台ID
		/// </summary>
		[Label("机台号")]
		public static readonly IRefIdProperty MachineIdProperty =
		  P<AdhesiveScadaHisViewModelCriteria>.RegisterRefId<double>(e => e.MachineId);

		/// <summary>
		/// 机台
		/// </summary>
		[Label("机台号")]
		public static readonly RefEntityProperty<WipResource> MachineProperty =
			P<AdhesiveScadaHisViewModelCriteria>.RegisterRef(e => e.Machine, MachineIdProperty);

        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> NoteNoProperty =
		P<AdhesiveScadaHisViewModelCriteria>.Register(e => e.NoteNo);

        #endregion

        #region 公共属性

        /// <summary>
        /// 机台ID
        /// </summary>
        public double? MachineId
		{
			// The id is read through the nullable accessor and cast to double?, which matches the
			// double given to RegisterRefId. An unset machine can therefore come back as null
			// instead of a number.
			get { return (double?)GetRefNullableId(MachineIdProperty); }
			set { SetRefNullableId(MachineIdProperty, value); }
		}

		/// <summary>
		/// 机台
		/// </summary>
		public WipResource Machine
		{
			get { return GetRefEntity<WipResource>(MachineProperty); }
			set { SetRefEntity(MachineProperty, value); }
		}

        /// <summary>
        /// 通知单号
        /// </summary>
        public string NoteNo
        {
            get => GetProperty(NoteNoProperty);
	        set => SetProperty(NoteNoProperty, value);
        }

		#endregion

		#region 查询

		/// <summary>
		/// Runs when this query is loaded. The result list comes entirely from the controller,
		/// which is resolved from the service container at call time.
		/// </summary>
		protected override EntityList Fetch()
		{
			var criteria = this;
			// 调用服务执行查询操作
			return AppRuntime.Service.Resolve<AdhesiveScadaHisController>().GetAdhesiveScadaHis(criteria);
		}

		#endregion

	}
}
