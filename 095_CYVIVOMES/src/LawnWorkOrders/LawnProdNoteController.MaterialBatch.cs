/*
 * Serves read-only lookups around production notes: files linked through the note's sale-order
 * customer and process, the state of material bills on the matching tufting note, whether a note
 * still lacks a ShangType, available lot batches for an item in a warehouse with their earlier
 * delivery links, customer special requirements read by raw SQL, and volume and machine pairs by
 * note or volume ids. Methods query entities through the controller's Query and GetById, resolve
 * sibling controllers from AppRuntime.Service, and return status strings or entity lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.MES;
using CYVIVO.Packages;
using System.Transactions;
using CYVIVO.Tech;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes;
using Newtonsoft.Json;
using CYVIVO.ESop.ProdNoteFiles;
using CYVIVO.Resources.WipResources;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using System.Data.SqlClient;
using CYVIVO.Data;
using CYVIVO.EventMessages.MES.LawnProdNotes;

namespace CYVIVO.MES.LawnWorkOrders
{
    public partial class LawnProdNoteController : DomainController, ILawnProdNote
    {
        /// <summary>
        /// 根据生产通知单ID查询文件列表
        /// </summary>
        public virtual EntityList<ProdNoteFile> GetProdNoteFiles(double prodNoteId, PagingInfo pagingInfo)
        {
            // Only the contract number and process id columns are fetched; a missing note is
            // rejected with a ValidationException rather than returning an empty list.
            var prodNote = this.Query<ProductionNote>()
                    .Where(p => p.Id == prodNoteId)
                    .Select(p => new { CONTRACT_NO = p.ContractNo, PROCESS_ID = p.ProcessId })
                    .FirstOrDefault();

            if (prodNote == null)
                throw new ValidationException("生产通知单数据异常，数据不存在。".L10N());

            var sale = AppRuntime.Service.Resolve<CYVIVO.SO.SaleOrders.SaleOrderController>().GetSaleOrder(prodNote.ContractNo);
            // The customer name comes from the sale order found by contract number; a missing
            // order or customer leaves it null, and the filter list then stays empty.
            var customerName = sale?.Customer?.Name;

            var customerNames = new List<string>();
            if (customerName.IsNotEmpty())
                customerNames.Add(customerName);

            // With a process id on the note, files are filtered by that process; otherwise the
            // lookup falls back to both the back-gluing and tufting process names.
            if (prodNote.ProcessId.HasValue)
                return AppRuntime.Service.Resolve<ProdNoteFileController>().GetProdNoteFiles(customerNames, prodNote.ProcessId.Value, pagingInfo);
            else
                return AppRuntime.Service.Resolve<ProdNoteFileController>().GetProdNoteFiles(customerNames, new List<CYVIVO.Core.Processs.Enums.ProcessNameEnum>() { CYVIVO.Core.Processs.Enums.ProcessNameEnum.BackGluing, CYVIVO.Core.Processs.Enums.ProcessNameEnum.Tufting}, pagingInfo);
        }
        /// <summary>
        /// Returns a status code for the material bills of the tufting note that shares this note's
        /// No: "0" when the note, tufting note or bills are missing, "1" when any bill is saved,
        /// "2" when any bill is audited.
        /// </summary>
        public virtual string CheckMaterialBill(string ProductNoteId)
        {
            string state = "0";

            ProductionNote Lawnnote = GetById<ProductionNote>(ProductNoteId);
            if (Lawnnote != null)
            {
                //找到工艺
                Process process =  this.Query<Process>().Where(p => p.PrimaryName==CYVIVO.Core.Processs.Enums.ProcessNameEnum.Tufting).FirstOrDefault();

                //找到生产通知单
                var Tunote = Query<TuftingProdNote>().Where(p => p.NoteType == ProdNoteType.LawnWorkShop && p.ProcessId == process.Id && p.No == Lawnnote.No).FirstOrDefault();
                if (Tunote != null)
                {
                    //找到绒面转的投提料单
                    EntityList<MaterialBill> materialBill = this.Query<MaterialBill>().Where(p => p.ProductionNoteId == Tunote.Id).ToList();

                    if (materialBill.Any(p => p.MaterialBillState == MaterialBillState.Save))
                    {
                        state = "1";
                    }

                    // Audit is checked after Save so it overrides it: a note with one saved and
                    // one audited bill yields "2".
                    if (materialBill.Any(p => p.MaterialBillState == MaterialBillState.Audit))
                    {
                        state = "2";
                    }
                }
            }

            return state;
        }
        /// <summary>
        /// Returns "askQuestion" only when the note exists and its ShangType is still null; a
        /// missing note, or one with a value set, yields "No".
        /// </summary>
        public virtual string GetShangTypeMsg(double ProductNoteId)
        {
            string state = "No";

            var note = this.Query<ProductionNote>().Where(p=>p.Id== ProductNoteId).FirstOrDefault();

            if(note!=null && note.ShangType == null)
            {
                state = "askQuestion";
            }

            return state;
        }
        /// <summary>
        /// Builds one view row per on-hand lot of the item in the given warehouse that has a
        /// nonzero available quantity and a BatchBarcde fingerprint label, attaching the barcode of
        /// an earlier delivery as LubName when the rules below find one.
        /// </summary>
        public virtual EntityList<ProdBatchViewModel> GetShowBatch(double ItemId, string Lot,string ProductionSchemeCode,string ColorMasterBatch, double WarehouseId)
        {
            var returnList = new EntityList<ProdBatchViewModel>();

            // View properties are eager loaded because the fingerprint labels and warehouse name
            // are read from ViewInfo.
            var onhand = this.Query<LotLpnOnhand>().Where(p => p.ItemId == ItemId && p.AvailableQty != 0).Where(p=>p.WarehouseId== WarehouseId).ToList(null,new EagerLoadOptions().LoadWithViewProperty());
            
            onhand.ForEach(p =>
            {
                string BatchBarcde= p.ViewInfo.FingerprintLabels.Find(k=>k.TypeName== "BatchBarcde")?.Value;

                // Returning inside the ForEach lambda skips only this on-hand row, not the rest of
                // the list.
                if (BatchBarcde == null)
                    return;

                var material = this.GetById<Item>(p.ItemId);
                //库存实际数量
                decimal Takingnum = p.AvailableQty;


                // The latest WIP material record carrying this batch barcode decides whether a
                // prior delivery chain is followed.
                var baddjLot = Query<WipMaterial>().Where(a => a.BatchBarCode == BatchBarcde).OrderByDescending(a => a.CreateDate).FirstOrDefault();

                string LubName = string.Empty;

                //--当领用的供应商批次时,沿用以前生产垫片不用hotstar这个条码
                if (!material.IsLubricated && baddjLot != null)
                {
                    //--在上一次领用的基础上领用
                    var detail = Query<DeliveryDetail>().Where(a => a.BatchBarCode == baddjLot.BatchBarCode).ToList().OrderByDescending(a => a.CreateMark).FirstOrDefault();
                    // Both lookups load every matching delivery detail and pick the one with the
                    // highest CreateMark in memory; the first follows the WIP barcode, the second
                    // the WIP material batch barcode.
                    var detail02 = Query<DeliveryDetail>().Where(a => a.BatchBarCode == baddjLot.MaterialBatchBarCode).ToList().OrderByDescending(a => a.CreateMark).FirstOrDefault();

                    var beLot = detail?.MaterialBatchBarCode;

                    // When the latest delivery for this barcode was for the requested Lot, its
                    // source batch's latest delivery supplies LubName, but only if its OutBatchQty
                    // plus the available quantity is nonzero, so -5 and 5 leave LubName empty.
                    if(detail != null && detail.Lot == Lot)
                    {
                        var DeliveryDetail = Query<DeliveryDetail>().Where(a => a.BatchBarCode == beLot).ToList().OrderByDescending(a => a.CreateMark).FirstOrDefault();
                        if (DeliveryDetail != null)
                        {
                            if (DeliveryDetail.OutBatchQty + Takingnum != 0)
                            {
                                LubName = DeliveryDetail.BatchBarCode;
                            }
                        }
                    }
                    else if (detail02 != null)
                    {
                        // Otherwise a delivery on a different production scheme excludes this lot
                        // from the result, while a matching scheme keeps the row with an empty
                        // LubName.
                        if (detail02.ProductionSchemeCode != ProductionSchemeCode)
                        {
                            return;
                        }
                        else
                        {
                            LubName = "";
                        }
                    }
                }

                var Takingnum02 = ((((decimal?)p.AvailableQty ?? 0 + Takingnum) < 0) ? 0 : ((decimal?)p.AvailableQty ?? 0 + Takingnum));

                if (Query<DeliveryDetail>().Any(k => k.ProductionSchemeCode == p.LotCode && k.ColorMasterBatch == p.LotCode))
                {
                    // WarehouseId is set to 0 and the material fields are left empty; the
                    // warehouse name comes from the on-hand view.
                    returnList.Add(new ProdBatchViewModel()
                    {
                        ItemId = p.ItemId,
                        WarehouseId = 0,
                        WarehouseName = p.ViewInfo?.WarehouseName,
                        OutLot = p.LotCode,
                        ItemName = material.Name,
                        LubName = LubName,
                        BatchBarCode = BatchBarcde,
                        OutBatchQty = Takingnum02,
                        MaterialMasterBatch = "",
                        MaterialLot = ""
                    });
                }
                else
                {
                    returnList.Add(new ProdBatchViewModel()
                    {
                        ItemId = p.ItemId,
                        WarehouseId = 0,
                        WarehouseName = p.ViewInfo?.WarehouseName,
                        ItemName = material.Name,
                        LubName = LubName,
                        OutLot = p.LotCode,
                        BatchBarCode = BatchBarcde,
                        OutBatchQty = Takingnum02,
                        MaterialMasterBatch = "",
                        MaterialLot = ""
                    });
                }
            });

            return returnList;
        }

        /// <summary>
        /// Looks up the newest special requirement for a customer and process code; only CR, BJ,
        /// LS, JN and QS are handled, and any other code or no matching row returns an empty
        /// string.
        /// </summary>
        public virtual string GetCusSpecialRequire(string CustomerName, string ProcessCode)
        {
            string back = "";
            if(ProcessCode == "CR" || ProcessCode == "BJ" || ProcessCode == "LS" || 
                ProcessCode == "JN" || ProcessCode == "QS")
            {
                // Each single quote is doubled so the name stays within one SQL string literal; a
                // null name becomes empty.
                string safeCustomerName = (CustomerName ?? string.Empty).Replace("'", "''");
                string sql = "";
                // Process codes map to PROCESS_CODE values CR 0, BJ 1, LS 2, JN 3, QS 4, and only
                // rows with IS_PHANTOM 0 count.
                if (ProcessCode == "CR")
                {
                    // The LIKE is reversed: a row matches when its CUSTOMER_NAME occurs inside the
                    // given name, so a stored "Green" matches "Green Fields Ltd".
                    sql = "select top 1 SPE_REQUIRE from SPECIAL_REQUIRE where PROCESS_CODE =0 and IS_PHANTOM=0 and '" + safeCustomerName + "' like '%' + CUSTOMER_NAME + '%'  order by CREATE_DATE desc";
                }
                if (ProcessCode == "BJ")
                {
                    sql = "select top 1 SPE_REQUIRE from SPECIAL_REQUIRE where PROCESS_CODE =1 and IS_PHANTOM=0 and '" + safeCustomerName + "' like '%' + CUSTOMER_NAME + '%'  order by CREATE_DATE desc";
                }
                if (ProcessCode == "LS")
                {
                    sql = "select top 1 SPE_REQUIRE from SPECIAL_REQUIRE where PROCESS_CODE =2 and IS_PHANTOM=0 and '" + safeCustomerName + "' like '%' + CUSTOMER_NAME + '%'  order by CREATE_DATE desc";
                }
                if (ProcessCode == "JN")
                {
                    sql = "select top 1 SPE_REQUIRE from SPECIAL_REQUIRE where PROCESS_CODE =3 and IS_PHANTOM=0 and '" + safeCustomerName + "' like '%' + CUSTOMER_NAME + '%'  order by CREATE_DATE desc";
                }
                if (ProcessCode == "QS")
                {
                    sql = "select top 1 SPE_REQUIRE from SPECIAL_REQUIRE where PROCESS_CODE =4 and IS_PHANTOM=0 and '" + safeCustomerName + "' like '%' + CUSTOMER_NAME + '%'  order by CREATE_DATE desc";
                }

                if (sql != "")
                {
                    // The query runs on the MES connection, and the first column of the first row
                    // is returned as text.
                    using (IDbAccesser dbAccesser = DbAccesserFactory.Create("MES"))
                    {
                        var dt = dbAccesser.ExecuteDataTable(sql);
                        if (dt.Rows.Count > 0)
                        {
                            back = dt.Rows[0][0].ToString();
                        }
                    }
                }
            }
            return back;
        }

        /// <summary>
        /// 根据生产通知单Id集合取得生产通知对应的生产计划量
        /// </summary>
        EntityList<ProductNoteVolume> dtk<T>(IEnumerable<double> splitNoteIds) where T : ProductionNote
        {
            // Gets note id and production volume id pairs for the given notes, limited to volumes
            // that have a release machine.
            var query = this.Query<ProductNoteVolume>();
            query.Where(p => splitNoteIds.Contains(p.ProdNoteId) && p.ReleaseMachineId != null);
            query.Select(p => new { PROD_NOTE_ID = p.ProdNoteId, PRODUCTION_VOLUME_ID = p.ProductionVolumeId });
            return query.ToList();
        }
        /// <summary>
        /// 取得生产通知假溶的背胶机和簇绒机
        /// </summary>
        EntityList<VolumeNoSortie> dtn<T>(IEnumerable<double?> splitProdVolIds) where T : ProductionNote
        {
            // Keeps volumes that have a back-glue or tufting machine; the left joins let either
            // machine be absent, leaving its code null in the projection.
            return Query<VolumeNoSortie>()
                .Where(p => splitProdVolIds.Contains(p.VolumeId) && (p.BackGlueMachineId != null || p.TuftingMachineId != null))
                .LeftJoin<WipResource>("x", (a, x) => a.BackGlueMachineId == x.Id)
                .LeftJoin<WipResource>("y", (a, y) => a.TuftingMachineId == y.Id)
                .Select<WipResource, WipResource>((p, x, y) => new { VOLUME_ID = p.VolumeId, BACK_GLUE_MACHINE_VIEW = x.Code, TUFTING_MACHINE_VIEW = y.Code })
                .ToList();
        }
    }
}
