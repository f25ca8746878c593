/*
 * Query methods for tooling resources (SubResource), their barcodes (SubResourceBar), the finished
 * and attached items each mould produces (MouldMainItem, MouldAttachItem), the links from moulds
 * to production resources (MouldResource), tooling types and tooling strategies. Most methods
 * start a Query, add conditions only for the criteria that are supplied, and load an entity list
 * or project rows into a view model. The active-mould methods share one private helper: it finds
 * every mould linked to the given items as main or attached item, keeps the enabled ones, and then
 * keeps only those with at least one enabled barcode. The controller holds no state of its own,
 * and no method depends on another being called first.
 */
using CYVIVO;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.SubResources;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.APS.SubResources.ViewModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.SubResources
{
    /// <summary>
    /// 进行工装资源信息管理的Controller
    /// </summary>
    public class SubResourceController : DomainController
    {
        /// <summary>
        /// 分页获取工装资源的列表
        /// </summary>
        /// <param name="pagingInfo">分页信息</param>
        /// <param name="keyword">编码关键字</param>
        /// <returns>工装资源列表</returns>
        public virtual EntityList<SubResource> GetSubResourceList(PagingInfo pagingInfo, String keyword)
        {
            // Only tooling in the Using state is listed, whether or not a keyword is given.
            var query = this.Query<SubResource>().Where(p => p.State == State.Using);
            // A code-contains condition is issued only for a non-empty keyword. Pagination and
            // view-property eager loading happen in the final ToList call.
            if (keyword.IsNotEmpty())
                query.Where(p => p.Code.Contains(keyword));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按查询条件获取工装资源：编码、名称、类型、状态，及主物料编码、名称
        /// </summary>
        public virtual EntityList<SubResource> GetSubResourceList(SubResourceCriteria criteria)
        {
            // This overload applies no default state condition. Each criterion issues its own
            // condition only when it is filled in, so empty criteria list tooling in every state.
            var query = this.Query<SubResource>();
            if (criteria.Code.IsNotEmpty())
                query.Where(p => p.Code.Contains(criteria.Code));
            if (criteria.Name.IsNotEmpty())
                query.Where(p => p.Name.Contains(criteria.Name));
            if (criteria.SubResourceTypeId.HasValue)
                query.Where(p => p.SubResourceTypeId == criteria.SubResourceTypeId.Value);
            if (criteria.State.HasValue)
                query.Where(p => p.State == criteria.State.Value);
            // Item code and name are not columns of SubResource. Matching MouldMainItem rows are
            // loaded first and their MouldId values become an id condition on the tooling query.
            // For example, if ItemCode "A" matches main items on moulds 3, 3 and 5, the condition
            // keeps moulds 3 and 5.
            if (criteria.ItemCode.IsNotEmpty() || criteria.ItemName.IsNotEmpty())
            {
                var itemQuery = this.Query<MouldMainItem>();
                if (criteria.ItemCode.IsNotEmpty())
                    itemQuery.Where(p => p.Item.Code.Contains(criteria.ItemCode));
                if (criteria.ItemName.IsNotEmpty())
                    itemQuery.Where(p => p.Item.Name.Contains(criteria.ItemName));
                // Distinct removes repeats when one mould has several matching main items.
                var mouldIds = itemQuery.ToList().Select(p => p.MouldId).Distinct().ToList();
                query.Where(p => mouldIds.Contains(p.Id));
            }
            // An ordering is issued only when the caller supplies one or more order entries.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
                query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取指定工装资源的列表
        /// </summary>
        /// <param name="mouldIdList">工装ID列表</param>
        public virtual EntityList<SubResource> GetMouldList(List<double> mouldIdList, EagerLoadOptions elo = null)
        {
            // SplitContains hands the id collection to the lambda as tmpIds, and the lambda loads
            // the matching tooling. The caller's eager-load options pass through unchanged, and
            // null means the default loading.
            return mouldIdList.SplitContains(tmpIds =>
            {
                return this.Query<SubResource>().
                                                Where(p => tmpIds.Contains(p.Id)).
                                                ToList(null, elo);
            });
        }

        /// <summary>
        /// 获取工装条码信息的列表
        /// </summary>
        /// <param name="criteria">工装资源条码查询条件</param>
        public virtual EntityList<SubResourceBar> GetSubResourceBarList(SubResourceBarCriteria criteria)
        {
            var query = this.Query<SubResourceBar>();
            if (criteria.BarCode.IsNotEmpty())
            {
                query.Where(p => p.Code.Contains(criteria.BarCode));
            }
            if (criteria.SubResourceCode.IsNotEmpty())
            {
                query.Where(p => p.SubResource.Code.Contains(criteria.SubResourceCode));
            }
            // The type condition needs a join to SubResource, because the type id lives on the
            // tooling and not on the barcode. It is issued only for a positive type id.
            if(criteria.SubResourceTypeId!=null && criteria.SubResourceTypeId>0)
            {
                query.Join<SubResource>((a, b) => a.SubResourceId == b.Id).Where<SubResource>((a, b) => b.SubResourceTypeId == criteria.SubResourceTypeId.Value);
            }
            if (criteria.SubResourceName.IsNotEmpty())
            {
                query.Where(p => p.SubResource.Name.Contains(criteria.SubResourceName));
            }

            // Only two states are filtered on. Using selects Using barcodes, and any other
            // supplied state selects Deleted barcodes.
            if (criteria.State.HasValue)
            {
                if (criteria.State == State.Using)
                {
                    query.Where(p => p.State == State.Using);
                }
                else
                {
                    query.Where(p => p.State == State.Deleted);
                }
            }

            // The parent SubResource is loaded along with the view properties, so that callers can
            // read the tooling of each barcode row.
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(SubResourceBar.SubResourceProperty);
            eagerLoad.LoadWithViewProperty();

            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, eagerLoad);
        }

        /// <summary>
        /// 获取工装资源的工装条码列表
        /// </summary>
        /// <param name="mouldId">工装资源ID</param>
        public virtual EntityList<SubResourceBar> GetSubResourceBar(double mouldId)
        {
            // Every barcode of the mould is returned, whatever its state. Ordering is by state,
            // then by code.
            var query = this.Query<SubResourceBar>().Where(p => p.SubResourceId == mouldId);
            return query.OrderByDescending(p => p.State).OrderBy(p => p.Code).ToList();
        }

        #region MouldMainItem
        /// <summary>
        /// 获取成品工装数据列表
        /// </summary>
        public virtual EntityList<MouldMainItem> GetMouldMainItem()
        {
            return this.Query<MouldMainItem>().ToList();
        }

        /// <summary>
        /// 获取成品工装信息数据列表(标准工序时间，成品ID，工装ID)
        /// </summary>
        public virtual List<MouldMainItemInfo> GetMouldMainItemInfos()
        {
            // The projection reads only the standard time (Sam), item id and mould id, and these
            // rows are materialized as MouldMainItemInfo.
            var query = this.Query<MouldMainItem>().Select(p => new
            {
                Sam = p.Sam,
                ItemId = p.ItemId,
                MouldId = p.MouldId
            });
            var result = query.ToList<MouldMainItemInfo>().ToList();
            return result;
        }

        /// <summary>
        /// 获取指定工装的工装成品列表
        /// </summary>
        public virtual EntityList<MouldMainItem> GetMouldMainItemList(double mouldId)
        {
            // An unknown mould id yields an empty list instead of null. A known mould returns its
            // own MouldMainItemList property.
            var mould = this.Query<SubResource>().Where(p => p.Id == mouldId).FirstOrDefault();
            if (mould != null)
            {
                var list = mould.MouldMainItemList;
                return list;
            }
            else
                return new EntityList<MouldMainItem>();
        }
        #endregion MouldMainItem

        #region ActiveMould
        /// <summary>
        /// 物料（主料或附料）所在、可用且有可用条码的模具Id
        /// </summary>
        private List<double> GetActiveMouldIds(List<double> itemIdList)
        {
            // Empty or null input returns at once, so no query runs with an empty id list.
            if (itemIdList == null || itemIdList.Count == 0) return new List<double>();
            // Moulds are collected from both kinds of item link: rows where the item is the main
            // item and rows where it is an attached item.
            var mouldIds = this.Query<MouldMainItem>().Where(p => itemIdList.Contains(p.ItemId)).ToList().Select(p => p.MouldId).ToList();
            mouldIds.AddRange(this.Query<MouldAttachItem>().Where(p => itemIdList.Contains(p.ItemId)).ToList().Select(p => p.MouldId));
            mouldIds = mouldIds.Distinct().ToList();
            // Each stage stops early on an empty result, which spares the later queries.
            if (mouldIds.Count == 0) return mouldIds;
            // Of the linked moulds, only those in the Enable state survive.
            var activeMouldIds = this.Query<SubResource>().Where(p => mouldIds.Contains(p.Id) && p.State == State.Enable).ToList().Select(p => p.Id).ToList();
            if (activeMouldIds.Count == 0) return activeMouldIds;
            // A mould is finally kept only if at least one of its barcodes is enabled. For
            // example, items [10] link to moulds 1 and 2; if mould 2 is not enabled and mould 1
            // has an enabled barcode, the result is [1].
            return this.Query<SubResourceBar>().Where(p => activeMouldIds.Contains(p.SubResourceId) && p.State == State.Enable)
                .ToList().Select(p => p.SubResourceId).Distinct().ToList();
        }

        /// <summary>
        /// 获取物料可用的模具：每个模具成品（主料）一行，其附料各一行
        /// </summary>
        /// <param name="itemIdList">物料Id</param>
        public virtual EntityList<MouldViewModel> GetActiveMould(List<double> itemIdList)
        {
            var result = new EntityList<MouldViewModel>();
            // The active mould ids decide the whole result, and an empty set returns an empty
            // list.
            var mouldIds = GetActiveMouldIds(itemIdList);
            if (mouldIds.Count == 0) return result;
            // Moulds, their main items, their attached items and the referenced items are each
            // loaded in a single query. Lookups are then done in memory, not one query per row.
            var moulds = this.Query<SubResource>().Where(p => mouldIds.Contains(p.Id)).ToList().ToDictionary(p => p.Id);
            var mainItems = this.Query<MouldMainItem>().Where(p => mouldIds.Contains(p.MouldId)).ToList().ToList();
            var attachItems = this.Query<MouldAttachItem>().Where(p => mouldIds.Contains(p.MouldId)).ToList().ToList();
            // Item ids from main and attached rows are merged so that one query can fetch every
            // item code and name the rows need.
            var itemIds = mainItems.Select(p => p.ItemId).Concat(attachItems.Select(p => p.ItemId)).Distinct().ToList();
            var items = this.Query<CYVIVO.Items.Item>().Where(p => itemIds.Contains(p.Id)).ToList().ToDictionary(p => p.Id);
            // Attached items are grouped under the id of the main item they belong to, so each
            // main item finds its attachments by key.
            var attachDic = attachItems.GroupBy(p => p.MouldMainItemId).ToDictionary(p => p.Key, p => p.ToList());
            foreach (var mainItem in mainItems)
            {
                // Main items were loaded for active mould ids only, so their mould is present in
                // the dictionary.
                var mould = moulds[mainItem.MouldId];
                result.Add(ToMouldViewModel(mould, mainItem.Id, mainItem.Id, mainItem.ItemId, mainItem.Qty, mainItem.Sam, mainItem.IsSameMode, true, mainItem.InsertProperties, items));
                List<MouldAttachItem> attaches;
                // A main item with no attachments gives just its own row.
                if (!attachDic.TryGetValue(mainItem.Id, out attaches)) continue;
                foreach (var attach in attaches)
                {
                    // An attached row keeps its own id, item, quantity, Sam and InsertProperties.
                    // It takes MouldMainItemId and IsSameMode from its main item and has
                    // IsMainItem set to false, so callers can regroup the rows under their main
                    // item.
                    result.Add(ToMouldViewModel(mould, attach.Id, mainItem.Id, attach.ItemId, attach.Qty, attach.Sam, mainItem.IsSameMode, false, attach.InsertProperties, items));
                }
            }
            // The rows are built in memory rather than loaded, and the list is marked as saved
            // before it is returned.
            result.MarkSaved();
            return result;
        }

        /// <summary>
        /// Builds one flat row. Mould fields come from the tooling; item fields come from the
        /// passed values and the item dictionary. Id and MouldItemId both hold mouldItemId, which
        /// is the main or attached link id.
        /// </summary>
        private static MouldViewModel ToMouldViewModel(SubResource mould, double mouldItemId, double mouldMainItemId, double itemId, decimal qty, decimal sam,
            bool isSameMode, bool isMainItem, string insertProperties, Dictionary<double, CYVIVO.Items.Item> items)
        {
            CYVIVO.Items.Item item;
            // If the item is not in the dictionary, item stays null and ItemCode and ItemName
            // become null, without an exception.
            items.TryGetValue(itemId, out item);
            return new MouldViewModel
            {
                Id = mouldItemId,
                MouldId = mould.Id,
                MouldCode = mould.Code,
                MouldName = mould.Name,
                Remark = mould.Remark,
                State = mould.State,
                MouldMainItemId = mouldMainItemId,
                MouldItemId = mouldItemId,
                Qty = qty,
                Sam = sam,
                IsSameMode = isSameMode,
                IsMainItem = isMainItem,
                InsertProperties = insertProperties,
                ItemId = itemId,
                ItemCode = item?.Code,
                ItemName = item?.Name
            };
        }

        /// <summary>
        /// 获取物料可用模具的可用条码（子资源）
        /// </summary>
        /// <param name="itemIdList">物料Id</param>
        public virtual EntityList<SubResourceBar> GetActiveSubResourceBar(List<double> itemIdList)
        {
            // Only enabled barcodes are returned, of the moulds that GetActiveMouldIds keeps for
            // the items.
            var mouldIds = GetActiveMouldIds(itemIdList);
            if (mouldIds.Count == 0) return new EntityList<SubResourceBar>();
            return this.Query<SubResourceBar>().Where(p => mouldIds.Contains(p.SubResourceId) && p.State == State.Enable).ToList();
        }

        /// <summary>
        /// 获取物料可用模具对应的成型产线
        /// </summary>
        /// <param name="itemIdList">物料Id</param>
        public virtual EntityList<MouldResource> GetActiveMouldResource(List<double> itemIdList)
        {
            // Returns the links of active moulds to production resources, ordered by Priority.
            // Unlike GetMouldResByMould, this method places no condition on the resource state.
            var mouldIds = GetActiveMouldIds(itemIdList);
            if (mouldIds.Count == 0) return new EntityList<MouldResource>();
            return this.Query<MouldResource>().Where(p => mouldIds.Contains(p.MouldId)).OrderBy(p => p.Priority).ToList();
        }
        #endregion ActiveMould


        #region MouldResource
        /// <summary>
        /// 通过工装获取可以使用该工装的资源
        /// </summary>
        /// <param name="mouldIdList">工装ID的列表</param>
        public virtual List<MouldResourceViewModel> GetMouldResByMould(List<double> mouldIdList)
        {
            // The join to WipResource keeps only links whose resource is in the Using state.
            var query = this.Query<MouldResource>().
                            Join<CYVIVO.Resources.WipResources.WipResource>((a, b) => a.WipResourceId == b.Id).
                            Where<CYVIVO.Resources.WipResources.WipResource>((a, b) => b.ResourceState == ResourceState.Using);
            // A null or empty mould list issues no mould condition, so every link to a Using
            // resource is returned.
            if (mouldIdList !=null&& mouldIdList.Count>0)
            {
                query.Where(p => mouldIdList.Contains(p.MouldId));
            }
            // ProcessTechTypeId comes from the joined resource, while the other columns come from
            // the link row.
            var result = query.Select<CYVIVO.Resources.WipResources.WipResource>((p, q) => new
                                            {
                                                MouldId = p.MouldId,
                                                WipResourceId = p.WipResourceId,
                                                Priority = p.Priority,
                                                ProcessTechTypeId=q.ProcessTechTypeId
                                            }
                                        ).ToList<MouldResourceViewModel>();
            return result.ToList();
        }

        /// <summary>
        /// 通过资源Id获取MouldRes
        /// </summary>
        /// <param name="resIdList">资源的Id存储列表</param>
        /// <returns></returns>
        public virtual EntityList<MouldResource> GetMouldRes(List<double> resIdList)
        {
            // The Using-resource join matches GetMouldResByMould. Here the optional list filters
            // on resource ids instead of mould ids.
            var query = this.Query<MouldResource>().
                            Join<CYVIVO.Resources.WipResources.WipResource>((a, b) => a.WipResourceId == b.Id).
                            Where<CYVIVO.Resources.WipResources.WipResource>((a, b) => b.ResourceState == ResourceState.Using);
            if (resIdList != null && resIdList.Count > 0)
            {
                query.Where(p => resIdList.Contains(p.WipResourceId));
            }
            return query.ToList();
        }

        /// <summary>
        /// 分页获取模具类资源的列表
        /// </summary>
        /// <param name="pagingInfo">分页信息</param>
        /// <param name="keyword">编码关键字</param>
        /// <returns>资源列表</returns>
        public virtual EntityList<CYVIVO.Resources.WipResources.WipResource> GetResourcesIsMolding(PagingInfo pagingInfo, String keyword)
        {
            // Resources must be marked as mould resources, be in use, and have a source type whose
            // numeric value is 0 or 1.
            var query =this.Query<CYVIVO.Resources.WipResources.WipResource>().
                        Where(p => p.AlgorithmMarking == AlgorithmMarking.Mould && p.ResourceState == ResourceState.Using &&
                        ((int)p.SourceType == 0 || (int)p.SourceType == 1));
            if (keyword.IsNotEmpty())
                query.Where(p => p.Code.Contains(keyword));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion MouldResource

        /// <summary>
        /// 用于判断两个造型物料列表各元素的包含关系
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public virtual bool CompareList(List<string> a,List<string> b)
        {
            // Lists of different length are unequal at once.
            if (a.Count != b.Count)
            {
                return false;
            }
            else
            {
                int i = 0;
                int k = 0;
                // Each element of a is searched for in b. If the inner loop runs to the end, k
                // equals b.Count and no match was found.
                for(i=0;i<a.Count;i++)
                {
                    for(k =0;k<b.Count;k++)
                    {
                        if (a[i] == b[k])
                        {
                            break;
                        }
                    }
                    // Only membership from a into b is checked, and duplicates are not counted.
                    // For example, a = ["x","x"] and b = ["x","y"] return true.
                    if (k == b.Count)
                        return false;
                }
                return true;
            }
        }
        ///<summary>
        ///是否被工装资源条码用到
        /// </summary>
        public virtual bool IsReferencedBySubResourceBar(double subResourceId)
        {
            // Any barcode row counts, whatever its state.
            IEntityQueryer<SubResourceBar> query = this.Query<SubResourceBar>();
            query = query.Where(p => p.SubResourceId == subResourceId);
            return query.Count() > 0;
        }

        /// <summary>
        /// 用于清除MouldAttachItem中的数据
        /// </summary>
        /// <param name="mainItem"></param>
        public virtual void ClearMouldAttachItem(MouldMainItem mainItem)
        {
            // Only the in-memory attachment list of the given main item is cleared. The method
            // itself issues no save.
            if (mainItem.MouldAttachItemList.Any())
            {
                mainItem.MouldAttachItemList.Clear();
            }
        }

        /// <summary>
        /// 获取工装与工装条码的关系列表(工装ID，工装条码ID)
        /// </summary>
        /// <param name="mouldIdList">工装资源ID列表</param>
        /// <returns>工装条码关系列表</returns>
        public virtual List<MouldBarRelation> GetSubResourceBarRelation(List<double> mouldIdList)
        {
            // Only Using barcodes are mapped. A null or empty mould list returns the relation rows
            // of every Using barcode.
            var query = this.Query<SubResourceBar>().Where(p => p.State == State.Using);
            if (mouldIdList != null && mouldIdList.Count > 0)
            {
                query = query.Where(p => mouldIdList.Contains(p.SubResourceId));
            }
            var result = query.Select(p => new
            {
                MouldId = p.SubResourceId,
                MouldBarId = p.Id
            }).ToList<MouldBarRelation>().ToList();
            return result;
        }



        /// <summary>
        /// 获取工装条码ID与条码
        /// </summary>
        /// <param name="SubResourceBarIdList">工装条码ID列表</param>
        /// <returns>工装条码列表</returns>
        public virtual List<MouldBarCodeViewModel> GetSubResourceBarCode(List<double> SubResourceBarIdList)
        {
            // Likewise limited to Using barcodes. A null or empty id list returns the id and code
            // of every Using barcode.
            var query = this.Query<SubResourceBar>().Where(p => p.State == State.Using);
            if (SubResourceBarIdList != null && SubResourceBarIdList.Count > 0)
            {
                query = query.Where(p => SubResourceBarIdList.Contains(p.Id));
            }
            var result = query.Select(p => new
            {
                MouldBarId = p.Id,
                MouldBarCode = p.Code
            }).ToList<MouldBarCodeViewModel>().ToList();
            return result;
        }

        /// <summary>
        /// 获取指定类型工装资源的列表
        /// </summary>
        /// <param name="keyword">编码或名称关键字</param>
        /// <returns>工装资源列表</returns>
        public virtual EntityList<SubResource> GetSubResources(List<AlgorithmMarking> typeList, PagingInfo pageInfo, String keyword)
        {
            // The enum values are cast to int so that the Contains condition compares plain
            // integers with the cast type marking.
            var typeIndex = typeList.Select(p=>(int)p).ToList();
            var query = this.Query<SubResource>();
            if (keyword.IsNotEmpty())
            {
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }
            // An empty type list issues no type condition. Otherwise the join to SubResourceType
            // keeps tooling whose type carries one of the markings.
            if (typeIndex.Count > 0)
            {
                query.Join<SubResourceType>((a, b) => a.SubResourceTypeId == b.Id)
                    .Where<SubResourceType>((a, b) => typeIndex.Contains((int)b.AlgorithmMarking));//工装
            }
            return query.ToList(pageInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取指定工装类型的工装资源列表
        /// </summary>
        /// <param name="subResTypeId"></param>
        /// <param name="pageInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<SubResource> GetSubResources(double subResTypeId, PagingInfo pageInfo, String keyword)
        {
            // The type id condition is always issued, and the keyword may match either code or
            // name.
            var query = this.Query<SubResource>().Where(p => p.SubResourceTypeId == subResTypeId);
            if (keyword.IsNotEmpty())
            {
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }
            return query.ToList(pageInfo, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 获取指定Id的工装信息
        /// </summary>
        /// <param name="ids">工装Id</param>
        /// <returns>工装列表</returns>
        public virtual EntityList<SubResource> GetSubResources(List<double> ids)
        {
            // A null or empty id list loads all tooling, in every state.
            if (ids == null || ids.Count == 0)
            {
                return this.Query<SubResource>().ToList();
            }
            else
            {
                return ids.SplitContains(tmpIds =>
                {
                    return this.Query<SubResource>().
                                                    Where(p => tmpIds.Contains(p.Id)).
                                                    ToList();
                });
            }
        }

        /// <summary>
        /// 获取全部工装资源的信息
        /// </summary>
        /// <returns>ID、编码、名称、备注、工装资源类型ID、类型名称、算法标识、状态</returns>
        public virtual List<SubResourceInfo> GetSubResourceInfos()
        {
            var query = this.Query<SubResource>().Join<SubResourceType>((r, t) => r.SubResourceTypeId == t.Id).                       
                         Select<SubResourceType>((r, t) => new
                         {
                             Id = r.Id,
                             Code = r.Code,
                             Name = r.Name,
                             Remark = r.Remark,
                             SubResourceTypeId = r.SubResourceTypeId,
                             SubResourceTypeName=t.Name,
                             AlgorithmMarking=t.AlgorithmMarking,
                             State=r.State
                         });
            var result = query.ToList<SubResourceInfo>().ToList();
            return result;
        }

        /// <summary>
        /// Lists tooling types by code or name keyword and by algorithm marking. The markings are
        /// cast to int for the Contains condition, and an empty marking list issues no marking
        /// condition.
        /// </summary>
        public virtual EntityList<SubResourceType> GetSubResourceTypes(List<AlgorithmMarking> typeList, PagingInfo pageInfo, String keyword)
        {
            var typeIndex = typeList.Select(p => (int)p).ToList();
            var query = this.Query<SubResourceType>();
            if (keyword.IsNotEmpty())
            {
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }
            if (typeList.Count > 0)
            {
                query.Where(p => typeIndex.Contains((int)p.AlgorithmMarking));
            }
            return query.ToList(pageInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        

        /// <summary>
        /// 获取工装策略及其明细
        /// </summary>
        /// <returns>工装策略列表</returns>
        public virtual EntityList<CYVIVO.APS.SubResStrategys.SubResStrategy> GetSubResStrategys(List<double> ids)
        {
            // Each strategy is loaded with its detail rows.
            var elo = new EagerLoadOptions();
            elo.LoadWith(SubResStrategys.SubResStrategy.SubResStrategyDtlListProperty);
            // A null or empty id list loads every strategy. Otherwise the ids go through
            // SplitContains with the same eager loading.
            if (ids == null || ids.Count == 0)
            {
                return this.Query<SubResStrategys.SubResStrategy>().ToList(null, elo);
            }
            else
            {
                return ids.SplitContains(tmpIds =>
                {
                    return this.Query<SubResStrategys.SubResStrategy>().
                                                    Where(p => tmpIds.Contains(p.Id)).
                                                    ToList(null, elo);
                });
            }
        }

        /// <summary>
        /// 通过ID获取启用的工装资源
        /// </summary>
        /// <param name="subResId"></param>
        /// <returns></returns>
        public virtual SubResource GetSubResource(double subResId)
        {
            // Tooling that exists but is not in the Using state gives null, the same as an unknown
            // id.
            var query = this.Query<SubResource>().Where(x => x.State == State.Using && x.Id == subResId);

            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
        }

        /// <summary>
        /// 获取所有工装条码信息
        /// </summary>
        /// <returns></returns>
        public virtual List<SubResourceBarInfo> GetSubResourceBarInfos()
        {
            // Every barcode is projected, in every state, with its validity times and tooling id.
            var query = this.Query<SubResourceBar>().
                         Select( p => new
                         {
                             Id = p.Id,
                             Code = p.Code,
                             StartTime=p.StartTime,
                             EndTime=p.EndTime,
                             State=p.State,
                             SubResourceId = p.SubResourceId
                         });
            var subResourceBarInfos = query.ToList<SubResourceBarInfo>().ToList();
            return subResourceBarInfos;
        }

        /// <summary>
        /// Loads all barcodes as entities, with no condition.
        /// </summary>
        public virtual EntityList<SubResourceBar> GetSubResourceBars()
        {
            var subResBars = this.Query<SubResourceBar>().ToList();
            return subResBars;
        }

        /// <summary>
        /// Barcodes are joined to their tooling and to the tooling type. In the Where lambdas, x is
        /// the barcode and y the tooling; in the Select lambda, z is the barcode, x the tooling and
        /// y the type.
        /// </summary>
        public virtual IList<SpecifiedSubResourceBarViewModel> GetSubResourceBarsByType(List<double> subResTypeIds, List<double> subResIds = null)
        {
            var query = this.Query<SubResourceBar>()
                            .Join<SubResource>((c,d)=>c.SubResourceId==d.Id)
                            .Join<SubResource, SubResourceType>((x, y) => x.SubResourceTypeId == y.Id);
            // The type condition also leaves out Deleted barcodes. It is issued only when type ids
            // are given.
            if (subResTypeIds != null && subResTypeIds.Count > 0)
            {
                query.Where<SubResource>((x, y) => subResTypeIds.Contains(y.SubResourceTypeId)&&x.State!=State.Deleted);
            }
           
               

            // When both lists are given, both conditions are issued and a barcode must satisfy
            // both. When neither is given, barcodes in every state are returned.
            if (subResIds != null && subResIds.Count > 0)
            {
                query.Where<SubResource>((x, y) => subResIds.Contains(y.Id) && x.State != State.Deleted);
            }

            // Each row flattens the type, the tooling and the barcode into one
            // SpecifiedSubResourceBarViewModel.
            query.Select<SubResource, SubResourceType>((z, x, y) => new
            {
                SubResourceTypeId = y.Id,
                SubResourceTypeName = y.Name,
                SubResourceId = x.Id,
                SubResourceCode = x.Code,
                SubResourceName = x.Name,
                StartTime = z.StartTime,
                EndTime = z.EndTime,
                SubResourceBarId = z.Id,
                SubResourceBarCode = z.Code,
                State = z.State
            });
            var result = query.ToList<SpecifiedSubResourceBarViewModel>();
            return result;
        }

        /// <summary>
        /// This is the same join and projection as GetSubResourceBarsByType, with only the tooling
        /// id condition. A null or empty list issues no condition, so Deleted barcodes are
        /// included.
        /// </summary>
        public virtual IList<SpecifiedSubResourceBarViewModel> GetSubResourceBarsBySubResIds(List<double> subResIds)
        {
            var query = this.Query<SubResourceBar>()
                            .Join<SubResource>((c, d) => c.SubResourceId == d.Id)
                            .Join<SubResource, SubResourceType>((x, y) => x.SubResourceTypeId == y.Id);
            
            if (subResIds != null && subResIds.Count > 0)
            {
                query.Where<SubResource>((x, y) => subResIds.Contains(y.Id) && x.State != State.Deleted);
            }

            query.Select<SubResource, SubResourceType>((z, x, y) => new
            {
                SubResourceTypeId = y.Id,
                SubResourceTypeName = y.Name,
                SubResourceId = x.Id,
                SubResourceCode = x.Code,
                SubResourceName = x.Name,
                StartTime = z.StartTime,
                EndTime = z.EndTime,
                SubResourceBarId = z.Id,
                SubResourceBarCode = z.Code,
                State = z.State
            });
            var result = query.ToList<SpecifiedSubResourceBarViewModel>();
            return result;
        }

        /// <summary>
        /// 判断工装资源是否被工装策略引用
        /// </summary>
        /// <param name="subResourceId"></param>
        /// <returns></returns>
        public virtual bool IsReferencedBySubResStrategy(double subResourceId)
        {
            var query = this.Query<SubResStrategys.SubResStrategyDtl>().Where(p => p.SubResourceId == subResourceId);
            return query.Count() > 0;
        }

        /// <summary>
        /// Returns true when at least one tooling row of any state uses the type, for example
        /// before the type is deleted.
        /// </summary>
        public virtual bool IsReferencedBySubResource(double subResTypeId)
        {
            return this.Query<SubResource>().Where(p => p.SubResourceTypeId == subResTypeId).Count() > 0;
        }

        /// <summary>
        /// The attachments of one main item are loaded with their Item entity.
        /// </summary>
        public virtual EntityList<MouldAttachItem> GetMouldAttachItemsByMainItem(double mId)
        {
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(MouldAttachItem.ItemProperty);
            var mouldAttachItemList = this.Query<MouldAttachItem>().Where(p => p.MouldMainItemId == mId).ToList(null, eagerLoad);
            return mouldAttachItemList;
        }

        /// <summary>
        /// 根据工装码获取工装条
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual SubResourceBar GetSubResourceBarByCode(string code)
        {
            // Exact code match; the first match or null is returned.
            return this.Query<SubResourceBar>().Where(p => p.Code == code).FirstOrDefault(); ;
        }

        /// <summary>
        /// 根据工装码获取工装
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual SubResource GetSubResourceByCode(string code)
        {
            return this.Query<SubResource>().Where(p => p.Code == code).FirstOrDefault(); ;
        }

        /// <summary>
        /// 获取所有工装类
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<SubResourceType> GetAllSubResourceType()
        {
            return this.Query<SubResourceType>().ToList(); ;
        }


        /// <summary>
        /// 根据工装条码获取工装条
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual SubResourceBar GetSubResourceByCodeOrName(string code)
        {
            // Only an exact match on the barcode Code is issued; tooling names are not searched.
            // The matches are loaded and then the first, or null, is taken.
            return this.Query<SubResourceBar>().Where(p => p.Code == code).ToList().FirstOrDefault();
        }

        public virtual EntityList<SubResourceBar> GetSubResourceBarsForEditor(PagingInfo pagingInfo, String keyword)
        {
            // Barcodes qualify only if their tooling type is marked as a plain sub-resource. The
            // keyword is matched against the barcode code.
            var query = this.Query<SubResourceBar>()
                .Join<SubResource>((srb, sr) => srb.SubResourceId == sr.Id)
                .Join<SubResource, SubResourceType>((sr, srt) => sr.SubResourceTypeId == srt.Id)
                .Where<SubResourceType>((srb, srt) => srt.AlgorithmMarking == AlgorithmMarking.SubResource);
            if (keyword.IsNotEmpty())
                query.Where(p => p.Code.Contains(keyword));
            return query.ToList(pagingInfo);
        }

        public virtual EntityList<SubResourceBar> GetMouldBarsForEditor(PagingInfo pagingInfo, String keyword)
        {
            // This is the same as GetSubResourceBarsForEditor, except that the tooling type must
            // be marked as a mould.
            var query = this.Query<SubResourceBar>()
                .Join<SubResource>((srb, sr) => srb.SubResourceId == sr.Id)
                .Join<SubResource, SubResourceType>((sr, srt) => sr.SubResourceTypeId == srt.Id)
                .Where<SubResourceType>((srb, srt) => srt.AlgorithmMarking == AlgorithmMarking.Mould);
            if (keyword.IsNotEmpty())
                query.Where(p => p.Code.Contains(keyword));
            return query.ToList(pagingInfo);
        }
        /// <summary>
        /// 获取启用的工装条总数
        /// </summary>
        /// <param name="subResourceId"></param>
        /// <returns></returns>
        public virtual int GetBarCountBySubResId(double subResourceId)
        {
            // A non-positive id returns 0 without a query. Only Using barcodes are counted.
            if (subResourceId > 0)
            {
                return this.Query<SubResourceBar>().Where(p => p.SubResourceId == subResourceId && p.State == State.Using).Count();
            }
            else
                return 0;
        }

        /// <summary>
        /// 根据工装ID获取工作中心列表
        /// </summary>
        public virtual List<double> GetWipResourceIdsByMouldId(double mouldId)
        {
            // No condition is placed on the resource state here, unlike GetMouldResByMould.
            var wipResIds = this.Query<MouldResource>()
                                .Where(p => p.MouldId == mouldId)
                                .Select(p => p.WipResourceId).ToList<double>().ToList();
            return wipResIds;
        }


        /// <summary>
        /// Maps tooling id to name across all tooling, including tooling that is not in use.
        /// </summary>
        public virtual Dictionary<double, string> GetSubResourceIdNameDic()
        {
            var dicList = this.Query<SubResource>().ToList();
            var result = dicList.ToDictionary(p => p.Id, p => p.Name);
            return result;
        }

        /// <summary>
        /// The values are barcode codes, since barcodes are looked up by code.
        /// </summary>
        public virtual Dictionary<double, string> GetSubResourceBarIdNameDic()
        {
            var dicList = this.Query<SubResourceBar>().ToList();
            var result = dicList.ToDictionary(p => p.Id, p => p.Code);
            return result;
        }
    }
}
