/*
 * Consumes loaded materials when a batch WIP product finishes a process. The overridden finish
 * hook first loads any assembly-item barcodes from the collected data onto the workcell. It then
 * picks the output detail that matches the output batch and walks the current routing's
 * buckle-material boms in ItemId order. Each bom is met from ordinary load items first, then from
 * pull-mode items, and a LackItemException is thrown if neither source can cover it. Consumption
 * lowers LoadItem quantities and saves them, records key items on the detail and on the product's
 * value list, and publishes one LoadItemEvent per consumed item on the remoting event bus.
 */
using CYVIVO.MES.WIP.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.BatchWIP.Products;
using CYVIVO.MES.LoadItems;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.Assemblys;
using CYVIVO.MES.WIP.Products;
using CYVIVO.Services;
using CYVIVO.Tech;
using CYVIVO.Tech.Processs;
using AppRuntime = CYVIVO.SystemFramework.Runtime.AppRuntime;

namespace CYVIVO.MES.BatchWIP.Assemlys
{
  public class BatchAssemblyController : AssemblyController
  {
    private PullItemExpiryConfigValue _pullItemExpiryConfigValue;

    /// <summary>
    /// Read from ConfigService on first use and then kept in the field, so the same expiry value is
    /// reused for the lifetime of this controller instance.
    /// </summary>
    private PullItemExpiryConfigValue PullItemExpiryConfigValue =>
        this._pullItemExpiryConfigValue ?? (this._pullItemExpiryConfigValue = ConfigService.GetConfig<PullItemExpiryConfigValue>(new PullItemExpiryConfig(), typeof (LoadItem)));

    protected override void OnBatchWipProductProcessFinished(
      BatchWipProductProcess wipProductProcess,
      product product,
      IList<CollectBarcode> barcodes,
      CollectData collectData,
      Workcell workcell)
    {
      if (workcell == null)
        throw new ArgumentNullException(nameof (workcell));
      if (collectData == null)
        throw new ArgumentNullException(nameof (collectData));
      if (wipProductProcess == null)
        throw new ArgumentNullException(nameof (wipProductProcess));
      if (product == null)
        throw new ArgumentNullException(nameof (product));
      // When AssemblyItems is null, nothing is loaded. Each entry is loaded onto this workcell
      // before the load-item list is read below, so items loaded here can be among those consumed.
      if (collectData.CollectBarcode?.AssemblyItems != null)
      {
        foreach (KeyValuePair<string, LoadItemBarcodeInfo> assemblyItem in collectData.CollectBarcode?.AssemblyItems)
        {
          AppRuntime.Service.Resolve<LoadItemController>().LoadItem(assemblyItem.Key, assemblyItem.Value.LoadItemSourceType, workcell);
        }
      }
      OutputBatch outBatch = collectData.OutputBatch;
      BatchWipProductProcessDetail wipProductProcess1 = null;
      // A non-empty sub-batch number takes precedence over the batch number. If no output detail
      // matches, wipProductProcess1 stays null, and the Try methods then only check for
      // availability without consuming anything.
      if (outBatch.SubBatchNo.IsNotEmpty())
        wipProductProcess1 = wipProductProcess.DetailList.FirstOrDefault<BatchWipProductProcessDetail>(p => p.SubBatchNo == outBatch.SubBatchNo && p.PlugType == PlugType.Output);
      else
        wipProductProcess1 = wipProductProcess.DetailList.FirstOrDefault<BatchWipProductProcessDetail>(p => p.BatchNo == outBatch.BatchNo && p.PlugType == PlugType.Output);
      // Candidate stock is limited to this workcell's resource and station and to the product's
      // work order.
      EntityList<LoadItem> loadItemEntityList = AppRuntime.Service.Resolve<LoadItemController>().GetLoadItemEntityList(workcell.ResourceId, workcell.StationId, product.WorkOrderId);
      // Only boms flagged IsBuckleMaterial are processed. Ordering by ItemId decides which bom
      // takes stock first when two boms draw on the same load items.
      foreach (bom bom in product.Routing.Current.Boms.Where<bom>(p => p.IsBuckleMaterial).OrderBy<bom, double>(p => p.ItemId))
      {
        // The && short-circuits, so the pull path runs only when ordinary load items cannot cover
        // the bom and its alternates.
        if (!TryUseLoadItem(bom, loadItemEntityList, outBatch.Qty, wipProductProcess1) && !TryUsePullLoadItem(bom, loadItemEntityList, outBatch.Qty, wipProductProcess1))
          throw new LackItemException(("缺料:物料[{0}],用量[{1}]").L10nFormat(this.GetById<Item>(bom.ItemId).Code, bom.Qty));
        // Clears the flag on this bom instance once it has been satisfied.
        bom.IsBuckleMaterial = false;
      }
    }

