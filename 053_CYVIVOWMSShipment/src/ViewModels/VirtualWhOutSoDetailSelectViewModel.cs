/*
 * Declares another on-hand selection view model with no members of its own beyond
 * BaseSelectViewModel, naming SelectOnhandCritreia as its query condition type, as
 * SelectOnhandViewModel does.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Onhands;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment.ViewModels
{
	/// <summary>
	/// 选择库存添加
	/// </summary>
    [Serializable]
    [Label("选择库存添加")]
    [ConditionQueryType(typeof(CYVIVO.Inventory.Onhands.SelectOnhandCritreia))]
    [RootEntity]
    public class VirtualWhOutSoDetailSelectViewModel : BaseSelectViewModel
	{
		public VirtualWhOutSoDetailSelectViewModel() : base()
		{
		}
	}
}
