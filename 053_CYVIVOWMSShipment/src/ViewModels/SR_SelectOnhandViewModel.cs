/*
 * Declares the on-hand stock selection view model used for supplier returns. It adds no members to
 * BaseSelectViewModel and only names SR_SelectOnhandCritreia as its query condition type.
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
    /// 供应商退货选择库存添加
    /// </summary>
    [Serializable]
    [Label("供应商退货选择库存添加")]
    [ConditionQueryType(typeof(CYVIVO.Inventory.Onhands.SR_SelectOnhandCritreia))]
    [RootEntity]
    public class SR_SelectOnhandViewModel : BaseSelectViewModel
    {
        public SR_SelectOnhandViewModel() : base()
        {
        }
    }

}