    /// <summary>
    /// Needs bom.Qty × batchQty: 2 per unit on a batch of 50 needs 100. The first group of
    /// same-property items with positive stock totalling at least 100 is consumed. Otherwise each
    /// alternate bom, ordered by ItemId, is tried recursively with the same batchQty.
    /// </summary>
    protected virtual bool TryUseLoadItem(
      bom bom,
      ICollection<LoadItem> loadItems,
      Decimal batchQty,
      BatchWipProductProcessDetail wipProductProcess = null)
    {
      LoadItem[] array = loadItems.Where<LoadItem>(p => this.ComparePropertyItem(p, bom)).ToArray<LoadItem>();
      Decimal num = bom.Qty * batchQty;
      foreach (LoadItem loadItem in array)
      {
        List<LoadItem> list = this.GetSamePropertyItem(loadItem, array).Where<LoadItem>(p => p.Qty > 0M).ToList<LoadItem>();
        if (list != null && list.Sum<LoadItem>(p => p.Qty) >= num)
        {
          // With no detail, a sufficient group still returns true, so the call acts as a pure
          // availability check.
          if (wipProductProcess != null)
            this.UseLoadItem(list, num, bom.Qty, wipProductProcess);
          return true;
        }
      }
      foreach (bom altBom in bom.AltBom.OrderBy<bom, double>(p => p.ItemId))
      {
        if (this.TryUseLoadItem(altBom, loadItems, batchQty, wipProductProcess))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Runs only when the bom's item uses ConsumeMode.Pull, and alternates are tried only under
    /// that condition, in their own order. Example with expiry 3: the cutoff is today minus 3 days
    /// at midnight, and only items created strictly after that moment qualify.
    /// </summary>
    protected virtual bool TryUsePullLoadItem(
      bom bom,
      IEnumerable<LoadItem> loadItems,
      Decimal batchQty,
      BatchWipProductProcessDetail wipProductProcess = null)
    {
      if (GetById<Item>(bom.ItemId).ConsumeMode == ConsumeMode.Pull)
      {
        int expiry = PullItemExpiryConfigValue.Expiry;
        LoadItem[] array = loadItems.Where(p =>
        {
          if (this.ComparePropertyItem(p, bom))
          {
            DateTime createDate = p.CreateDate;
            DateTime dateTime = DateTime.Today.AddDays(-expiry);
            if (createDate > dateTime)
              return true;
          }
          return false;
        }).ToArray<LoadItem>();
        Decimal num = bom.Qty * batchQty;
        foreach (LoadItem loadItem1 in array)
        {
          // Taken from the group before the positive-quantity filter, so it is non-null whenever
          // the group has any member, even one with zero stock.
          LoadItem loadItem2 = this.GetSamePropertyItem(loadItem1, array).FirstOrDefault();
          if (loadItem2 != null)
          {
            List<LoadItem> list = this.GetSamePropertyItem(loadItem1, array).Where<LoadItem>(p => p.Qty > 0M).ToList<LoadItem>();
            Decimal thisQty = list.Sum<LoadItem>(p => p.Qty);
            if (wipProductProcess != null)
              this.UseLoadItem(list, thisQty, bom.Qty, wipProductProcess);
            // Example: the bom needs 100 and the group holds 60. UseLoadItem takes all 60, and the
            // remaining 40 is charged to loadItem2. The method returns true even when stock falls
            // short.
            if (num - thisQty > 0M && wipProductProcess != null)
              this.UsePullLoadItem(loadItem2, num - thisQty, bom.Qty, wipProductProcess);
            return true;
          }
        }
        foreach (bom altBom in bom.AltBom)
        {
          if (this.TryUsePullLoadItem(altBom, loadItems, batchQty, wipProductProcess))
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Takes min(item Qty, remaining need) from each item in order until the need reaches zero,
    /// then skips the rest. Example: items of 30 and 50 with a need of 60 end at 0 and 20.
    /// </summary>
    protected virtual void UseLoadItem(
      ICollection<LoadItem> items,
      Decimal lackQty,
      Decimal singleQty,
      BatchWipProductProcessDetail wipProductProcess)
    {
      ICollection<LoadItem> loadItems = items;
      foreach (LoadItem loadItem in loadItems)
      {
        if (lackQty != 0M)
        {
          Decimal valueOrDefault = 0;
          decimal qty = loadItem.Qty;
          valueOrDefault = qty >= lackQty ? lackQty : qty;
          lackQty = lackQty - valueOrDefault;
          loadItem.Qty = qty - valueOrDefault;
          LoadItemEvent loadItemEvent = new LoadItemEvent();
          loadItemEvent.ItemCode = loadItem.Item.Code;
          loadItemEvent.ItemName = loadItem.Item.Name;
          loadItemEvent.Qty = valueOrDefault;
          loadItemEvent.ItemLable = loadItem.SourceCode;
          // RemainQty is read after the decrement, so the event reports the post-consumption
          // balance.
          loadItemEvent.RemainQty = loadItem.Qty;
          LoadItemEvent e = loadItemEvent;
          // Emptied items are deleted only when their item is not in pull mode, so pull items
          // remain at zero and can later absorb a shortfall.
          if (loadItem.Qty==0M && GetById<Item>(loadItem.ItemId).ConsumeMode !=ConsumeMode.Pull)
            loadItem.PersistenceStatus = PersistenceStatus.Deleted;
          RepositoryFactory.Save((Entity) loadItem);
          this.AddKeyItem(wipProductProcess, loadItem, valueOrDefault, singleQty);
          this.LoadItemFinish(e);
        }
      }
    }

    /// <summary>
    /// Subtracts the whole shortfall without comparing it to stock, so an item at 0 charged 40 ends
    /// at -40. Such an item is saved but never deleted.
    /// </summary>
    protected virtual void UsePullLoadItem(
      LoadItem loadItem,
      Decimal lackQty,
      Decimal singleQty,
      BatchWipProductProcessDetail wipProductProcess)
    {
      if (lackQty == 0M)
        return;
      loadItem.Qty -= lackQty;
      RepositoryFactory.Save((Entity) loadItem);
      this.AddKeyItem(wipProductProcess, loadItem, lackQty, singleQty);
      LoadItemEvent loadItemEvent = new LoadItemEvent();
      loadItemEvent.ItemCode = loadItem.Item.Code;
      loadItemEvent.ItemName = loadItem.Item.Name;
      loadItemEvent.Qty = lackQty;
      loadItemEvent.ItemLable = loadItem.SourceCode;
      loadItemEvent.RemainQty = loadItem.Qty;
      LoadItemEvent e = loadItemEvent;
      this.LoadItemFinish(e);
    }

    /// <summary>
    /// Builds one key-item record from the load item's source fields, the consumed qty and the
    /// per-unit singleQty, stamped with the detail's process, resource and station.
    /// </summary>
    protected virtual void AddKeyItem(
      BatchWipProductProcessDetail wipProductProcess,
      LoadItem loadItem,
      Decimal qty,
      Decimal singleQty)
    {
      BatchWipProductProcessKeyItem productProcessKeyItem = new BatchWipProductProcessKeyItem();
      productProcessKeyItem.Item = loadItem.Item;
      productProcessKeyItem.SourceCode = loadItem.SourceCode;
      productProcessKeyItem.SourceId = loadItem.SourceId;
      productProcessKeyItem.SourceType = loadItem.SourceType;
      productProcessKeyItem.Qty = qty;
      productProcessKeyItem.SingleQty = singleQty;
      productProcessKeyItem.ProcessId = wipProductProcess.ProcessId;
      productProcessKeyItem.ResourceId = wipProductProcess.ResourceId;
      productProcessKeyItem.StationId = wipProductProcess.StationId;
      BatchWipProductProcessKeyItem wipProductProcessKeyItem = productProcessKeyItem;
      loadItem.PropertyValueList.ForEach(e => wipProductProcessKeyItem.ValueList.Add(new KeyItemPropertyValue()
      {
        Definition = e.Definition,
        Value = e.Value
      }));
      wipProductProcess.KeyItemList.Add(wipProductProcessKeyItem);
      // Every property value is also appended to the product's value list. Consuming from the same
      // item more than once adds duplicate entries.
      foreach (LoadItemPropertyValue propertyValue in loadItem.PropertyValueList)
      {
        wipProductProcess.ProductProcess.Version.Product.ValueList.Add(new WipProductProperty()
        {
          Definition = propertyValue.Definition,
          Value = propertyValue.Value
        });
      }
    }

    private void LoadItemFinish(LoadItemEvent loadItemEvent)
    {
      // Published once for each item consumed, after that item has been saved.
      AppRuntime.RemotingEventBus.Publish<LoadItemEvent>(loadItemEvent);
    }
  }
}
