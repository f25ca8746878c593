/*
 * Provides two receipt endpoints: one packs scanned finished-goods labels into a new box label,
 * the other looks items up by name or code. GenerateBoxLabel loads the scanned labels and rejects
 * mixed batches. It reads the carton detail from the first label's packaging rule and builds one
 * box label from them. It then points every scanned label at the box through RootId and PackageNo
 * and saves them. GetItemsByName reads one page of matching items, drops items that have
 * serial-number-managed stock data, and maps the rest to ItemModel.
 */
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.CSM.Customers;
using CYVIVO.Dock;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.WMS;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packages;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Interfaces.ApiModels;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Linq;
using ItemType = CYVIVO.Items.ItemType;

namespace CYVIVO.WMS.Receipt.Interfaces;

/// <summary>
/// 表示入库单访问接口。
/// </summary>
public partial class ReceiptController : DomainController
{
    #region 公共方法

    /// <summary>
    /// 成品装箱：生成箱标签
    /// </summary>
    /// <param name="labelNos">已扫描的序列号集合</param>
    /// <returns>箱标签</returns>
    [ApiService("成品装箱：生成箱标签")]
    [return: ApiReturn("箱标签")]
    public virtual string GenerateBoxLabel([ApiParameter("已扫描的序列号集合")] List<string> labelNos)
    {
        if (labelNos == null || labelNos.Count == 0)
            throw new ValidationException("扫描序列号为空".L10N());

        // Matches on label number only, so scanned numbers that do not exist are ignored, and
        // repeated numbers do not load a label twice.
        var packingLabels = Query<PackingLabelEx>().Where(p => labelNos.Contains(p.No)).ToList(loadOption: new EagerLoadOptions().LoadWithViewProperty());
        if (packingLabels.Count == 0)
            throw new ValidationException("系统不存在这些标签!".L10N());

        // The key combines LotAtt08, LotAtt09 and ProductBatch. For example, two labels with the
        // same batch but different LotAtt09 form two groups and are rejected.
        var itemGroupByProductBatch = packingLabels.GroupBy(p => new { p.LotAtt08, p.LotAtt09, p.ProductBatch })
                                              .ToDictionary(p=>p.Key,s=>s.ToList());
        if (itemGroupByProductBatch.Count > 1)
            throw new ValidationException("扫描的序列号的生产批次/BOM版本/销售订单不一致，不能混装!".L10N());

        // Only the first label's packaging rule is read, and the other labels' rules are not
        // compared.
        var itemPackageRule =packingLabels[0].ItemPackageRule;
        if (itemPackageRule == null)
            throw new ValidationException("相关物料未维护物料包装规则".L10N());

        // If the rule has several carton details, the first one found sets the label number format
        // and the packing type.
        var itemPackageRuleDetail = itemPackageRule.ItemPackageRuleDetailList.Where(p => p.PackageUnitType == PackageUnitType.Carton).FirstOrDefault();
        if (itemPackageRuleDetail == null)
            throw new ValidationException("相关物料的物料包装规则未维护箱类型的明细".L10N());

        // Item, lot, validity and extended-property values are copied from the first label that
        // has an item, and they stay null if no label has one.
        var packingLabel = packingLabels.Where(t => t.ItemId != null).FirstOrDefault();
        // Ordering by production date gives the box the earliest production date among its
        // contents.
        var firstItem = packingLabels.Where(p => p.ProductionDate != null).OrderBy(p => p.ProductionDate).FirstOrDefault();

        var packlabel = new PackingLabelEx();
        packlabel.GenerateId();
        // The box is its own root, and its Id becomes the RootId of every packed label.
        packlabel.RootId = packlabel.Id;
        packlabel.No = AppRuntime.Service.Resolve<PackingLabelExController>().GetLabelNo(itemPackageRuleDetail);
        packlabel.GenerateDate = DateTime.Now;
        packlabel.IsPrinted = false;
        packlabel.PrintTimes = default;
        packlabel.IsScrapped = false;
        packlabel.PrintDate = null;

        packlabel.ItemId = packingLabel?.ItemId;
        packlabel.PackingTypeId = itemPackageRuleDetail.PackageUnitId;
        packlabel.ItemPackageRuleId = itemPackageRule.Id;
        packlabel.IsCollect = true;
        packlabel.IsSequence = false;
        packlabel.GenerateLotFlag = this.GenerateLotFlag();

        packlabel.Lot = packingLabel?.Lot;
        packlabel.ProductBatch = packingLabel?.ProductBatch;
        packlabel.ProductionDate = firstItem?.ProductionDate;
        packlabel.InvalidDate = packingLabel?.InvalidDate;
        packlabel.ItemExtProp = packingLabel?.ItemExtProp;
        packlabel.ItemExtPropName = packingLabel?.ItemExtPropName;

        packlabel.LotAtt07 = packingLabel?.LotAtt07;
        packlabel.LotAtt08 = packingLabel?.LotAtt08;
        packlabel.LotAtt09 = packingLabel?.LotAtt09;

        // The box quantity is the total of the scanned labels, so labels of 10, 10 and 5 make a
        // box of 25.
        packlabel.Qty = packingLabels.Sum(p => p.Qty);
        packlabel.SourceType = "成品装箱";
        // This must run after the box number is generated, because each child stores that number
        // as its PackageNo.
        packingLabels.ForEach(w => { w.RootId = packlabel.Id; w.PackageNo = packlabel.No; });

        // The box is inserted first, and then the updated child labels are saved with their new
        // parent links.
        AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(new EntityList<PackingLabelEx> { packlabel }, OperateType.GenerateBoxLabel, null);
        RepositoryFactory.Save(packingLabels);

        return packlabel.No;
    }

