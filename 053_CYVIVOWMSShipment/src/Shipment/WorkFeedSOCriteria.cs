using System;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Parties;
using CYVIVO.Core.Wh;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Shipments;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.OrderTypes;
using CYVIVO.Services;
using CYVIVO.Wh.Warehouses;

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
