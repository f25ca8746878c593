/*
 * Root view model for market patrol inspection that adds nothing to PatrolInspBillViewModel. Its
 * attributes bind it to MarketPatrolInspBillViewModelCriteria for condition queries and attach
 * NoConfig and PatrolInspCheckValueConfig.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.Configs;
using CYVIVO.PQC.PatrolInspBills.Base;
using CYVIVO.PQC.PatrolInspBills.ViewModels;
using CYVIVO.Resources.Employees;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.PQC.PatrolInspBills.ViewModels
{
	/// <summary>
	/// 超市草巡检
	/// </summary>
	[Label("超市草巡检")]
	[Serializable]
	[RootEntity]
	[ConditionQueryType(typeof(MarketPatrolInspBillViewModelCriteria))]
	[EntityWithConfig(typeof(CommonConfigs.NoConfig))]
	[EntityWithConfig(typeof(PatrolInspCheckValueConfig))]
	public class MarketPatrolInspBillViewModel : PatrolInspBillViewModel
	{
		/// <summary>
		/// Empty constructor; all state and behaviour come from the base view model.
		/// </summary>
		public MarketPatrolInspBillViewModel()
		{
		}
	}
}
