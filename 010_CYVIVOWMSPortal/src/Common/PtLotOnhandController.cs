/*
 * Answers PtLotOnhandCriteria queries for the current portal user. The joins keep only stock whose
 * storer is a confirmed customer tied to a confirmed portal supplier. That supplier must have a
 * user whose employee id equals AppRuntime.IdentityId. Optional filters, ordering and paging are
 * then applied, and AsnNo is filled from each row's lot.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Core.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Movement;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Core;
using CYVIVO.Inventory.Commom;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;

namespace CYVIVO.WMS.Portal.Common {
    public class PtLotOnhandController:DomainController {
				public virtual EntityList<PtLotOnhand> GetLotOnhands(PtLotOnhandCriteria criteria) {
                    var queryer = this.Query<PtLotOnhand>();
				// These joins restrict results to the logged-in identity's suppliers; without them
				// every portal user would see all stock.
				queryer.Join<CYVIVO.CSM.Customers.Customer>((a, c) => a.StorerCode == c.Code && c.State == CustomerState.Confirmed);
				queryer.Join<CYVIVO.CSM.Customers.Customer, CYVIVO.CSM.Suppliers.Supplier>((c, b) => c.SupplierId == b.Id && b.State == SupplierState.Confirmed && b.IsPortal);
				queryer.Join<CYVIVO.CSM.Suppliers.Supplier, CYVIVO.CSM.Suppliers.SupplierUser>((x, y) => x.Id == y.SupplierId)
				.Join<CYVIVO.CSM.Suppliers.SupplierUser, CYVIVO.Common.Users.User>((y, z) => y.UserId == z.Id && z.EmployeeId == AppRuntime.IdentityId);
                queryer.Join<CYVIVO.Items.Item>((x, y) => x.ItemId == y.Id);
                    // Tests the Warehouse reference but filters on WarehouseId, both taken from
                    // the criteria.
                    if(criteria.Warehouse != null)
                        queryer.Where(p => p.WarehouseId == criteria.WarehouseId);
                    if (!criteria.ItemCode.IsNullOrEmpty())
                        queryer.Where<Item>((x, y) => y.Code.Contains(criteria.ItemCode));
                    if (!criteria.ItemName.IsNullOrEmpty())
                        queryer.Where<Item>((x,y)=>y.Name.Contains(criteria.ItemName));
                    if (criteria.StorerCode.IsNotEmpty())
                        queryer.Where(p => p.StorerCode.Contains(criteria.StorerCode));
                    if (criteria.LotCode.IsNotEmpty())
                        queryer.Where(p => p.LotCode.Contains(criteria.LotCode));

                    // Default path: IsZero false adds Qty > 0, so empty lots are hidden.
                    if (!criteria.IsZero)
                        queryer.Where(p => p.Qty > 0);

                    var eagerLoadOptions = new EagerLoadOptions();
                    eagerLoadOptions.LoadWith(PtLotOnhand.LotProperty);
                    eagerLoadOptions.LoadWithViewProperty();

                      queryer.OrderBy(criteria.OrderInfoList);
                    // Paging is done by the query, so only the requested page is loaded, with Lot
                    // and view properties fetched eagerly.
                    var dataList = queryer.ToList(criteria.PagingInfo, eagerLoadOptions);

                    dataList.ForEach(p =>
                    {
                        // Rows on the "LotDefault" lot get an empty string; all other rows copy
                        // the ASN number from their eager-loaded Lot.
                        if (p.LotCode != "LotDefault")
                            p.AsnNo = p.Lot.AsnNo;
                        else
                            p.AsnNo = string.Empty;
                    });
                    return dataList;
		}
    }
}
