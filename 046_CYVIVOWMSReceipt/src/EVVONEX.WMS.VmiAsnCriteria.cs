/*
 * Query object for VMI receipts. Its constructor sets the release and collect date ranges to
 * today, compared by date only. Fetch passes the whole criteria object to AsnController.GetVmiAsn,
 * which returns the result list.
 */
using System;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Common.Resources;
using CYVIVO.EventMessages;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS;
using CYVIVO.WMS.Shipment;
using CYVIVO.Inventory;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses;

namespace  CYVIVO.WMS.Receipt
{
    
    ///<summary>
    ///VMI入库查询实体
    ///</summary>
    [QueryEntity]
    [Label("VMI入库查询实体")]
    [Serializable]	
    public class VmiAsnCriteria : AsnCriteria
    {




	    #region 实现父类方法

        public VmiAsnCriteria()
            : base()
        {
            // Both ranges use DateTimePart.Date, so a new query matches all of today regardless of
            // time.
            ReleaseDate = new DateRange() { DateTimePart = DateTimePart.Date, DateRangeType = DateRangeType.Today };
            CollectDate = new DateRange() { DateTimePart = DateTimePart.Date, DateRangeType = DateRangeType.Today };
        }
        
        
        protected override EntityList Fetch()
        {
            // No filtering happens here; every condition on the criteria is read inside GetVmiAsn.
            return AppRuntime.Service.Resolve<AsnController>().GetVmiAsn(this);
        }

	    #endregion
    }
}
