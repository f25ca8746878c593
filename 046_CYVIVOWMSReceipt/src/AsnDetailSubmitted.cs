/*
 * After an ASN detail is inserted, binds a register info record to it when its item has a model
 * and that item has register infos. An insert is left untouched when LotAtt06 and LotAtt11 are
 * both filled, when its specification text contains 英文, or when the ASN has another order type.
 */
using System;
using System.Linq;
using Equ = CYVIVO.Equipments;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MES;
using CYVIVO.MES.RegisterInfos;
using CYVIVO.Inventory;
using CYVIVO.Warehouses;
using CYVIVO.Instances;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Packages;
using CYVIVO.PO;
using CYVIVO.WMS.Receipt.FinReceipt;
using CYVIVO.WMS.Receipt.FinReceipt.ViewModels;
using CYVIVO.WMS.Shipment;
using CYVIVO.Core.Enums;
namespace CYVIVO.WMS.Receipt
{
    public partial class AsnDetailSubmitted
    {

        private void InvokeAsnDetail(AsnDetail entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert)
            {
                // The handler stops early only when both lot attributes are filled; one alone does
                // not stop it.
                if (entity.LotAtt06.IsNotEmpty() && entity.LotAtt11.IsNotEmpty())
                {
                    return;
                }
                if (entity.ItemSpecificationModel.IsNotEmpty() && entity.ItemSpecificationModel.Contains("英文"))
                {
                    return;
                }
                var asn = entity.Asn;
                // Only these five order types get a binding; any other OrderType, Purchase
                // included, skips it.
                if (asn.OrderType == OrderType.Arrival || asn.OrderType == OrderType.PurchaseProduction || asn.OrderType == OrderType.ReturnProduction || asn.OrderType == OrderType.Returns || asn.OrderType == OrderType.OrderMove)
                {
                    if (entity.Item?.ModelId != null)
                    {
                        var registerInfos = AppRuntime.Service.Resolve<RegisterInfoController>().GetRegisterInfos(entity.ItemId);
                        // When the item has several register infos, only the first one returned is
                        // bound; when it has none, nothing is bound.
                        if (registerInfos.Any())
                        {
                            AppRuntime.Service.Resolve<AsnController>().BinRegisterInfoToAsnDetail(new BindRegisterInfoViewModel()
                            {
                                AsnDetailId = entity.Id,
                                RegisterInfoId = registerInfos.First().Id
                            });
                        }
                    }
                }
            }
        }
    }
}
