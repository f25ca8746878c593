/*
 * Serves lookup data to the quality system's API: suppliers, items, workshops, customers, defect
 * codes, open work orders, processes, work groups and inspection modes. It also returns inspection
 * task summaries and stores uploaded attachments. Most API methods turn the optional page number
 * and size of their query object into a PagingInfo, then run an entity query, either directly or
 * through a helper further down. They then copy id, code and name fields into flat info objects.
 * Item and work-order lookups can be narrowed by inspection group through a chain of joins from
 * item to item category to inspection group, and for work orders on to the group's users.
 * Attachment upload decodes base64 content into attachment entities and saves them in one batch.
 */
using CYVIVO.Api;
using CYVIVO.Core.Inspections;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.ApiModel.InspectionMode;
using CYVIVO.QMS.ApiModel.Process;
using CYVIVO.QMS.ApiModel.WorkGroup;
using CYVIVO.QMS.ApiModel.WorkOrder;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.Resources;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Rbac;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Tech.Processs;
using System;
using System.Collections.Generic;
using System.Linq;
using WorkOrderState = CYVIVO.Core.WorkOrders.WorkOrderState;

namespace CYVIVO.QMS.ApiInterface
{
    /// <summary>
    /// Each public method carrying ApiService attributes takes a query-info object and returns an
    /// info list. The unattributed virtual methods build the entity queries those API methods rely
    /// on, using Query&lt;T&gt; from DomainController.
    /// </summary>
    public class QmsApiController : DomainController
    {
        #region 供应商
        [ApiService("获取供应商信息集合")]
        [ApiReturn(typeof(SupplierInfoList), "供应商信息集合")]
        public virtual SupplierInfoList GetSuppliers(SupplierQueryInfo queryInfo)
        {
            var apiResult = new SupplierInfoList();
            // Stays null unless both PageNumber and PageSize are given, so a request with only one
            // of them reaches ToList exactly like a request with neither.
            PagingInfo pgInfo = null;

            if (queryInfo.PageNumber.HasValue && queryInfo.PageSize.HasValue)
            {
                pgInfo = new PagingInfo()
                {
                    PageNumber = queryInfo.PageNumber.Value,
                    PageSize = queryInfo.PageSize.Value
                };
            }

            var query = this.Query<Supplier>();
            // Only suppliers in the Enable state are listed, whatever the keyword.
            query.Where(p => p.State == State.Enable);
            if (queryInfo.Keyword.IsNotEmpty())
            {
                // The keyword is matched against code or name and is only applied when it is
                // non-empty.
                query.Where(p => p.Code.Contains("%" + queryInfo.Keyword + "%") || p.Name.Contains("%" + queryInfo.Keyword + "%"));
            }

            var suppliers = query.ToList(pgInfo);

            List<SupplierInfo> supplierInfoList = new List<SupplierInfo>();
            foreach (var item in suppliers)
            {
                SupplierInfo info = new SupplierInfo();
                info.Id = item.Id;
                info.Code = item.Code;
                info.Name = item.Name;

                supplierInfoList.Add(info);
            }

            apiResult.SupplierList = supplierInfoList;
            // TotalCount comes from a separate Count call on the filtered query rather than from
            // the fetched list.
            apiResult.TotalCount = query.Count();

            return apiResult;
        }
        #endregion

