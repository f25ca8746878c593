/*
 * Defines a customer-supplied ASN entity that extends the base ASN with a lazily loaded detail
 * list and an unstored HasDetail flag, and configures its storage. The config maps it to the Asn
 * table, sets two column lengths, keeps two flag properties out of the table and enables phantoms.
 */
#region

using System;
using CYVIVO.Common;
using CYVIVO.Common.Employees;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Instances;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MetaModel;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using Newtonsoft.Json;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.WMS.Receipt.Interfaces.Datas;
using CYVIVO.WMS.Receipt.Labels;
using CYVIVO.WMS.Receipt.Receipt;
using CYVIVO.WMS.Receipt.ViewModels;
using System.Data.SqlClient;
using CYVIVO.WMS.Shipment.ViewModels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.WMS.Shipment;
using Newtonsoft.Json.Linq;
using CYVIVO.FeiShu;
using CYVIVO.MES.LoadItems;
using Newtonsoft.Json.Converters;
using System.Net.Http.Headers;
using System.Drawing.Printing;

#endregion

namespace CYVIVO.WMS.Receipt
{

    /// <summary>
    ///     客供发货单
    /// </summary>
    public partial class CustAsn : BaseAsn
    {
        public CustAsn()
        {
        }

        #region associations

        /// <summary>
        /// Detail rows are loaded through AsnDetailListProperty only when this list is first read.
        /// </summary>
        public EntityList<CustAsnDetail> AsnDetailList => GetLazyList(AsnDetailListProperty);

        #endregion associations

        #region 幻像

        /// <summary>
        /// Registered like any property, but the config below excludes it from the table, so its
        /// value is never persisted.
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<CustAsn>.Register(e => e.HasDetail);

        #endregion 幻像
    }

    internal class CustAsnConfig : EntityConfig<CustAsn>
    {
        protected override void ConfigMeta()
        {
            // Every property gets a column first; the lines after this adjust or exclude
            // individual ones.
            Meta.MapTable("Asn").MapAllProperties();
            // Shipper name is limited to 480 characters and remark to 4000.
            Meta.Property(BaseAsn.ShipperNameProperty).ColumnMeta.HasLength(480);
            Meta.Property(BaseAsn.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(CustAsn.HasDetailProperty).DontMapColumn();
            Meta.Property(CustAsn.HasDeliveryProperty).DontMapColumn();

            // Phantom support is turned on for this entity.
            Meta.EnablePhantoms();
        }
    }
}
