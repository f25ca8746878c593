/*
 * Holds one lot line of a to-be-scanned list: a lot code, a quantity, and the id of the parent
 * SoDetailViewModel row it belongs to. Each value is registered once as a static property
 * descriptor, and the instance accessors read and write through the ViewModel base class's
 * GetProperty, SetProperty, GetRefId and SetRefId instead of backing fields.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;
using CYVIVO.Packages.ItemLabels;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Data;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.CSM.Customers;
using CYVIVO.ShipPlan.DeliveryPlans;

namespace CYVIVO.WMS.Shipment.Packings.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("待扫描清单批次")]
    public class SoDetailLotViewModel : ViewModel
    {
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<SoDetailLotViewModel>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<SoDetailLotViewModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 待扫描清单Id
        /// </summary>
        [Label("待扫描清单")]
        public static readonly IRefIdProperty SoDetailViewModelIdProperty = P<SoDetailLotViewModel>.RegisterRefId(e => e.SoDetailViewModelId, ReferenceType.Parent);
        public double SoDetailViewModelId
        {
            get { return (double)GetRefId(SoDetailViewModelIdProperty); }
            set { SetRefId(SoDetailViewModelIdProperty, value); }
        }

        /// <summary>
        /// This is built from SoDetailViewModelIdProperty, so it must stay below that field,
        /// because static initializers run in textual order.
        /// </summary>
        public static readonly RefEntityProperty<SoDetailViewModel> SoDetailViewModelProperty = P<SoDetailLotViewModel>.RegisterRef(e => e.SoDetailViewModel, SoDetailViewModelIdProperty);
        /// <summary>
        /// 待扫描清单
        /// </summary>
        public SoDetailViewModel SoDetailViewModel
        {
            get { return GetRefEntity(SoDetailViewModelProperty); }
            set { SetRefEntity(SoDetailViewModelProperty, value); }
        }
    }
}
