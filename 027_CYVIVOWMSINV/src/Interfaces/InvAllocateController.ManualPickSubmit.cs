/*
 * Submits a manual pick against an allocation bill. It loads the bill with its requirements, keeps
 * the requirements the submission names, and runs location, lot, on-hand and serial-number
 * validation in turn, with the serial step using the on-hand result. It then passes everything to
 * the overload that carries out the submit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.Common;
using Microsoft.Extensions.DependencyInjection;
using CYVIVO.EventMessages;
using CYVIVO;
using CYVIVO.WMS.Labels;
using CYVIVO.Common;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Receipt;
using CYVIVO.Inventory.Piles;
using CYVIVO.WMS.INV.Trans;
using CYVIVO.Core.Common;
using CYVIVO.LES;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Base;
using CYVIVO.Inventory;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Data;
using CYVIVO.Resources.Employees;
using CYVIVO.Inventory.Commom;
using CYVIVO.Core.Labels;
using PackingLabelEx = CYVIVO.WMS.Common.PackingLabelEx;
namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvAllocateController : DomainController
    {
        private void SubmitManualPick(List<SubmitMunualPickData> datas, bool isAutoUnBind)
        {
           // The allocation service is resolved from the application service container.
           var allocateCtl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            //拣配单。
            var billId = datas.FirstOrDefault().BillId;
            // Distinct collapses a requirement id that several submitted rows share.
            var requirementIds = datas.Select(p => p.RequirementId).Distinct().ToList();
            // Requirements are eager-loaded so the filtering below runs on the loaded bill.
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(InventoryAllocate.RequirementListProperty);
            eagerLoad.LoadWithViewProperty();
            var allocate = allocateCtl.GetInventoryAllocate(billId, eagerLoad);
            // Submitted ids not found on this bill are silently dropped.
            var requirements = allocate.RequirementList.Where(p => requirementIds.Contains(p.Id)).ToList();
            // On-hand rows from every submitted item are merged into one list.
            var submitOnhands = datas.SelectMany(p => p.Onhands).ToList();
            //目标库位集合
            var locs = ValidateLoc(allocate, requirements, submitOnhands);
            
            // Only lots are checked here; nothing is returned.
            ValidateLot(requirements, submitOnhands);
            //库存集合
            var onhands = ValidateOnhand(allocate, requirements, submitOnhands);
            //SN集合。
            var sns = ValidateSn(requirements, onhands,datas);
            // The validated collections go to the overload together with the original rows and the
            // unbind flag.
            SubmitManualPick(allocate, requirements, onhands, locs, sns, datas, isAutoUnBind);
        }
    }
}