    /// <summary>
    /// 物料代码转换：扫描物料名称
    /// </summary>
    /// <param name="itemName">物料名称</param>
    /// <returns>物料信息</returns>
    [ApiService("物料代码转换：扫描物料名称")]
    [return: ApiReturn("物料信息")]
    public virtual List<ItemModel> GetItemsByName([ApiParameter("物料名称")] string itemName)
    {
        var pageinfo = new PagingInfo();
        pageinfo.PageNumber = 1;
        pageinfo.PageSize = 50;

        // Only the first page of 50 matches is read, so the exclusion below can leave fewer
        // results even when more matches exist beyond this page.
        var items = Query<Item>().Where(p => p.Name.Contains("%" + itemName + "%") || p.Code.Contains("%" + itemName + "%")).ToList(pageinfo, new EagerLoadOptions().LoadWithViewProperty());

        if (items.Count == 0)
            throw new ValidationException("物料不存在".L10N());

        var itemIds = items.Select(p => p.Id).ToList();
        // Items that have serial-number-managed stock records are removed from the result.
        var itemStocks = Query<ItemStockData>().Where(p => itemIds.Contains(p.ItemId) && p.IsSnManage).ToList();
        if (itemStocks.Count > 0)
        {
            var ids = itemStocks.Select(t => t.ItemId).Distinct();
            items = items.Where(t => !ids.Contains(t.Id)).AsEntityList();
        }

        // This differs from the earlier error: matches were found, but every one of them was
        // serial-number-managed.
        if (!items.Any())
            throw new ValidationException("找不到可用的物料信息。");

        var models = new List<ItemModel>();
        // Copies only display fields; the item Id is kept so the caller can refer back to the
        // item.
        items.ForEach(item =>
        {
            var model = new ItemModel
            {
                ItemId = item.Id,
                ItemCode = item.Code,
                ItemName = item.Name,
                ItemManager = item.ItemManagerName,
                ItemSpecificationModel = item.SpecificationModel,
                ItemUnitName = item.UnitName

            };
            models.Add(model);
        });

        return models;
    }
    #endregion
}
