using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
namespace CYVIVO.Commom.Entities {
	/// <summary>
	/// 工单
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("工单")]
	public class WorkOrderExt : DataEntity {
	}
}
