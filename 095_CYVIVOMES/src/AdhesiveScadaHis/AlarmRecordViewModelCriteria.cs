/*
 * Holds a single date-range filter for the feeder alarm history. When the query runs, it passes
 * itself to AdhesiveScadaHisController.GetAlarmRecord, which produces the result list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.MES.AdhesiveScadaHis
{
	/// <summary>
	/// 查询上料机警报历史记录对象的视图模型
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("上料机警报历史记录查询")]
	public class AlarmRecordViewModelCriteria : Criteria
	{
		#region 构造函数
		public AlarmRecordViewModelCriteria() : base()
		{
						
		}
		#endregion

		#region 属性

		/// <summary>
		/// 查询日期
		/// </summary>
		[Label("查询日期")]
		public static readonly Property<DateRange> QueryDateProperty =
		  P<AlarmRecordViewModelCriteria>.Register(e => e.QueryDate);

        #endregion

        #region 公共属性

        /// <summary>
        /// 查询日期
        /// </summary>
        public DateRange QueryDate
        {
            get => GetProperty(QueryDateProperty);
	        set => SetProperty(QueryDateProperty, value);
        }

        #endregion

        #region 查询

        /// <summary>
        /// Unlike the other criteria, this one has no machine filter. QueryDate is the only value
        /// this class itself adds for the controller to use.
        /// </summary>
        protected override EntityList Fetch()
		{
			var criteria = this;
			// 调用服务执行查询操作
			return AppRuntime.Service.Resolve<AdhesiveScadaHisController>().GetAlarmRecord(criteria);
		}

		#endregion

	}
}
