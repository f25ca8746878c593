using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.Shipment
{
	/// <summary>
	/// 发运单查询实体
	/// </summary>
	[Serializable]
	[QueryEntity]
    [Label("发运单查询实体")]
	public class WorkFeedSOCriteria : ShippingOrderCriteria
	{
	}
}
