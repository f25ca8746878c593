/*
 * Turns a batch of remote ASN events into Asn entities and returns them in a list.
 * ValidateRemoteAsnEventData first looks up every warehouse, enterprise, supplier, customer and
 * shipper id named across all events, and throws ValidationException if any id is not found.
 * CreateAsnData then builds one Asn per distinct ProjectNo in each event's details. For each Asn,
 * ValidateRemoteAsnDTLEventData checks its items and LPNs, changes SN label state, calls
 * CreateAsnDetail, and then checks the shared packingLabelList for repeated label numbers across
 * the batch. SetItemExtPorpName is separate: it flattens item property data into text fields on
 * detail events.
 */
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Resources.Enterprises;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Core.Labels;
using CYVIVO.WMS.Shipment;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController
    {
        #region private 方法
        /// <summary>
        /// Does the id checks for the whole batch before building anything. It returns the list
        /// that CreateAsnData fills in place, so an exception at any stage leaves the caller with
        /// no partial result.
        /// </summary>
        private EntityList<Asn> ValidateRemoteAsnEventData(List<RemoteAsnEvent> remoteAsnList, EntityList<PackingLabelEx> packingLabelList)
        {
            EntityList<Asn> asnList = new EntityList<Asn>();
            //仓库信息
            List<double> warehouseIdList = remoteAsnList.Where(p => p.WarehouseId != null).Select(p => p.WarehouseId.Value).Distinct().ToList();
            EntityList<Warehouse> warehouseList = ServiceResolver.Resolve<WarehouseController>().GetWarehouses(warehouseIdList);
            // Each requested id must appear in the returned list. For example, ids {3, 7} with
            // only 3 returned throws.
            if (warehouseIdList.Any(p => !warehouseList.Any(q => q.Id == p))) throw new ValidationException("请传入正确的仓库信息".L10N());

            //部门信息
            List<double> enterpriseIds = remoteAsnList.Where(p => p.EnterpriseId != null && p.EnterpriseId.Value > 0).Select(p => p.EnterpriseId.Value).Distinct().ToList();
            // Only ids > 0 are checked. A null or zero enterprise id skips the lookup and passes.
            if (enterpriseIds.Count > 0)
            {
                EntityList<Enterprise> enterpriseList = ServiceResolver.Resolve<EnterpriseController>().GetEnterprises(enterpriseIds);
                if (enterpriseIds.Any(p => !enterpriseList.Any(q => q.Id == p))) throw new ValidationException("请传入正确的部门信息".L10N());
            }
            //供应商列表
            List<double> supplierIds = remoteAsnList.Where(p => p.SupplierId != null && p.SupplierId.Value > 0).Select(p => p.SupplierId.Value).Distinct().ToList();
            if (supplierIds.Count>0) 
            {
                EntityList<Supplier> supplierList = ServiceResolver.Resolve<SupplierController>().GetEanbleSupplierList(supplierIds);//获取可用供应商列表
                // Any supplier id missing from the list returned by GetEanbleSupplierList fails,
                // even if the id exists elsewhere.
                if (supplierIds.Any(p => !supplierList.Any(q => q.Id == p))) throw new ValidationException("请传入正确的供应商信息".L10N());
            }
            //客户信息
            List<double> customerIds = remoteAsnList.Where(p => p.CustomerId != null && p.CustomerId.Value > 0).Select(p => p.CustomerId.Value).Distinct().ToList();
            if(customerIds.Count > 0)
            {
                EntityList<Customer> customerList = ServiceResolver.Resolve<CustomerController>().GetCustomerList(customerIds);
                if (customerIds.Any(p => !customerList.Any(q => q.Id == p))) throw new ValidationException("请传入正确的客户信息".L10N());
            }

            //货主信息
            List<double> shipperIds = remoteAsnList.Where(p => p.ShipperId != null && p.ShipperId.Value > 0).Select(p => p.ShipperId.Value).Distinct().ToList();
            // Stays null when no event has a shipper id > 0. CreateAsnData reads it only for
            // events whose ShipperId is > 0, and such an event means the list was loaded here.
            EntityList<Customer> shipperList = null;
            if(shipperIds.Count > 0)
            {
                shipperList = ServiceResolver.Resolve<CustomerController>().GetCustomerList(shipperIds);
                if (shipperIds.Any(p => !shipperList.Any(q => q.Id == p))) throw new ValidationException("请传入正确的货主信息".L10N());
            }
            //验证明细物料信息，根据物料计算出仓库
            //验证LPN是否重复
            CreateAsnData(remoteAsnList, packingLabelList, asnList, shipperList);
            return asnList;
        }

        private void CreateAsnData(List<RemoteAsnEvent> remoteAsnList, EntityList<PackingLabelEx> packingLabelList, EntityList<Asn> result, EntityList<Customer> shipperList)
        {
            WareHouseExtController wareHouseExtController = ServiceResolver.Resolve<WareHouseExtController>();
            TransactionController txnCtrl = ServiceResolver.Resolve<TransactionController>();
            foreach (var remoteAsnEvent in remoteAsnList)
            {
                //单据小类
                Transaction trans = txnCtrl.GetDefaultTransactions((OrderType)remoteAsnEvent.OrderType);
                if (trans == null) throw new ValidationException("请维护单据小类信息".L10N());

                // Splits one event into one Asn per distinct ProjectNo. For example, details with
                // P1, P1, P2 yield two Asns.
                var projectNos = remoteAsnEvent.DetailList.Select(p => p.ProjectNo).Distinct().ToList();

                // Asn numbers are fetched in a single call, one for each project, and matched by
                // index i below.
                List<string> noList = ServiceResolver.Resolve<AsnService>().GetAsnNo(projectNos.Count);

                for (int i = 0; i < projectNos.Count; i++)
                {
                    Asn asn = new Asn();
                    asn.GenerateId();
                    asn.No = noList[i];
                    asn.OrderType = (OrderType)remoteAsnEvent.OrderType;
                    asn.TransactionId = trans.Id;
                    asn.Transaction = trans;
                    asn.DeliveryDate = remoteAsnEvent.DeliveryDate;
                    asn.Connecter = remoteAsnEvent.Connecter;
                    asn.Remark = remoteAsnEvent.Remark;
                    asn.RequireNo = remoteAsnEvent.RequireNo;
                    asn.RequireId = remoteAsnEvent.RequireId;
                    asn.CustomerId = remoteAsnEvent.CustomerId;
                    asn.AsnSource = AsnSource.MesWay;
                    asn.PriorityType = (PriorityType)remoteAsnEvent.PriorityType;
                    // Only IsAudit == true opens the Asn. False and null both leave it Pending.
                    asn.AsnState = remoteAsnEvent.IsAudit == true ? AsnState.Open : AsnState.Pending;
                    asn.EnterpriseId = remoteAsnEvent.EnterpriseId;
                    asn.SupplierId = remoteAsnEvent.SupplierId;
                    asn.PrepareState = GoodsPrepareState.Delivered;
                    asn.ProjectNo = projectNos[i];
                    asn.TaskNo = "*";
                    asn.IsEnableDelivery = remoteAsnEvent.IsGenerateAsnDeliveryDtl;
                    asn.IsDelivery = remoteAsnEvent.IsGenerateAsnDeliveryDtl;
                    asn.WorkOrderId = remoteAsnEvent.WorkOrderId;

                    if (remoteAsnEvent.ShipperId.HasValue && remoteAsnEvent.ShipperId.Value > 0)
                    {
                        // First cannot miss here, because every shipper id > 0 was already
                        // confirmed to be in shipperList.
                        var shipper = shipperList.First<Customer>(p => p.Id == remoteAsnEvent.ShipperId);
                        asn.ShipperCode = shipper.Code;
                        asn.ShipperName = shipper.Name;
                        asn.ShipperId = remoteAsnEvent.ShipperId;
                    }
                    else
                    {
                        // "*" is used as the placeholder when no shipper is given.
                        asn.ShipperCode = "*";
                        asn.ShipperName = "*";
                    }

                    List<RemoteAsnDTLEvent> remoteAsnDtls = remoteAsnEvent.DetailList.Where(p => p.ProjectNo == projectNos[i]).ToList();//查询出相同ProjectNo的数据

                    if (remoteAsnEvent.WarehouseId.HasValue)
                    {
                        asn.WarehouseId = remoteAsnEvent.WarehouseId.Value;
                    }
                    else
                    {
                        // Without an explicit warehouse, the warehouse comes from the assignment
                        // rule resolved for this project's details only.
                        AssignWarehouseRule assignRule = SetAssignWarehouseRule(remoteAsnDtls, asn);
                        asn.WarehouseId = assignRule.WarehouseId;
                    }
                    //ASN仓库启用发布，自动发布ASN单据
                    WareHouseExt wareHouseExt = wareHouseExtController.GetWareHouseExt(asn.WarehouseId);
                    // The Asn is auto-released only when the warehouse's extension allows release
                    // and the event is audited. The current identity and time are recorded.
                    if (wareHouseExt != null && wareHouseExt.IsRelease == true && remoteAsnEvent.IsAudit == true)
                    {
                        asn.IsRelease = true;
                        asn.ReleaserId = AppRuntime.IdentityId;
                        asn.ReleaseDate = DateTime.Now;
                    }
                    // Detail validation runs before the Add, so an Asn that fails validation never
                    // reaches the result.
                    ValidateRemoteAsnDTLEventData(remoteAsnEvent, remoteAsnDtls, asn, packingLabelList);
                    result.Add(asn);
                }
            }
        }

        /// <summary>
        /// Validates the details of one project group and builds that Asn's details. The
        /// packingLabelList it receives is the same list used for every Asn in the batch.
        /// </summary>
        private void ValidateRemoteAsnDTLEventData(RemoteAsnEvent remoteAsn, List<RemoteAsnDTLEvent> remoteAsnDtls, Asn asn, EntityList<PackingLabelEx> packingLabelList)
        {
            //识别明细信息
            List<double> itemIdList = new List<double>();
            itemIdList.AddRange(remoteAsnDtls.Select(q => q.ItemId).Distinct());
            itemIdList = itemIdList.Distinct().ToList();

            EntityList<Item> itemList = ServiceResolver.Resolve<ItemController>().GetItemList(itemIdList, null);

            // Throws if any item id in this group is not returned by the item lookup.
            if (itemIdList.Any(p => !itemList.Any(q => q.Id == p))) throw new ValidationException("请传入正确的物料信息".L10N());

            List<string> packingLabelNoList = new List<string>();
            List<string> lpnNoList = new List<string>();

            // Blank LPNs are skipped. Duplicates are removed further down, before the existence
            // check.
            lpnNoList.AddRange(remoteAsnDtls.Where(q => !String.IsNullOrEmpty(q.LPN)).Select(q => q.LPN).ToList());
            packingLabelNoList.AddRange(remoteAsnDtls.Where(p => p.ProjectNo == asn.ProjectNo).Where(q => !String.IsNullOrEmpty(q.SN)).Select(q => q.SN).Distinct().ToList());

            if (lpnNoList.Count > 0)
            {
                lpnNoList = lpnNoList.Distinct().ToList();

                // Throws if any of these LPNs already exists as a label.
                int result = ServiceResolver.Resolve<PackingLabelExService>().CheckLabelExists(lpnNoList);
                if (result > 0)
                {
                    throw new ValidationException("已经存在相同的LPN".L10N());
                }
            }

            //修改SN条码状态
            if (packingLabelNoList.Any())
            {
                // Changes SN label state for this group's distinct SNs. This happens before
                // CreateAsnDetail and before the duplicate-label check below.
                ServiceResolver.Resolve<PackingLabelExController>().ChangePackingLabelNo(packingLabelNoList.Distinct().ToList(), true);
            }

            CreateAsnDetail(asn, remoteAsn, remoteAsnDtls, itemList, packingLabelList);

            // Compares the number of distinct label numbers with the total label count. For
            // example, labels A, B, A give 2 groups against 3 entries, so it throws. Because the
            // list is shared, the check covers every Asn built so far.
            int count = packingLabelList.GroupBy(p => p.No).Count();
            if (count != packingLabelList.Count) throw new ValidationException("传递了相同的LPN".L10N());
        }

        /// <summary>
        /// For each detail with property data, sorts the entries by DefinitionId and builds two
        /// strings. For example, (2, Color, Red) and (1, Size, L) give ItemExtPropName
        /// "Size:L;Color:Red" and ItemExtProp "1:L;2:Red". Details with null or empty data are left
        /// unchanged.
        /// </summary>
        public virtual void SetItemExtPorpName(List<RemoteAsnDTLEvent> remoteAsnDtlEvent)
        {
            remoteAsnDtlEvent.ForEach(p =>
            {
                string itemExtPropNames = string.Empty;
                string itemExtProp = string.Empty;
                if (p.ItemPropertyDatas != null && p.ItemPropertyDatas.Count > 0)
                {
                    p.ItemPropertyDatas.OrderBy(f => f.DefinitionId).ForEach(f =>
                    {
                        itemExtPropNames = itemExtPropNames + f.DefinitionName + ":" + f.DefinitionValue + ";";
                        itemExtProp = itemExtProp + f.DefinitionId.ToString() + ":" + f.DefinitionValue + ";";
                    });
                    if (itemExtPropNames.IsNotEmpty())
                    {
                        // Drops the trailing ";" that the loop appends after the last entry.
                        itemExtPropNames = itemExtPropNames.Remove(itemExtPropNames.Length - 1, 1);
                        p.ItemExtPropName = itemExtPropNames;
                        itemExtProp = itemExtProp.Remove(itemExtProp.Length - 1, 1);
                        p.ItemExtProp = itemExtProp;
                    }
                }
            });
        }
        #endregion
    }
}
