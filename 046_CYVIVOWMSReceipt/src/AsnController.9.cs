using Newtonsoft.Json;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.Repositories;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.ProductStorage;
using CYVIVO.Commom.Entities;
using CYVIVO.Core.Enums;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MES;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Packages;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Warehouses;
using CYVIVO.Rbac;
using CYVIVO.Resources.Items;
using CYVIVO.ShipPlan;
using CYVIVO.Utils;
using CYVIVO.Warehouses;
using CYVIVO.WO;
using CYVIVO.WO.Labels;
using CYVIVO.WO.WorkOrders;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.ReceiptDelivery;
using CYVIVO.WMS.Receipt.Asns.Service;
using CYVIVO.WMS.Receipt.Package.Impl.ServicePackage;
using CYVIVO.WMS.Receipt.Receipt.Service;
using CYVIVO.FeiShu.Trancefer.Service;
using CYVIVO.WMS.Shipments;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using static CYVIVO.DataAccessor.QueryDsl;
using CYVIVO.Dock.Docks;
using CYVIVO.Equipments;
using CYVIVO.WMS.Shipments.ShipDetails;
using CYVIVO.Shipments.Lables;
using CYVIVO.LES;
using CYVIVO.Inventory.Commom.Service;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using CYVIVO.WMS.Common.IQCRequire;
using CYVIVO.WMS.Common.QC.Service;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController, IAsnService
    {
        /// <summary>
        /// 验证供应商报告
        /// 接收单打印标签数据前验证供应商是否需要上传报告
        /// 需额外 供应商报告上传操作 事务完整性 请原始供应商推荐在实现方法是捕获异常
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDeliveryDetailId"></param>
        public virtual void VerifySupplier(Asn asn, double asnDeliveryDetailId)
        { 
            var supplier = this.Query<SupplierRequire>().Where(p => p.SupplierId == asn.SupplierId).FirstOrDefault();
            var OrderTypes = new List<string> { "CGDD01_SYS", "CGDD02_SYS"  };
            // A report is required only for the two listed order codes and only when the
            // supplier's flag is set. A null flag counts as off.
            if (supplier != null && supplier.InspectionReport.HasValue && supplier.InspectionReport.Value && OrderTypes.Contains(asn.Transaction.Code))//采购来料单
            {
                // The report must belong to this receipt and to this exact delivery detail.
                var asnDocument = this.Query<AsnDocument>().Where(p => p.AsnId == asn.Id && p.AsnDeliveryDetailId == asnDeliveryDetailId).FirstOrDefault();
                if (asnDocument == null)
                {
                    throw new ValidationException("供应商启用了上传报告，不上传不允许打标签");
                }
            }
        }

        /// <summary>
        /// 创建ASN
        /// </summary>
        /// <param name="productdata"></param>
        public virtual void CreateAsn(ProductToAsnEvent productdata)
        {
            List<RemoteAsnEvent> remoteAsnList = new List<RemoteAsnEvent>();
            // The notice list is copied, so validation works on this method's own list.
            remoteAsnList.AddRange(productdata.RemoteAsnEventList);
            EntityList<AsnSn> asnSnList = new EntityList<AsnSn>();
            EntityList<PackingLabelEx> packingLabelList = new EntityList<PackingLabelEx>();
           
            #region 验证
            ValidateRemoteAsnEventEmpty(remoteAsnList);

            EntityList<Asn> result = ValidateRemoteAsnEventData(remoteAsnList, packingLabelList);

            if (asnSnList.Count > 0)
            {
                var asnService = AppRuntime.Service.Resolve<AsnService>();
                //数据初始化
                //检查SN是否重复入库
                asnService.ValidateNewAsnSn(asnSnList.ToList());
            }
            //插入批次档案
            var lotService = AppRuntime.Service.Resolve<LotController>();
            List<string> lotCodes=new List<string>();
            result.ForEach(p =>lotCodes.AddRange(p.AsnDetailList.Select(q=>q.Lot).Distinct().ToList()));
            // Codes are made distinct before the lookup. ToDictionary would still throw if the
            // lookup returned two lots with the same code.
            Dictionary<string, Lot> lotDict = lotService.GetLot(lotCodes.Distinct().ToList()).ToDictionary(p => p.Code);
            //取所有的功能配置
            var funs=AppRuntime.Service.Resolve<TransactionController>().GetFunctionByTypes(result.Select(f=>f.OrderType.ToString()).ToList());

            using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                result.ForEach(p =>
                {
                    bool isIqc=false;
                    // The IQC flag comes from the function configured for this order type. No
                    // matching function means no IQC for any detail of the receipt.
                    if (funs.FirstOrDefault(f => f.Code == p.OrderType.ToString())?.IsQc==true)
                        isIqc = true;

                    p.AsnDetailList.ForEach(q =>
                    {
                        // A lot code missing from the lookup is inserted inside the transaction,
                        // so a later failure rolls it back. "LotDefault" never gets a lot record.
                        Lot lot = null;
                        lotDict.TryGetValue(q.Lot, out lot);
                        if (lot == null)
                        {
                            //判断批次 默认批次不生成
                            if (q.Lot != "LotDefault")
                            {
                                AppRuntime.Service.Resolve<AsnService>().InsertLot(q, false);
                            }
                        }

                        //如果功能操作需要IQC判定需求则需要取功能的IQC值[取是否是IQC]
                        q.IsNeedIqc = isIqc;
                    });
                });

                EntityList<AsnSn> newAsnSnList = new EntityList<AsnSn>();
                // Serials are gathered from the built receipts and saved after the receipts they
                // belong to.
                foreach (var asn in result)
                {
                    EntityList<AsnSn> tempAsnSnList = asn.GetAsnSn();
                    if (tempAsnSnList != null)
                        newAsnSnList.AddRange(tempAsnSnList);
                }
                //插入ASN表
                RepositoryFactory.Save(result);

                newAsnSnList.ForEach(s =>
                {
                    // Serials are forced to New so this save inserts them. Each one copies the
                    // sample flag of its detail.
                    s.PersistenceStatus = PersistenceStatus.New;
                    s.IsSample = s.AsnDetail.IsSample;

                });
                //插入ASNSN表
                RepositoryFactory.Save(newAsnSnList);
                //插入标签表
                if (packingLabelList.Count > 0)
                {
                    AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(packingLabelList, OperateType.Receipt, null);
                }
                //推平台
                var platformResult = result.Where(p => p.OrderType == OrderType.MRDD03_SYS && (p.AsnSource == AsnSource.Manual || p.AsnSource == AsnSource.MesWay)).ToList();
                var asnUploadService = AppRuntime.Service.Resolve<AsnServiceUploadController>();
                asnUploadService.UploadExternalSystem(platformResult, OrderType.MRDD03_SYS, 1);

                scope.Complete();
            }
            //回传ASN的状态和单号（反馈MES）
            ProcessAsnSchedule(result.ToList());

            #endregion
        }


        /// <summary> 
        /// 当存在生产计划时，反馈MES收货ASN(工单收货/返修收货) 
        ///  
        /// 根据传入的数据，过程如下： 
        /// 1.获取传入的ASN 
        /// 遍历,组装到RemoteAsnNo 
        /// 2.调用 反馈MES收货ASN 
        /// </summary> 
        private void ProcessAsnSchedule(List<Asn> asnList)
        {
            // Receipts without a RequireId are left out. The call below is still made when none
            // remain.
            var asnNoList = asnList
            .Where(p => p.RequireId != null)
            .Select(p => new RemoteAsn
            {
                AsnNo = p.No,
                RequireId = (double)p.RequireId
            }).ToList();

            RemoteAsnNo remoteAsnNoList = new RemoteAsnNo();
            remoteAsnNoList.AsnNoList = new List<RemoteAsn>();
            remoteAsnNoList.AsnNoList.AddRange(asnNoList);
            AppRuntime.Service.Resolve<IProductStorage>().UpdateFromWMSAsn(remoteAsnNoList);//回传
        }

        /// <summary>
        /// 验证数据
        /// </summary>
        /// <param name="remoteAsnList"></param>
        private void ValidateRemoteAsnEventEmpty(List<RemoteAsnEvent> remoteAsnList)
        {
            // Every notice's order type must require at least one of customer, supplier or
            // department. Otherwise the whole batch is rejected.
            if (remoteAsnList.Any(p => !GetCustomerRequire(p.OrderType) && !GetSupplierRequire(p.OrderType) && !GetEnterpriseRequire(p.OrderType)))
            {
                throw new ValidationException("ASN单需要合法的订单类型".L10N());
            }

            //优先级类型
            List<EnumViewModel> enumList = EnumViewModel.GetByEnumType(typeof(PriorityType));
            var enumTypeList = enumList.Select(p => Convert.ToInt32(p.EnumValue)).ToList();
            if (remoteAsnList.Any(p => !enumTypeList.Contains(p.PriorityType)))
            {
                throw new ValidationException("ASN单需要合法的优先级类型".L10N());
            }
            // A customer id of 0 counts the same as a missing one.
            if (remoteAsnList.Any(p => GetCustomerRequire(p.OrderType) && (p.CustomerId == null || p.CustomerId.Value == 0)))
            {
                throw new ValidationException("订单类型为销售退货时，客户不能为空".L10N());
            }
            // MRDD01_SYS is exempt from the supplier check even when its order type requires a
            // supplier.
            if (remoteAsnList.Any(p => GetSupplierRequire(p.OrderType) && p.OrderType != (int)OrderType.MRDD01_SYS && (p.SupplierId == null || p.SupplierId.Value == 0)))
            {
                throw new ValidationException("订单类型为VMI入库时，供应商不能为空".L10N());
            }

            //验证LPN是否为空
            var packageList = remoteAsnList.Where(p => p.DetailList.Any(q => !string.IsNullOrEmpty(q.PackageNo) && (string.IsNullOrEmpty(q.LPN) && string.IsNullOrEmpty(q.SN))));
            if (packageList.Any())
            {
                throw new ValidationException("传入的标签维度只能是LPN或者SN".L10N());
            }

        }

        /// <summary>
        /// 创建ASN整备数据
        /// </summary>
        /// <param name="remoteAsnList"></param>
        /// <param name="packingLabelList"></param>
        private EntityList<Asn> ValidateRemoteAsnEventData(List<RemoteAsnEvent> remoteAsnList, EntityList<PackingLabelEx> packingLabelList)
        {
            EntityList<Asn> result = new EntityList<Asn>();

            // Notices without a warehouse are skipped here and get their warehouse from the
            // assignment rule later.
            List<double> warehouseIdList = remoteAsnList.Where(p => p.WarehouseId != null).Select(p => (double)p.WarehouseId).Distinct().ToList();
            var warehouseList = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouses(warehouseIdList);
            if (warehouseIdList.Any(p => !warehouseList.Any(q => q.Id == p)))
            {
                throw new ValidationException("请传入正确的仓库信息".L10N());
            }

            // Ids that are null or not positive are not checked. The same applies to supplier,
            // customer and owner below.
            List<double> enterpriseIdList = remoteAsnList.Where(p => (p.EnterpriseId != null && p.EnterpriseId > 0)).Select(p => (double)p.EnterpriseId).Distinct().ToList();
            if (enterpriseIdList.Count > 0)
            {
                var enterpriseList = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprises(enterpriseIdList);
                if (enterpriseIdList.Any(p => !enterpriseList.Any(q => q.Id == p)))
                {
                    throw new ValidationException("请传入正确的部门信息".L10N());
                }
            }

            List<double> supplierIdList = remoteAsnList.Where(p => (p.SupplierId != null && p.SupplierId > 0)).Select(p => (double)p.SupplierId).Distinct().ToList();
            if (supplierIdList.Count > 0)
            {
                // Only enabled suppliers are returned, so a disabled supplier fails this check.
                var supplierList = AppRuntime.Service.Resolve<SupplierController>().GetEanbleSupplierList(supplierIdList);
                if (supplierIdList.Any(p => !supplierList.Any(q => q.Id == p)))
                {
                    throw new ValidationException("请传入正确的供应商信息".L10N());
                }
            }

            List<double> customerIdList = remoteAsnList.Where(p => (p.CustomerId != null && p.CustomerId > 0)).Select(p => (double)p.CustomerId).Distinct().ToList();
            if (customerIdList.Count > 0)
            {
                var customerList = AppRuntime.Service.Resolve<CustomerController>().GetCustomerList(customerIdList);
                if (customerIdList.Any(p => !customerList.Any(q => q.Id == p)))
                {
                    throw new ValidationException("请传入正确的客户信息".L10N());
                }
            }
            //货主
            List<double> shipperIdList = remoteAsnList.Where(p => (p.ShipperId != null && p.ShipperId > 0)).Select(p => (double)p.ShipperId).Distinct().ToList();
            EntityList<Customer> shipperList = null;
            if (shipperIdList.Count > 0)
            {
                // Owners are looked up among customers. The list is kept for copying code and name
                // onto each receipt.
                shipperList = AppRuntime.Service.Resolve<CustomerController>().GetCustomerList(shipperIdList);
                if (shipperIdList.Any(p => !shipperList.Any(q => q.Id == p)))
                {
                    throw new ValidationException("请传入正确的货主信息".L10N());
                }
            }

            //创建ASN
            CreateAsnData(remoteAsnList, packingLabelList, result, shipperList);

            return result;
        }

        private void CreateAsnData(List<RemoteAsnEvent> remoteAsnList, EntityList<PackingLabelEx> packingLabelList, EntityList<Asn> result, EntityList<Customer> shipperList)
        {
            var wareHouseExtController = AppRuntime.Service.Resolve<WareHouseExtController>();

            var transactionController = AppRuntime.Service.Resolve<TransactionController>();
            foreach (var remoteAsnEvent in remoteAsnList)
            {
                // A missing transaction type aborts the whole batch. Nothing has been saved yet at
                // this point.
                var transaction = transactionController.GetDefaultTransactions((OrderType)remoteAsnEvent.OrderType, false);
                if (transaction == null)
                {
                    throw new ValidationException("请维护单据小类信息".L10N());
                }

                // A null project number is kept once by Distinct, so details without a project
                // form their own receipt.
                List<string> projectNos = remoteAsnEvent.DetailList.Select(p => p.ProjectNo).Distinct().ToList();
                List<string> asnNoList = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(projectNos.Count);
                // One receipt is built per distinct project number in the notice. The numbers are
                // fetched in one call, and index i pairs a number with a project. For example,
                // details with projects A, B, A give two receipts: number 0 for A and number 1 for
                // B.
                for (int i = 0; i < projectNos.Count; i++)
                {
                    Asn asn = new Asn();
                    asn.GenerateId();
                    asn.No = asnNoList[i];
                    asn.OrderType = (OrderType)remoteAsnEvent.OrderType;
                    asn.TransactionId = transaction.Id;
                    asn.Transaction = transaction;
                    asn.DeliveryDate = remoteAsnEvent.DeliveryDate;
                    asn.Connecter = remoteAsnEvent.Connecter;
                    asn.Remark = remoteAsnEvent.Remark;
                    asn.RequireNo = remoteAsnEvent.RequireNo;
                    asn.RequireId = remoteAsnEvent.RequireId;
                    asn.CustomerId = remoteAsnEvent.CustomerId;
                    asn.AsnSource = AsnSource.MesWay;
                    asn.PriorityType = (PriorityType)remoteAsnEvent.PriorityType;
                    // An audited notice creates an approved receipt. Otherwise the receipt waits
                    // for approval.
                    asn.AsnState = remoteAsnEvent.IsAudit == true ? AsnState.Approved : AsnState.CommitApprove;
                    asn.EnterpriseId = remoteAsnEvent.EnterpriseId;
                    asn.SupplierId = remoteAsnEvent.SupplierId;
                    asn.PrepareState = GoodsPrepareState.Delivered;
                    asn.ProjectNo = projectNos[i];
                    asn.TaskNo = "*";
                    asn.IsEnableDelivery = remoteAsnEvent.IsGenerateAsnDeliveryDtl;
                    asn.IsDelivery = remoteAsnEvent.IsGenerateAsnDeliveryDtl;
                    asn.WorkOrderId = remoteAsnEvent.WorkOrderId;
                    if (remoteAsnEvent.ShipperId != null && remoteAsnEvent.ShipperId > 0)
                    {
                        // First has no fallback. It relies on the shipper check in
                        // ValidateRemoteAsnEventData, which fills shipperList and confirms every
                        // positive ShipperId, the only case that reaches this branch.
                        Customer shipperInfo = shipperList.First(p => p.Id == remoteAsnEvent.ShipperId);
                        asn.ShipperCode = shipperInfo.Code;
                        asn.ShipperName = shipperInfo.Name;
                        asn.ShipperId = remoteAsnEvent.ShipperId;
                    }
                    else
                    {
                        // "*" is stored as owner code and name when the notice gives no owner.
                        asn.ShipperCode = "*";
                        asn.ShipperName = "*";
                    }

                    //根据项目号，将asn明细拆成多个asn进行生成
                    var detailList = remoteAsnEvent.DetailList.Where(p => p.ProjectNo == projectNos[i]).ToList();

                    //指定入库仓库规则
                    if (remoteAsnEvent.WarehouseId != null)
                    {
                        asn.WarehouseId = remoteAsnEvent.WarehouseId.Value;
                    }
                    else
                    {
                        //只要存在一个物料支持入仓，整个ASN将设置为该仓库
                        AssignWarehouseRule rule = SetAssignWarehouseRule(detailList, asn);
                        asn.WarehouseId = rule.WarehouseId;
                    }
                    var destWarehouse = wareHouseExtController.GetWareHouseExt(asn.WarehouseId);
                    // A receipt is released at creation only when the target warehouse is flagged
                    // for release and the notice is audited. The current identity is recorded as
                    // releaser.
                    if (destWarehouse != null && destWarehouse.IsRelease && remoteAsnEvent.IsAudit)
                    {
                        asn.IsRelease = true;
                        asn.ReleaserId = AppRuntime.IdentityId;
                        asn.ReleaseDate = DateTime.Now;
                    }
                    // The receipt is added to the result only after its details pass validation.
                    ValidateRemoteAsnDTLEventData(remoteAsnEvent, detailList, asn, packingLabelList);
                    result.Add(asn);
                }
            }
        }
    }
}
