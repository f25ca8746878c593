using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 客供入库
    /// </summary>
    public partial class CustAsn : BaseAsn
    {



        /// <summary>
        /// 是否有送货明细lp
        /// </summary>
        public static readonly Property<bool> HasDeliveryProperty = P<CustAsn>.Register(e => e.HasDelivery);
    }
}
