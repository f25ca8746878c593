/*
 * Reads and updates PCB item property rows and their detail rows through repository queries.
 * Lookups for a single item id take the first matching property row, and most queries eager-load
 * view properties. PCB items count as combined only with IsUsePCB and CombineType.Combine; other
 * item types need IsUsePCBA and ProCombineType.Combine. UpdatePcbItemInfo rewrites CombineMode
 * from the remaining detail quantities and deletes the chosen details in one transaction, and it
 * reports failures through ErrMsg instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EventMessages.MES.PanelBindings;
using CYVIVO.EventMessages.MES.PanelBindings.Models;
using CYVIVO.Items;
using System.Data;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Elec.Core.Items
{
    /// <summary>
    /// 物料 Controller
    /// </summary>
    public partial class PcbPropertyController : DomainController, IPanelBinding
    {
        /// <summary> 通过条件获得Item属性信息 </summary>
        public virtual PcbItemProperty GetPcbItemProperty(Double itemId)
        {
            // Returns null when the item has no property row.
            return Query<PcbItemProperty>().Where(p => p.ItemId == itemId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary> 通过条件获得Item属性信息数 </summary>
        public virtual Int32 GetPcbItemPropertyCount(Double itemId)
        {
            // Counts rows without loading them; a result of 0 means the item has no property row.
            return Query<PcbItemProperty>().Where(p => p.ItemId == itemId).Count();
        }

        /// <summary> 通过条件获得Item属性信息 </summary>
        public virtual EntityList<PcbItemProperty> GetPcbItemProperty(List<double> itemIds)
        {
            // Ids that have no row are simply absent from the result, so the list can be shorter
            // than itemIds, and an empty itemIds list gives an empty list.
            return Query<PcbItemProperty>().Where(p => itemIds.Contains(p.ItemId)).ToList(null,new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary> PCB-PCBA属性明细 </summary>
        public virtual EntityList<PcbPropertyDetail> GetPcbItemPropertyDetailByPropertyId(List<double> propertyIds)
        {
            var query = Query<PcbPropertyDetail>().Where(x => propertyIds.Contains(x.PcbItemPropertyId));
            return query.ToList();
        }

        /// <summary> 获取 Item 是否是PCB工程  </summary>
        public virtual Boolean? IsPcbItem(Double itemId)
        {
            // Returns null when no row exists, which is distinct from false, where a row exists
            // but PCB is disabled.
            var itemProperty = GetPcbItemProperty(itemId);
            return itemProperty?.IsUsePCB;

        }

        /// <summary> 获取 Item 是否是PCB工程 或 PCBA工程  </summary>
        public virtual Boolean IsPcbCombineItem(Double itemId, ItemType itemType)
        {
            var result = false;
            var item = GetPcbItemProperty(itemId);
            // An item without a property row is never treated as combined.
            if (item == null) return result;
            if (itemType == ItemType.PCB)
            {
                if(item.IsUsePCB&&item.CombineType==CombineType.Combine) result =  true;
            }
            else
            {
                if (item.IsUsePCBA && item.ProCombineType == ProCombineType.Combine) result = true;
            }
            return result;
        }

        /// <summary> 通过Item属性获取当前物料明细  </summary>
        public virtual EntityList<PcbPropertyDetail> GetPcbPropertyDetailsByProdId(Double pcbItemProId)
        {
            // pcbItemProId is the PcbItemProperty.Id, not an item id; UpdatePcbItemInfo loads all
            // details of one property row through this method.
            return Query<PcbPropertyDetail>().Where(p => p.PcbItemPropertyId == pcbItemProId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Copies only ProductId and Qty from each detail found for productId, keeping the order
        /// returned. If no details are found, the list is empty.
        /// </summary>
        public virtual List<PcbItemDetailInfo> GetPcbItemDetailInfos(Double productId)
        {
            List<PcbItemDetailInfo> details = new List<PcbItemDetailInfo>();
            var PcbPropertyDetails = GetPcbPropertyDetails(productId);
            PcbPropertyDetails.ForEach(p =>
            {
                PcbItemDetailInfo detail = new PcbItemDetailInfo
                {
                    ItemId = p.ProductId,
                    Qty = p.Qty
                };
                details.Add(detail);
            });

            return details;
        }
        public virtual EntityList<PcbPropertyDetail> GetPcbPropertyDetails(Double itemId, ItemType itemType, PagingInfo pagingInfo = null)
        {
            var query = Query<PcbPropertyDetail>().Join<PcbItemProperty>((x, y) => x.PcbItemPropertyId == y.Id);
            // This applies the same rule as IsPcbCombineItem, so for an item where that check is
            // false, this query returns an empty list.
            if(itemType==ItemType.PCB)
            {
                query.Where<PcbItemProperty>((x, y) => y.ItemId == itemId && y.IsUsePCB && y.CombineType==CombineType.Combine);
            }
            else
            {
                query.Where<PcbItemProperty>((x, y) => y.ItemId == itemId && y.IsUsePCBA && y.ProCombineType == ProCombineType.Combine);
            }

            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary> 根据ID找PCB物料明细 </summary>
        public virtual EntityList<PcbPropertyDetail> GetPcbPropertyDetails(List<Double> ids)
        {
            // Loads details by their own Id without eager loading; unknown ids are skipped.
            var query = Query<PcbPropertyDetail>().Where(p => ids.Contains(p.Id));
            return query.ToList();
        }

        /// <summary> 保存物料属性和明细 </summary>
        public virtual void SavePcbItemProperty(PcbItemProperty pcbItemPro, Int32 qty)
        {
            // When qty is 0 or negative, nothing is saved, including any other pending changes on
            // pcbItemPro.
            if (qty > 0)
            {
                pcbItemPro.CombineMode = "{0}组合1".L10nFormat(qty);
                RepositoryFactory.Save(pcbItemPro);
            }
        }

        /// <summary> PCB修改使用PCB组合方式信息及明细 </summary>
        public virtual PcbItemInfo UpdatePcbItemInfo(PcbItemInfo delPcbInfo)
        {
            // ErrMsg starts empty and stays empty only if no exception is raised, so an empty
            // message on return means success.
            PcbItemInfo pcbInfo = new PcbItemInfo(); pcbInfo.ErrMsg = string.Empty;
            EntityList<PcbPropertyDetail> delPcbIds = new EntityList<PcbPropertyDetail>();
            try
            {
                PcbItemProperty pcbItemProperty = delPcbInfo.PcbItemProperty; List<Double> detailIds = delPcbInfo.DetailIds;
                EntityList<PcbPropertyDetail> propertyDetails = GetPcbPropertyDetailsByProdId(pcbItemProperty.Id);
                // DetailIds names the details to delete. Ids that do not belong to this property
                // row are ignored, because only that row's own details are searched.
                delPcbIds.AddRange(propertyDetails.Where(p => detailIds.Contains(p.Id)));
                IEnumerable<PcbPropertyDetail> newPcbIds = propertyDetails.Where(p => !detailIds.Contains(p.Id));
                using (var trans = DbAccesserFactory.TransactionScope(CYVIVO.Items.ItemEntityDataProvider.ConnectionStringName))
                {
                    // Example: if the remaining details have Qty 2 and 1, qty is 3, the two-detail
                    // check passes, and CombineMode is built from 3. When the remaining total is
                    // 0, CombineMode is kept and only the deletions are saved.
                    var qty = newPcbIds.Sum(p => p.Qty);
                    if (qty > 0)
                    {
                        // The throw comes before any save, so neither the property nor the
                        // deletions are written.
                        if (newPcbIds.Count() < 2) throw new ValidationException("PCB物料明细必须要有两种或两种以上子产品".L10N());
                        pcbItemProperty.CombineMode = "{0}组合1".L10nFormat(qty);
                        RepositoryFactory.Save(pcbItemProperty);
                    }
                    if (delPcbIds.Any())
                    {
                        // Each detail is marked Deleted and the list is saved inside the same
                        // scope as the property save.
                        delPcbIds.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                        RepositoryFactory.Save(delPcbIds);
                    }
                    // Complete is reached only if both saves succeed; an exception skips it, so
                    // the scope does not commit.
                    trans.Complete();
                }
            }
            catch (Exception err)
            {
                // Every exception, including the validation one above, becomes text in ErrMsg, so
                // callers must check that text to detect failure.
                pcbInfo.ErrMsg = err.Message.ToString();
            }
            return pcbInfo;
        }

        /// <summary> 根据物料ID获对应物料的拼板信息 </summary>
        public virtual Int32 GetPanelQty(Double itemId)
        {
            // FirstOrDefault<int> gives 0 when the item has no row, which a caller cannot tell
            // apart from a stored PanelQty of 0.
            return Query<PcbItemProperty>().Where(p => p.ItemId == itemId).Select(p => p.PanelQty).FirstOrDefault<int>();
        }

        ///<summary>获取所有拼板数为组合属性的PCBA工程信息</summary>
        public virtual EntityList<PcbItemProperty> GetPcbaPropertyList()
        {
            // Uses the same PCBA combine rule as IsPcbCombineItem, across all items.
            return Query<PcbItemProperty>().Where(x => x.IsUsePCBA&&x.ProCombineType==ProCombineType.Combine).ToList(null,new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>获取所有使用PCB工程信息</summary>
        public virtual EntityList<PcbItemProperty> GetPcbPropertyList()
        {
            // Only IsUsePCB is tested here; CombineType is not checked, unlike in the PCB combine
            // queries.
            return Query<PcbItemProperty>().Where(x => x.IsUsePCB).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        ///<summary>根据ItemId获取所有料号为Item的PCBA属性信息</summary>
        public virtual EntityList<PcbItemProperty> GetPcbPropertyList(Double ItemId)
        {
            // Unlike the overload without parameters, which tests IsUsePCB, this one filters on
            // IsUsePCBA for a single item.
            return Query<PcbItemProperty>().Where(x => x.IsUsePCBA && x.ItemId == ItemId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary> 获取物料属性及明细  </summary>
        public virtual EntityList<PcbItemProperty> GetPcbItemIsUsePCBProperty(List<double> itemIds)
        {
            // Differs from GetPcbItemProperty(List) only by the IsUsePCB filter, so items with the
            // flag off or with no row are left out.
            return Query<PcbItemProperty>().Where(p => itemIds.Contains(p.ItemId)&&p.IsUsePCB).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