        #region 物料/产品
        [ApiService("获取物料/产品信息集合")]
        [ApiReturn(typeof(ItemInfoList), "物料/产品信息集合")]
        public virtual ItemInfoList GetItems(ItemQueryInfo queryInfo)
        {
            var apiResult = new ItemInfoList();
            PagingInfo pgInfo = null;

            if (queryInfo.PageNumber.HasValue && queryInfo.PageSize.HasValue)
            {
                pgInfo = new PagingInfo()
                {
                    PageNumber = queryInfo.PageNumber.Value,
                    PageSize = queryInfo.PageSize.Value
                };
            }
            List<ItemInfo> itemInfoList = new List<ItemInfo>();
            EntityList<Item> items = null;
            // Without an inspection type, the plain item helper is used with only the keyword.
            // supplierId and state are passed as null, so there is no supplier join and no state
            // filter, overriding the helper's Valid default.
            if (queryInfo.InspType == null)
            {
                items = GetItems(pgInfo, queryInfo.Keyword, supplierId: null, state: null);
            }
            else
            {
                List<ItemType> itemTypeValueList = null;
                List<int> intList = null;
                // For these five inspection types the result is limited to Material and Product
                // items. For example, InspType = FAI gives a two-entry int list, while any other
                // type leaves intList null, so no item-type filter is added.
                if (new List<InspectionType>() { InspectionType.FirstInspection, InspectionType.PatrolInspection, InspectionType.FinalInspection, InspectionType.FAI, InspectionType.ProductionRiskInspection }.Contains(queryInfo.InspType.Value))
                {
                    itemTypeValueList = new List<ItemType>() { ItemType.Material, ItemType.Product };
                    // The types are cast to int because the group helper compares (int)p.Type
                    // against this list.
                    intList = (itemTypeValueList.Select(p => (int)p)).ToList();
                }
                // state is passed as null here too, so items of any state can come back on this
                // path.
                items = GetItemsFormInspectionGroup(intList, null, queryInfo.Keyword, queryInfo.InspType, queryInfo.InspGroupId, pgInfo);
            }
            foreach (var item in items)
            {
                ItemInfo info = new ItemInfo();
                info.ItemId = item.Id;
                info.ItemCode = item.Code;
                info.ItemName = item.Name;

                itemInfoList.Add(info);
            }
            apiResult.ItemList = itemInfoList;
            // TotalCount is read from the entity list rather than counted from itemInfoList.
            apiResult.TotalCount = items.TotalCount;

            return apiResult;
        }
        /// <summary>
        /// Builds an item query from optional filters, and each null or empty argument leaves its
        /// filter out. state defaults to Valid only when the argument is omitted; an explicit null,
        /// as GetItems passes, drops the state filter.
        /// </summary>
        public virtual EntityList<Item> GetItems(PagingInfo pagingInfo, string keyword, double? supplierId, ItemType? itemType = null, Domain.State? state = Domain.State.Valid)
        {
            var query = this.Query<Item>();

            if (supplierId.HasValue)
                query.Join<CYVIVO.CSM.Suppliers.SupplierItem>((x, y) => x.Id == y.ItemId && y.SupplierId == supplierId);
            if (keyword.IsNotEmpty())
                query.Where(p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%"));
            if (itemType.HasValue)
                query.Where(p => p.Type == itemType);
            if (state.HasValue)
                query.Where(p => p.State == state);

            return query.ToList(pagingInfo);
        }
        #endregion

        #region 车间信息查询
        [ApiService("获取车间信息集合")]
        [ApiReturn(typeof(WorkShopInfoList), "车间信息集合")]
        public virtual WorkShopInfoList GetWorkShops(WorkShopQueryInfo queryInfo)
        {
            var apiResult = new WorkShopInfoList();
            PagingInfo pgInfo = null;

            if (queryInfo.PageNumber.HasValue && queryInfo.PageSize.HasValue)
            {
                pgInfo = new PagingInfo()
                {
                    PageNumber = queryInfo.PageNumber.Value,
                    PageSize = queryInfo.PageSize.Value
                };
            }
            List<WorkShopInfo> workShopInfoList = new List<WorkShopInfo>();

            // The helper also restricts workshops to those with InvOrgId 0 or the current
            // inventory organisation.
            var items = this.GetEnterprises(EnterpriseType.WorkShop, pgInfo, queryInfo.Keyword);
            foreach (var item in items)
            {
                WorkShopInfo info = new WorkShopInfo();
                info.Id = item.Id;
                info.Code = item.Code;
                info.Name = item.Name;

                workShopInfoList.Add(info);
            }

            apiResult.WorkShopList = workShopInfoList;
            // TotalCount comes from the entity list, so it counts every workshop the keyword keeps.
            apiResult.TotalCount = items.TotalCount;

            return apiResult;
        }
        #endregion

        #region 客户信息查询
        [ApiService("获取客户信息集合")]
        [ApiReturn(typeof(ItemInfoList), "客户信息集合")]
        public virtual CustomerInfoList GetCustomers(CustomerQueryInfo queryInfo)
        {
            var apiResult = new CustomerInfoList();
            PagingInfo pgInfo = null;

            if (queryInfo.PageNumber.HasValue && queryInfo.PageSize.HasValue)
            {
                pgInfo = new PagingInfo()
                {
                    PageNumber = queryInfo.PageNumber.Value,
                    PageSize = queryInfo.PageSize.Value
                };
            }
            List<CustomerInfo> customerInfoList = new List<CustomerInfo>();

            // Only customers in the Enable state come back; see the helper below for how the
            // keyword is applied.
            var items = this.GetEnableCustomers(pgInfo, queryInfo.Keyword);
            foreach (var item in items)
            {
                CustomerInfo info = new CustomerInfo();
                info.Id = item.Id;
                info.Code = item.Code;
                info.Name = item.Name;

                customerInfoList.Add(info);
            }

            apiResult.CustomerList = customerInfoList;
            // TotalCount comes from the entity list, so it counts every enabled customer the keyword keeps.
            apiResult.TotalCount = items.TotalCount;

            return apiResult;
        }
        #endregion

        #region 缺陷代码查询
        [ApiService("获取缺陷代码集合")]
        [ApiReturn(typeof(DefectInfoList), "缺陷信息集合")]
        public virtual DefectInfoList GetDefects()
        {
            var apiResult = new DefectInfoList();

            List<DefectInfo> defectInfoList = new List<DefectInfo>();

            // Defects come from DefectController rather than a query here, so there is no paging
            // and no keyword filter.
            var items = AppRuntime.Service.Resolve<DefectController>().GetAllDefect();
            foreach (var item in items)
            {
                DefectInfo info = new DefectInfo();
                info.Id = item.Id;
                info.Code = item.Code;
                info.Name = item.Description;
                info.CategoryId = item.DefectCategoryId;
                info.CategoryCode = item.CategoryCode;
                // This reads through the DefectCategory navigation, so every defect returned needs
                // a category for this line not to throw.
                info.CategoryName = item.DefectCategory.Description;
                info.QualityType = item.QualityType.ToLabel();
                defectInfoList.Add(info);
            }

            apiResult.DefectList = defectInfoList;
            // Counts the loaded list, so TotalCount always equals the number of entries in
            // DefectList.
            apiResult.TotalCount = items.Count();

            return apiResult;
        }
        #endregion

        #region 工单查询
        [ApiService("工单信息查询")]
        [ApiReturn(typeof(WorkOrderInfoList), "工单信息集合")]
        public virtual WorkOrderInfoList GetWorkOrders(WorkOrderQueryInfo queryInfo)
        {
            var apiResult = new WorkOrderInfoList();
            PagingInfo pgInfo = null;

            if (queryInfo.PageNumber.HasValue && queryInfo.PageSize.HasValue)
            {
                pgInfo = new PagingInfo()
                {
                    PageNumber = queryInfo.PageNumber.Value,
                    PageSize = queryInfo.PageSize.Value
                };
            }

            List<WorkOrderInfo> workOrderInfoList = new List<WorkOrderInfo>();

            // The helper restricts work orders to the current user's inspection groups when
            // InspType is given, and it always excludes processed orders.
            var items = GetWorkOrdersFromInspGroup(pgInfo, queryInfo.Keyword, queryInfo.InspType);
            foreach (var item in items)
            {
                // The null-conditional reads leave ItemName, LineName or WorkShopName null when
                // the related entity is missing. The ids are copied as they are, and the line
                // fields are taken from the work order's Resource.
                WorkOrderInfo info = new WorkOrderInfo
                {
                    Id = item.Id,
                    No = item.No,
                    ItemId = item.ProductId,
                    ItemName = item.Product?.Name,
                    Qty = item.PlanQty,
                    LineId = item.ResourceId,
                    LineName = item.Resource?.Name,
                    WorkShopId = item.WorkShopId,
                    WorkShopName = item.WorkShop?.Name,
                };
                workOrderInfoList.Add(info);
            }

            apiResult.WorkOrderList = workOrderInfoList;
            return apiResult;
        }
        #endregion

        #region 工序查询
        [ApiService("工序信息查询")]
        [ApiReturn(typeof(ProcessInfoList), "工序信息集合")]
        public virtual ProcessInfoList GetProcesss(ProcessQueryInfo queryInfo)
        {
            var apiResult = new ProcessInfoList();

            List<ProcessInfo> processInfoList = new List<ProcessInfo>();
            // The work order id list goes through the patrol-inspection bill event service. Its
            // result is then resolved to process entities by ProcessController, so only Id and
            // Name are mapped.
            var TaskList = AppRuntime.Service.Resolve<CYVIVO.EventMessages.PatrolInspBills.IPatrolInspBillEvent>()
                .GetProcessList(queryInfo.WorkOrderIdList);
            var items = AppRuntime.Service.Resolve<ProcessController>().GetProcessByIds(TaskList);

            foreach (var item in items)
            {
                ProcessInfo info = new ProcessInfo()
                {
                    Id = item.Id,
                    Name = item.Name,
                }
                ;
                processInfoList.Add(info);
            }

            apiResult.ProcessList = processInfoList;
            return apiResult;
        }
        #endregion

        #region 班组查询
        [ApiService("班组信息查询")]
        [ApiReturn(typeof(WorkGroupInfoList), "班组信息集合")]
        public virtual WorkGroupInfoList GetWorkGroups(WorkGroupQueryInfo queryInfo)
        {
            var apiResult = new WorkGroupInfoList();
            PagingInfo pgInfo = null;

            if (queryInfo.PageNumber.HasValue && queryInfo.PageSize.HasValue)
            {
                pgInfo = new PagingInfo()
                {
                    PageNumber = queryInfo.PageNumber.Value,
                    PageSize = queryInfo.PageSize.Value
                };
            }
            List<WorkGroupInfo> workGroupInfoList = new List<WorkGroupInfo>();
            // Work groups are not filtered by state, and the keyword filter is only added when the
            // keyword is non-empty.
            var query = this.Query<WorkGroup>();
            if (queryInfo.Keyword.IsNotEmpty())
            {
                query.Where(p => p.Code.Contains("%" + queryInfo.Keyword + "%") || p.Name.Contains("%" + queryInfo.Keyword + "%"));
            }

            var workGroups = query.ToList(pgInfo);

            foreach (var item in workGroups)
            {
                WorkGroupInfo info = new WorkGroupInfo();
                info.Id = item.Id;
                info.Name = item.Name;
                info.Code = item.Code;

                workGroupInfoList.Add(info);
            }

            apiResult.WorkGroupList = workGroupInfoList;
            return apiResult;
        }
        #endregion

        #region 检验方式
        [ApiService("检验方式信息查询")]
        [ApiReturn(typeof(InspectionModeInfoList), "检验方式信息集合")]
        public virtual InspectionModeInfoList GetInspectionModes(InspectionModeQueryInfo queryInfo)
        {
            var apiResult = new InspectionModeInfoList();
            PagingInfo pgInfo = null;

            if (queryInfo.PageNumber.HasValue && queryInfo.PageSize.HasValue)
            {
                pgInfo = new PagingInfo()
                {
                    PageNumber = queryInfo.PageNumber.Value,
                    PageSize = queryInfo.PageSize.Value
                };
            }
            List<InspectionModeInfo> inspectionModeInfoList = new List<InspectionModeInfo>();
            // The helper is called with a null keyword, so the query's own Keyword does not narrow
            // the result.
            var workGroups = GetInspectionModes(queryInfo.InspType, pgInfo, null);

            foreach (var item in workGroups)
            {
                InspectionModeInfo info = new InspectionModeInfo();
                info.Id = item.Id;
                info.Name = item.Name;
                info.Code = item.Code;

                inspectionModeInfoList.Add(info);
            }

            apiResult.InspectionModeList = inspectionModeInfoList;
            return apiResult;
        }

        /// <summary>
        /// Queries inspection modes with a keyword filter on code or name that is always added,
        /// then pages the result.
        /// </summary>
        public virtual EntityList<InspectionMode> GetInspectionModes(InspectionType? type, PagingInfo pagingInfo, string keyword)
        {
            var query = this.Query<InspectionMode>();

            // The filter is added even when keyword is null; "%" + null + "%" concatenates to
            // "%%".
            query.Where(p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%"));

            return query.ToList(pagingInfo);
        }
        #endregion

        #region 任务查询汇总
        [ApiService("查询任务汇总信息")]
        [ApiReturn(typeof(InspTaskInfo), "任务汇总信息")]
        public virtual InspTaskInfo GetInspectionTasks(InspTaskQueryInfo queryInfo)
        {
            InspTaskInfo apiResult = null;

            // A new InspBillHelper is created per call, and its result is returned as is, with no
            // mapping here.
            var b = new InspBillHelper();
            apiResult = b.GetInspectionTaskInfo(queryInfo);

            return apiResult;
        }
        #endregion

        #region 升级
        /// <summary>
        /// Returns enabled customers with the keyword filter always added. A null keyword turns
        /// into the pattern "%%" by string concatenation.
        /// </summary>
        public virtual EntityList<Customer> GetEnableCustomers(PagingInfo pagingInfo, string keyword)
        {
            var query = this.Query<Customer>();

            query.Where(p => p.State == State.Enable)
                .Where(p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%"));

            return query.ToList(pagingInfo);
        }

        public virtual EntityList<WorkShop> GetEnterprises(EnterpriseType type, PagingInfo pagingInfo, string keyword)
        {
            var query = this.Query<WorkShop>();

            // Keeps entries whose level type matches and whose InvOrgId is either 0 or the current
            // AppRuntime.InvOrg. For example, with InvOrg 5, rows with InvOrgId 0 or 5 pass, and
            // rows with 7 do not.
            query = query.Where(p => p.Level.Type == type && (p.InvOrgId == 0 || p.InvOrgId == AppRuntime.InvOrg));

            query.Where(p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%"));

            return query.ToList(pagingInfo);
        }

        /// <summary>
        /// Builds an item query narrowed by an optional item-type list, state, keyword and
        /// inspection group. Each null argument skips its filter.
        /// </summary>
        public virtual EntityList<Item> GetItemsFormInspectionGroup(List<int> itemTypeValueList, Domain.State? state, string keyword, InspectionType? inspType, double? inspGroupId, PagingInfo pageinfo = null)
        {
            IEntityQueryer<Item> query = this.Query<Item>();
            if (inspGroupId.HasValue)
            {
                // The joins walk item, category relation, category, group-category link and
                // inspection group, then keep only rows for the requested group. For example, an
                // item in category C is kept when C is linked to the group whose id is
                // inspGroupId.
                query.Join<ItemCategoryRelation>((item, icRelation) => item.Id == icRelation.ItemId)
                    .Join<ItemCategoryRelation, ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                    .Join<ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                    .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
                    .Where<InspectionGroup>((bill, group) => group.Id == inspGroupId.Value);
            }

            if (itemTypeValueList != null)
            {
                // The list holds ints, so the item type is cast to int for the comparison.
                query = query.Where(p => itemTypeValueList.Contains((int)p.Type));
            }
            if (state.HasValue) query.Where(p => p.State == state);
            if (keyword.IsNotEmpty())
            {
                // Besides code and name, the keyword is matched against the description, the model
                // name and the purchasing agent's name.
                query.Where(p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%")|| p.Description.Contains("%" + keyword + "%")
                || p.Model.Name.Contains("%" + keyword + "%")|| p.PurchasingAgent.Name.Contains("%" + keyword + "%"));
            }
            return query.ToList(pageinfo);
        }

        /// <summary>
        /// Returns unprocessed work orders, optionally restricted to products in the current user's
        /// inspection groups of the given type, with an optional keyword and paging.
        /// </summary>
        public virtual EntityList<WorkOrder> GetWorkOrdersFromInspGroup(PagingInfo pagingInfo, string keyword, InspectionType? inspType)
        {
            var query = this.Query<WorkOrder>();
            if (inspType.HasValue)
            {
                // Looks up the inspection-group links of the current identity; each entry exposes
                // its InspectionGroup.
                var inspGroupUsers = AppRuntime.Service.Resolve<InspectionGroupController>().GetInspectionGroups(AppRuntime.IdentityId);
                // When the user has no group links, or the lookup returns null, no join is added
                // and work orders of all products are considered.
                if (inspGroupUsers?.Count > 0)
                {
                    // If the user has links but none to a group of the requested type, the call
                    // fails. For example, a user whose only group is FirstInspection and who asks
                    // for PatrolInspection gets the ValidationException below.
                    var forbidenList = inspGroupUsers.Select(f => f.InspectionGroup).Where(f => inspType == (InspectionType?)f.InspectionType);
                    if (!forbidenList.Any())
                        throw new Domain.Validation.ValidationException("未找到与当前用户关联的检验类型为[{0}]的检验组".L10nFormat(inspType.ToLabel()));

                    // The join chain leads from the work order's product through category and
                    // inspection group to the group's users. It keeps orders whose product sits in
                    // a group of this inspection type that the current user belongs to.
                    query.Join<Item>((wo, item) => wo.ProductId == item.Id)
                        .Join<Item, ItemCategoryRelation>((item, icRelation) => item.Id == icRelation.ItemId)
                        .Join<ItemCategoryRelation, ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                        .Join<ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                        .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
                        .Join<InspectionGroup, InspectGroupUser>((group, groupUser) => group.Id == groupUser.InspectionGroupId)
                        .Where<InspectGroupUser, InspectionGroup>((bill, groupUser, group) => groupUser.UsersId == AppRuntime.IdentityId && (int?)inspType == (int?)group.InspectionType);
                }
            }

            // Processed work orders are always excluded, with or without an inspection type.
            query.Where(p => p.State != WorkOrderState.Processed);
            // The keyword is matched against the order number, product code, workshop name and
            // resource name.
            if (!keyword.IsNullOrEmpty()) query.Where(p => p.No.Contains("%" + keyword + "%") || p.Product.Code.Contains("%" + keyword + "%")|| p.WorkShop.Name.Contains("%" + keyword + "%")|| p.Resource.Name.Contains("%" + keyword + "%"));

            // GetWorkOrders reads Product, Resource and WorkShop from each entry, and this list is
            // loaded with the eager-load options shown.
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion

        /// <summary>
        /// 上传附件：把前端传来的 base64 内容存为指定类型的附件实体（所有者为 OwnerId），按传入顺序返回保存后的附件
        /// </summary>
        /// <typeparam name="T">附件实体类型</typeparam>
        /// <param name="attachmentList">附件信息</param>
        /// <param name="type">附件的业务类型（实例按此类型创建）</param>
        public virtual EntityList<T> UploadAttachment<T>(AttachmentInfoList attachmentList, Type type) where T : CYVIVO.Common.Attachments.Attachment
        {
            var fileEntityList = new EntityList<T>();
            // A null list or a null inner list returns an empty list without saving anything.
            if (attachmentList?.AttachmentList == null) return fileEntityList;
            foreach (var attach in attachmentList.AttachmentList)
            {
                // When type is given, the instance is created from it and cast to T, so type must
                // be T or derive from it, or the cast throws InvalidCastException. A null type
                // falls back to T.
                var file = (T)Activator.CreateInstance(type ?? typeof(T));
                file.FileExtesion = attach.FileExtension;
                file.FileName = attach.FileName;
                file.FileSize = attach.FileSize;
                // Null content becomes an empty string, which decodes to a zero-length byte array.
                var content = attach.Content ?? string.Empty;
                // 去掉 data URL 头（"data:image/png;base64,"）
                var headerIndex = content.IndexOf("base64,");
                // Without the marker, the whole string is decoded. For example,
                // "data:image/png;base64,QUJD" keeps only "QUJD".
                if (headerIndex >= 0) content = content.Substring(headerIndex + "base64,".Length);
                // Invalid base64 makes Convert throw FormatException. Saving happens only after
                // the loop, so such a failure leaves no attachment from this call saved here.
                file.Content = Convert.FromBase64String(content);
                file.OwnerId = attach.OwnerId;
                // Each entity is marked New before it is handed to the batch save.
                file.PersistenceStatus = PersistenceStatus.New;
                fileEntityList.Add(file);
            }
            // Save runs once for the whole batch and is skipped when there is nothing to store.
            if (fileEntityList.Count > 0)
            {
                RepositoryFactory.Save(fileEntityList);
            }
            // The returned entities keep the order of the incoming attachment list.
            return fileEntityList;
        }
    }
}
