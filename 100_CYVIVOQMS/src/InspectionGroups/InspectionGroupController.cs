/*
 * Serves queries and updates around inspection groups. These cover finding the groups an employee
 * belongs to, testing whether a quality classification or user is still referenced, linking leaf
 * quality classifications to a group, and narrowing items to those reachable from the current
 * user's groups. Item narrowing walks from item to category relation, category, group-category
 * link, group and group member, matching the signed-in identity and the inspection type.
 * InspectionGroupHasQuality and InspectionGroupHasUser back the delete rules for quality
 * classifications and employees. The two IsInspTimeOut overloads compare elapsed time against a
 * configured limit in hours.
 */
namespace CYVIVO.QMS.InspectionGroups
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Common;
    using CYVIVO.Core.Inspections;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Items;
    using CYVIVO.QMS.ApiModel;
    using CYVIVO.QMS.StdInspectionTimeSettings.ViewModels;

    public class InspectionGroupController : DomainController
    {
        /// <summary>
        /// 根据 员工查询所关联的检验组
        /// </summary>
        /// <param name="queryInfo">查询条件</param>
        /// <returns>检验工组信息集合</returns>
        [Api.ApiServiceAttribute("与当前员工关联的检验组查询")]
        [return: Api.ApiReturn("检验组信息集合. 参数类型: InspGroupInfoList")]
        public virtual InspGroupInfoList GetInspectionGroups(InspGroupQueryInfo queryInfo)
        {
            var inspectionGroups = new InspGroupInfoList();
            // Joins each group to its member rows and then to the employee, keeping the rows whose
            // employee id equals queryInfo.EmployeeId. The rows that come back are InspectionGroup
            // entities.
            var groupUsersQueryer
                = this.Query<InspectionGroup>()
                .Join<InspectGroupUser>((x, y) => x.Id == y.InspectionGroupId)
                .Join<InspectGroupUser, CYVIVO.Resources.Employees.Employee>((y, z) => y.UsersId == z.Id)
                .Where<InspectGroupUser, CYVIVO.Resources.Employees.Employee>((x, y, z) => z.Id == queryInfo.EmployeeId);

            var inspectionGroupList = groupUsersQueryer.ToList();

            // TotalCount comes from a separate count query over the same joins, not from the
            // length of the loaded list.
            var totalCount = groupUsersQueryer.Count();

            var inspGroupList = new List<InspGroup>();

            foreach (var inspectionGroup in inspectionGroupList)
            {
                // A group without an inspection type stops the whole call with a
                // ValidationException naming that group, rather than returning a partial list.
                if (!inspectionGroup.InspectionType.HasValue)
                        throw new ValidationException("检验组[{0}]未绑定检验类型".L10nFormat(inspectionGroup.Name));
                var inspGroup = new InspGroup
                {
                    Id = inspectionGroup.Id,
                    Code = inspectionGroup.Code,
                    Name = inspectionGroup.Name,
                    InspType = inspectionGroup.InspectionType.Value
                };
                inspGroupList.Add(inspGroup);
            }
            inspectionGroups.InspGroupList = inspGroupList;
            inspectionGroups.TotalCount = totalCount;

            return inspectionGroups;
        }

        public virtual EntityList<QualityClassification> GetItemCategorys(QualityClassificationCriteria criteria)
        { 
            // A null criteria is rejected. Each non-empty Code or Name is passed to query.Where as
            // a substring match.
            if(null == criteria) throw new ArgumentNullException("criteria");
            var query = DB.Query<QualityClassification>();
            if (criteria.Code.IsNotEmpty()) query.Where(p => p.Code.Contains(criteria.Code));
            if (criteria.Name.IsNotEmpty()) query.Where(p => p.Name.Contains(criteria.Name));
            return query.ToList() as EntityList<QualityClassification>;
        }

        /// <summary>
        /// 根据 质量分类Id判断是否已被检验组引用
        /// </summary>
        /// <param name="qualityId">质量分类Id</param>
        /// <returns>检验组(true/false)</returns>
        public virtual bool InspectionGroupHasQuality(double qualityId)
        {
            // True when at least one group-category link points at qualityId. ItemNoReferenceRule
            // uses this to refuse deleting that category.
            return this.Query<InspectGroupItemCategory>().Where(p => p.ItemCategoryId == qualityId).Count() > 0 ;
        }

        /// <summary>
        /// 根据 用户Id查询所关联的检验组
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns>检验组(true/false)</returns>
        public virtual bool InspectionGroupHasUser(double userId)
        {
            // True when any group has a member row for userId. UserNoReferenceRule uses this to
            // refuse deleting that employee.
            return this.Query<InspectGroupUser>().Where(p => p.UsersId== userId).Count() > 0;
        }

        /// <summary>
        /// 根据 用户Id查询所关联的检验组
        /// </summary>
        /// <param name="currentUserId">用户Id</param>
        /// <returns>检验组</returns>
        public virtual EntityList<InspectGroupUser> GetInspectionGroups(double currentUserId)
        {
            // Returns member rows, not groups. Callers reach each group through the row's
            // InspectionGroup reference, as GetItemsFormInspectionGroup does.
            IEntityQueryer<InspectGroupUser> q = this.Query<InspectGroupUser>();
            return q.Where(p => p.UsersId == currentUserId).ToList() as EntityList<InspectGroupUser>;
        }

        /// <summary>
        /// 按Id取检验组（Id 为空或不存在时为 null）
        /// </summary>
        public virtual InspectionGroup GetInspectionGroupById(double? id)
        {
            // A null id returns null without querying. An id that matches nothing also yields
            // null, through FirstOrDefault.
            if (!id.HasValue) return null;
            return this.Query<InspectionGroup>().Where(p => p.Id == id.Value).FirstOrDefault();
        }

        /// <summary>
        /// 检验组（按组员关系）关联的质量分类下的物料Id
        /// </summary>
        /// <param name="groupUsers">检验组组员关系</param>
        /// <returns>物料Id集合（不重复）</returns>
        public virtual List<double> GetGroupLinkItemIds(IEnumerable<InspectGroupUser> groupUsers)
        {
            // Several member rows can share a group. For example, rows for groups 5, 5 and 7
            // reduce to [5, 7]. An empty input returns an empty list before any query runs.
            var groupIds = groupUsers.Select(p => p.InspectionGroupId).Distinct().ToList();
            if (groupIds.Count == 0) return new List<double>();
            // Category ids are made distinct and kept as nullable doubles for the Contains test in
            // the next query. No links means an empty result.
            var categoryIds = this.Query<InspectGroupItemCategory>().Where(p => groupIds.Contains(p.InspectionGroupId)).ToList()
                .Select(p => (double?)p.ItemCategoryId).Distinct().ToList();
            if (categoryIds.Count == 0) return new List<double>();
            // Item ids are made distinct because one item can sit in several linked categories.
            return this.Query<ItemCategoryRelation>().Where(p => categoryIds.Contains(p.ItemCategoryId)).ToList()
                .Select(p => p.ItemId).Distinct().ToList();
        }

        /// <summary>
        /// 判断同一检验组中是否已经关联相同用户。允许不同检验组中含有相同的用户
        /// </summary>
        /// <param name="inspectGroupId">检验组Id</param>
        /// <param name="usersId">用户Id</param>
        /// <returns>关联数</returns>
        public virtual int CountUser(double inspectGroupId, double usersId)
        {
            // Counts rows matching both the group and the user. A result above zero means the user
            // is already in this group, while the same user in another group is not counted.
            IEntityQueryer<InspectGroupUser> entityQueryer = this.Query<InspectGroupUser>();
            entityQueryer.Where(p => p.InspectionGroupId == inspectGroupId && p.UsersId == usersId);
            return entityQueryer.Count();
        }

        /// <summary>
        /// 为检验组添加尚未关联的末级质量分类
        /// </summary>
        /// <param name="currentGroup">检验组</param>
        /// <param name="currentItemCategoryIds">已关联质量分类Id集合</param>
        /// <param name="itemCategorys">前台选择的所有质量分类</param>
        public virtual void SetInspectGroupItemCategory(InspectionGroup currentGroup, List<double> currentItemCategoryIds, EntityList<ItemCategory> itemCategorys)
        {
            // Drops the categories already linked. For example, with linked ids [1] and selections
            // 1, 2 and 3, only 2 and 3 go on to the leaf check.
            var floor = itemCategorys.Where(p => !currentItemCategoryIds.Contains(p.Id)).ToList();
            foreach (var itemCategory in floor)
            {
                // A category is added only when its level has no child level. In the example, if
                // category 3's level has children, only category 2 is linked.
                var isLeafLevel
                    = !this.Service<ItemController>().HasChildLevel(itemCategory.LevelId);

                if (isLeafLevel)
                    this.AddInspectGroupItemCategory(currentGroup.InspectGroupItemCategoryList, currentGroup, itemCategory);
            }
        }

        private void AddInspectGroupItemCategory(EntityList<InspectGroupItemCategory> itemCategorys, InspectionGroup inspectionGroup, ItemCategory itemCategory)
        {
            // The new link refers to the group and the category, and it is appended to the group's
            // lazy list.
            itemCategorys.Add(new InspectGroupItemCategory
            {
                InspectionGroup = inspectionGroup,
                ItemCategory = itemCategory
            });
            // Saves the whole list after each single addition, so N new leaf categories cause N
            // saves.
            RepositoryFactory.Save(itemCategorys);
        }

        /// <summary>
        /// 从检验组查询含有具体种类、状态、检验类型的物料信息
        /// </summary>
        /// <param name="itemTypeValueList">物料类型集合</param>
        /// <param name="state">状态</param>
        /// <param name="keyword">关键字</param>
        /// <param name="inspType">检验类型</param>
        /// <param name="pageinfo">分页对象</param>
        /// <returns>物料信息</returns>
        public virtual EntityList<Item> GetItemsFormInspectionGroup(List<int> itemTypeValueList, State? state, string keyword, InspectionType? inspType, PagingInfo pageinfo = null)
        {
            IEntityQueryer<Item> q = this.Query<Item>();
            // The group filter applies only when inspType is given and the current identity has
            // member rows. Otherwise items are filtered only by type, state and keyword.
            if (inspType.HasValue)
            {
                var userInspGroups = this.GetInspectionGroups(AppRuntime.IdentityId);

                if (userInspGroups?.Count > 0)
                {
                    // Reads each member row's group and keeps those whose type equals inspType. If
                    // none match, the call fails with a ValidationException showing the type's
                    // label.
                    var inspectionGroup = userInspGroups.Select(f => f.InspectionGroup).Where(f => f.InspectionType == inspType);
                    if (!inspectionGroup.Any())
                        throw new ValidationException("未找到与当前用户关联的检验类型为[{0}]的检验组".L10nFormat(inspType.ToLabel()));
                    // Walks from item to category to group to member. The final condition keeps
                    // only groups of the requested type that the signed-in identity belongs to.
                    q.Join<ItemCategoryRelation>((item, icRelation) => item.Id == icRelation.ItemId)
                    .Join<ItemCategoryRelation, ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                        .Join<ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                        .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
                        .Join<InspectionGroup, InspectGroupUser>((group, groupUser) => group.Id == groupUser.InspectionGroupId)
                        .Where<InspectGroupUser, InspectionGroup>((bill, groupUser, group) => groupUser.UsersId == AppRuntime.IdentityId && inspType == group.InspectionType);
                }
            }

            if (itemTypeValueList != null)//是否加载全部
            {
                // A null list skips the type filter. Otherwise the item's Type is cast to int and
                // must appear in the list.
                q = q.Where(p => itemTypeValueList.Contains((int)p.Type));
            }

            if (state.HasValue)
            {
                q.Where(p => p.State == state);
            }

            if (keyword.IsNotEmpty())
            {
                // The keyword is matched as a substring against code, name, description, model
                // name and purchasing agent name. A match in any one of these keeps the item.
                q.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword)
                || p.Description.Contains(keyword) || p.Model.Name.Contains(keyword)
                || p.PurchasingAgent.Name.Contains(keyword));
            }

            // pageinfo may be null. The eager-load options also load the view properties with the
            // items.
            return q.ToList(pageinfo, new EagerLoadOptions().LoadWithViewProperty()) as EntityList<Item>;
        }

        /// <summary>
        /// 判断时限策略是否配置或者超时
        /// </summary>
        /// <param name="id">编码id</param>
        /// <param name="currentTime">当前时间</param>
        /// <param name="createDate">创建时间</param>
        /// <returns>返回判断值</returns>
        public virtual bool IsInspTimeOut(double id, DateTime currentTime, DateTime createDate)
        {
            var isTimeOut = false;
            // Looks up the time limit for quality category id. When no setting exists, the result
            // stays false.
            var stdinspectiontime = this.Query<StdInspectionTimeViewModel>().Where(p => p.QualityCategoryId == id).FirstOrDefault();
            if (stdinspectiontime != null)
            {
                var time = stdinspectiontime.ConfigInspetionTime;
                // Example: with a limit of 24 and a record created at 08:00, a check at 08:01 the
                // next day gives true. A check at exactly 08:00 the next day gives false, because
                // the comparison is strict.
                if (time.HasValue && currentTime > createDate.AddHours(Convert.ToDouble(time.Value)))
                {
                    isTimeOut = true;
                }
            }
            else
                isTimeOut = false;
            return isTimeOut;
        }

        /// <summary>
        /// 判断时限策略是否配置或者超时
        /// </summary>
        /// <param name="stdinspectiontime">标准检验时限</param>
        /// <param name="currentTime">当前时间</param>
        /// <param name="createDate">创建时间</param>
        /// <returns>返回判断值</returns>
        public virtual bool IsInspTimeOut(StdInspectionTimeViewModel stdinspectiontime, DateTime currentTime, DateTime createDate)
        {
            var isTimeOut = false;
            // Runs the same test as the id overload, but on an already-loaded setting. This lets a
            // caller loop over GetStdInspectionTimeViewModelList without one query per record. A
            // null limit gives false.
            var time = stdinspectiontime.ConfigInspetionTime;
            if (time.HasValue && currentTime > createDate.AddHours(Convert.ToDouble(time.Value)))
            {
                isTimeOut = true;
            }
            return isTimeOut;
        }

        /// <summary>
        /// 获取标准检验时限列表
        /// </summary>
        /// <returns>标准检验时限集合</returns>
        public virtual EntityList<StdInspectionTimeViewModel> GetStdInspectionTimeViewModelList()
        {
            var stdInspectionTimeViewModels=this.Query<StdInspectionTimeViewModel>().ToList()as EntityList<StdInspectionTimeViewModel>;
            return stdInspectionTimeViewModels;
        }

        /// <summary>
        /// 获取质量分类数量
        /// </summary>
        /// <param name="inspectionType">检验类型</param>
        /// <param name="itemCategoryId">质量分类</param>
        /// <returns>质量分类数量</returns>
        public virtual int GetQualityCategory(InspectionType inspectionType, double itemCategoryId)
        {
            // Counts group-category links whose group has the given inspection type and whose
            // category is itemCategoryId. A result above zero shows the category is already
            // covered by a group of that type.
            var q = this.Query<InspectGroupItemCategory>();

            q.Join<InspectionGroup>((qualityCategory, inspectionGroup) => qualityCategory.InspectionGroupId == inspectionGroup.Id);

            q.Where(p => p.InspectionGroup.InspectionType == inspectionType && p.ItemCategoryId == itemCategoryId).ToList();
            return q.Count();
        }
    }
}
