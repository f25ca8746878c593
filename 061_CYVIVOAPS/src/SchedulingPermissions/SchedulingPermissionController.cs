/*
 * Queries and saves scheduling permissions, each tying a user to per-resource operation
 * permissions of type HIDE, SELECT or OPERATION, and turns them into facility visibility. HIDE
 * entries are written only by SaveHideWipResources; SavePermissionList and SavePermissionListBS
 * leave them in place and rebuild only SELECT and OPERATION entries. SavePermissionListBS loads
 * every stored permission and uses it to split the incoming list. ProcessEditSchedulingPermission
 * handles the entries that already exist, new entries are marked New, and everything goes out in
 * one RepositoryFactory.Save call. GetFacilitys reads GetSchedulingOperationPermission for the
 * user and sets each resource's Visible and Authorized.
 */
using CSRedis;
using CYVIVO;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Common.Users;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObjectModel = CYVIVO.ObjectModel;

namespace CYVIVO.APS.SchedulingPermissions
{
    /// <summary>
    /// 排产权限
    /// </summary>
    public class SchedulingPermissionController : DomainController
    {
        /// <summary>
        /// 按账号编码、员工名称、用户状态查询排产权限
        /// </summary>
        public virtual EntityList<SchedulingPermission> GetSchedulingPermissionList(SchedulingPermissionCriteria criteria)
        {
            // Each criterion that is set adds a Where condition, with substring matching on
            // account code and employee name. With no criterion set, every permission is returned,
            // paged by PagingInfo.
            var queryer = Query<SchedulingPermission>();
            if (criteria.Code.IsNotEmpty())
                queryer.Where(p => p.User.Code.Contains(criteria.Code));
            if (criteria.Name.IsNotEmpty())
                queryer.Where(p => p.User.Employee.Name.Contains(criteria.Name));
            if (criteria.State.HasValue)
                queryer.Where(p => p.User.State == criteria.State.Value);
            // Ordering is applied only when the criteria carry order info. Otherwise the query's
            // own order is used.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
                queryer.OrderBy(criteria.OrderInfoList);
            return queryer.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        public virtual EntityList<User> GetUsers(PagingInfo pagingInfo, string keyword)
        {
            var queryer = Query<User>();
            // An empty keyword returns all users, paged. A keyword is matched only as a substring
            // of the user code.
            if (keyword.IsNotEmpty())
            {
                queryer.Where(p => p.Code.Contains(keyword));
            }
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 保存隐藏WIP资源信息
        /// </summary>
        public virtual void SaveHideWipResources(double userId, List<double> resourceIdList)
        {
            // A user with no SchedulingPermission row is ignored, and nothing is deleted or saved.
            var permission = this.Query<SchedulingPermission>().Where(p => p.UserId == userId).FirstOrDefault();
            if (permission != null)
            {
                EntityList<SchedulingOperationPermission> schedulingOperationPermissionList = new EntityList<SchedulingOperationPermission>();
                // The delete and the save share one transaction scope on the APS connection.
                // Complete is reached only after both succeed, so an exception leaves the scope
                // uncompleted.
                using (var transactionScope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
                {
                    // Only HIDE rows are removed, so SELECT and OPERATION rows survive. Deleting
                    // first makes resourceIdList replace the hidden set instead of adding to it,
                    // and an empty list clears it.
                    DB.Delete<SchedulingOperationPermission>().Where(p => p.SchedulingPermissionId == permission.Id && p.PermissionType == CYVIVO.APS.Common.Schedulings.PermissionType.HIDE).Execute();
                    foreach (var id in resourceIdList)
                    {
                        SchedulingOperationPermission schedulingOperationPermission = new SchedulingOperationPermission();
                        schedulingOperationPermission.SchedulingPermissionId = permission.Id;
                        schedulingOperationPermission.WipResourceId = id;
                        schedulingOperationPermission.PermissionType = PermissionType.HIDE;
                        schedulingOperationPermissionList.Add(schedulingOperationPermission);
                    }
                    // With an empty list the save is skipped, so the call only clears the hidden
                    // resources.
                    if (resourceIdList.Count > 0)
                        CYVIVO.Domain.RepositoryFactory.Save(schedulingOperationPermissionList);
                    transactionScope.Complete();
                }
            }
        }

        /// <summary>
        /// 获取排产操作权限
        /// </summary>
        public virtual EntityList<SchedulingOperationPermission> GetSchedulingOperationPermission(double userId)
        {
            // Joins operation permissions to their permission through SchedulingPermissionId and
            // keeps those of the given user. Entries of all types, HIDE included, are returned.
            var queryer = this.Query<SchedulingOperationPermission>()
                .Join<SchedulingPermission>((x, y) => x.SchedulingPermissionId == y.Id)
                .Where<SchedulingPermission>((x, y) => y.UserId == userId);
            return queryer.ToList();
        }

        /// <summary>
        /// 保存权限列表数据
        /// </summary>
        public virtual void SavePermissionList(List<SchedulingPermission> changedPermissions, List<SchedulingPermission> deletedPermissions)
        {
            //数据库存在或现在存在的数据
            EntityList<SchedulingPermission> schedulingPermissionList = new EntityList<SchedulingPermission>();
            // Only changed permissions, or those whose non-HIDE operation entries changed, are
            // collected. A change to HIDE entries alone does not cause the permission to be saved
            // here.
            foreach (var changedPermission in changedPermissions)
            {
                var tempOperationList = changedPermission.SchedulingOperationPermissionList.Where(p => p.PermissionType != PermissionType.HIDE);
                //权限及其操作权限均未修改时不保存
                if (changedPermission.PersistenceStatus == PersistenceStatus.Unchanged && tempOperationList.All(p => p.PersistenceStatus == PersistenceStatus.Unchanged))
                {
                    continue;
                }
                else
                {
                    // Groups the non-HIDE entries by resource. When a resource has more than one
                    // entry that is not deleted, its SELECT entries are marked Deleted. For
                    // example, SELECT plus OPERATION on resource 7 leaves only OPERATION.
                    var dictionary = tempOperationList.GroupBy(p => p.WipResourceId).ToDictionary(p => p.Key, p => p.ToList());
                    foreach (var item in dictionary)
                    {
                        //同一资源存在多条权限时，删除查看权限
                        var timeDatas = item.Value.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted);
                        if (timeDatas.Count() > 1)
                            timeDatas.Where(p => p.PermissionType == PermissionType.SELECT)
                                .ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                    }
                    schedulingPermissionList.Add(changedPermission);
                }
            }
            // For removed permissions, every non-HIDE operation entry is marked Deleted and HIDE
            // entries are kept. The permissions are then added to the same save list.
            if (deletedPermissions.Count > 0)
            {
                //删除操作权限列表中除隐藏外的权限
                deletedPermissions.SelectMany(p => p.SchedulingOperationPermissionList).Where(p => p.PermissionType != PermissionType.HIDE).ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                schedulingPermissionList.AddRange(deletedPermissions);
            }
            // A single Save writes all collected permissions and their operation entries.
            CYVIVO.Domain.RepositoryFactory.Save(schedulingPermissionList);
        }

        /// <summary>
        /// 保存权限列表数据(系统优化问题修改)

        /// </summary>
        public virtual void SavePermissionListBS(List<SchedulingPermission> currentPermissionList, double permissionId, List<double> viewIds, List<double> operateIds)
        {
            // All stored permissions are loaded so that incoming entries can be classed as
            // existing or new by Id.
            EntityList<SchedulingPermission> oriSchedulingPermissionList = this.Query<SchedulingPermission>().ToList();
            List<SchedulingPermission> changedNewPerrmissions = new List<SchedulingPermission>();
            //处理编辑用户的权限信息
            List<SchedulingPermission> changedPermissions = ProcessEditSchedulingPermission(oriSchedulingPermissionList, currentPermissionList, permissionId, viewIds, operateIds);
            //处理新增，只需要修改新增状态
            var newPermissionList = currentPermissionList.Where(x => oriSchedulingPermissionList.FirstOrDefault(p => p.Id == x.Id) == null).ToList();
            newPermissionList.ForEach(x => x.PersistenceStatus = PersistenceStatus.New);
            //处理当前正在操作的用户
            SchedulingPermission editingPermission = newPermissionList.FirstOrDefault(p => p.Id == permissionId);
            if (editingPermission != null)
            {
                EntityList<SchedulingOperationPermission> schedulingOperationPermissionList = new EntityList<SchedulingOperationPermission>();
                //添加查看权限
                if (viewIds.Count > 0)
                {
                    foreach (var id in viewIds)
                    {
                        SchedulingOperationPermission schedulingOperationPermission = new SchedulingOperationPermission
                        {
                            WipResourceId = id,
                            PermissionType = PermissionType.SELECT,
                            SchedulingPermissionId = permissionId
                        };
                        schedulingOperationPermissionList.Add(schedulingOperationPermission);
                    }
                }
                //添加操作权限
                if (operateIds.Count > 0)
                {
                    foreach (var id in operateIds)
                    {
                        SchedulingOperationPermission schedulingOperationPermission = new SchedulingOperationPermission()
                        {
                            WipResourceId = id,
                            PermissionType = PermissionType.OPERATION,
                            SchedulingPermissionId = permissionId
                        };
                        schedulingOperationPermissionList.Add(schedulingOperationPermission);
                    }
                }
                //同一资源存在多条权限时，删除查看权限
                var timeDatas = schedulingOperationPermissionList.GroupBy(p => p.WipResourceId).ToDictionary(p => p.Key, p => p.ToList());
                foreach (var item in timeDatas)
                {
                    var item2 = item.Value.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted);
                    if (item2.Count() > 1)
                        item2.Where(p => p.PermissionType == PermissionType.SELECT)
                            .ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                }
                // The built entries, including any marked Deleted, are appended to the new
                // permission's own list.
                editingPermission.SchedulingOperationPermissionList.AddRange(schedulingOperationPermissionList);
            }
            // The loaded list is reused as the save container. Clearing it and its DeletedList
            // leaves only the entries added below. Stored permissions absent from
            // currentPermissionList are not deleted by this method.
            oriSchedulingPermissionList.Clear();
            oriSchedulingPermissionList.DeletedList.Clear();
            oriSchedulingPermissionList.AddRange(changedNewPerrmissions);
            //编辑排产权限数据
            oriSchedulingPermissionList.AddRange(changedPermissions);
            //新增排产权限数据
            oriSchedulingPermissionList.AddRange(newPermissionList);
            // Existing entries other than the one being edited were forced to Unchanged, so mainly
            // the edited and new permissions are written.
            CYVIVO.Domain.RepositoryFactory.Save(oriSchedulingPermissionList);
        }
        /// <summary>
        /// 处理编辑排产权限信息
        /// </summary>
        private List<SchedulingPermission> ProcessEditSchedulingPermission(EntityList<SchedulingPermission> oriSchedulingPermissionList, List<SchedulingPermission> currentPermissionList, double permissionId, List<double> viewIds, List<double> operateIds)
        {
            // Returns the incoming instance for each stored permission that also appears in
            // currentPermissionList. Only the one matching permissionId is rebuilt.
            List<SchedulingPermission> changedPermissions = new List<SchedulingPermission>();
            foreach (var item in oriSchedulingPermissionList)
            {
                var schedulingPermission = currentPermissionList.FirstOrDefault(x => x.Id == item.Id);
                if (schedulingPermission != null)
                {
                    changedPermissions.Add(schedulingPermission);
                    if (schedulingPermission.Id == permissionId)
                    {
                        // The edited permission is marked Modified, so it is saved even if the
                        // client sent it as unchanged.
                        schedulingPermission.PersistenceStatus = PersistenceStatus.Modified;
                        EntityList<SchedulingOperationPermission> schedulingOperationPermissionList = new EntityList<SchedulingOperationPermission>();
                        //添加查看权限
                        if (viewIds.Count > 0)
                        {
                            foreach (var id in viewIds)
                            {
                                SchedulingOperationPermission schedulingOperationPermission = new SchedulingOperationPermission
                                {
                                    WipResourceId = id,
                                    PermissionType = PermissionType.SELECT,
                                    SchedulingPermissionId = permissionId
                                };
                                schedulingOperationPermissionList.Add(schedulingOperationPermission);
                            }
                        }
                        //添加操作权限
                        if (operateIds.Count > 0)
                        {
                            foreach (var id in operateIds)
                            {
                                SchedulingOperationPermission schedulingOperationPermission = new SchedulingOperationPermission()
                                {
                                    WipResourceId = id,
                                    PermissionType = PermissionType.OPERATION,
                                    SchedulingPermissionId = permissionId
                                };
                                schedulingOperationPermissionList.Add(schedulingOperationPermission);
                            }
                        }

                        //同一资源存在多条权限时，删除查看权限
                        var timeDatas = schedulingOperationPermissionList.GroupBy(p => p.WipResourceId).ToDictionary(p => p.Key, p => p.ToList());
                        foreach (var item2 in timeDatas)
                        {
                            var item3 = item2.Value.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted);
                            if (item3.Count() > 1)
                                item3.Where(p => p.PermissionType == PermissionType.SELECT)
                                    .ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                        }
                        //删除操作权限列表中除隐藏外的权限
                        schedulingPermission.SchedulingOperationPermissionList.Where(p => p.PermissionType != PermissionType.HIDE).ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                        schedulingPermission.SchedulingOperationPermissionList.AddRange(schedulingOperationPermissionList);
                    }
                    else
                    {
                        //其他操作时不能影响权限信息
                        schedulingPermission.PersistenceStatus = PersistenceStatus.Unchanged;
                    }
                }
            }
            return changedPermissions;
        }

        /// <summary>
        /// 获取工厂车间资源信息
        /// </summary>
        public virtual List<Facility> GetFacilitys(double userId, bool needPermission, List<double> workShopIdList)
        {
            // Resources come from WipResourceExController for the given workshops. Each Facility
            // starts visible with OPERATION authority, which stays in effect when needPermission
            // is false.
            List<Facility> facilityInfos = new List<Facility>();
            var sourceResources = AppRuntime.Service.Resolve<WipResourceExController>()
                .GetWipResources(workShopIdList);
            EntityList<SchedulingOperationPermission> schedulingOperationPermissions = null;
            // Permissions are read only when needed. The schedulingOperationPermissions list stays
            // null otherwise and is used only under the same flag.
            if (needPermission)
                schedulingOperationPermissions = GetSchedulingOperationPermission(userId);
            foreach (var item in sourceResources)
            {
                Facility facilityInfo = new Facility
                {
                    ID = item.Id,
                    FacilityName = item.Name,
                    WorkShopName = item.WorkShopName,
                    WorkShopID = item.WorkShopId != null ? item.WorkShopId.Value : -1,
                    FactoryID = item.FactoryId ?? -1,
                    FactoryName = item.FactoryName,
                    WorkQty = item.Qty,
                    AlgorithmMarking = item.AlgorithmMarking,
                    ProcessTechTypeId = item.ProcessTechTypeId,
                    Code = item.Code,
                    Visible = true,
                    Authorized = PermissionType.OPERATION,
                    AutomationType = item.AutomationType,
                    Sequence = item.Sequence,
                    IsOutMade = item.IsOutMade,
                    GroupID = item.GroupID,
                    GroupName = item.GroupName,
                    GroupCode = item.GroupCode,
                    ParentId = item.ParentResourceId ?? 0,
                    ResourceType = item.ResourceType
                };
                if (needPermission)
                {
                    // The user's entries for this resource are sorted by PermissionType descending
                    // and the first one decides. No entry, or a lone HIDE, gives Visible false and
                    // Authorized null. A lone SELECT gives Visible true and Authorized SELECT.
                    // Several entries set Authorized to the top one even if it is HIDE, and
                    // Visible is false only when that top one is HIDE.
                    var dataList = schedulingOperationPermissions.Where(p => p.WipResourceId == item.Id).OrderByDescending(p => p.PermissionType).ToList();
                    var data = dataList.FirstOrDefault();
                    //如果存在多条权限情况
                    PermissionType? authorized = null;
                    if (data != null && ((dataList.Count > 1 && data.PermissionType == PermissionType.HIDE) || data.PermissionType != PermissionType.HIDE))
                        authorized = data.PermissionType;
                    facilityInfo.Visible = data != null && data.PermissionType != PermissionType.HIDE;
                    facilityInfo.Authorized = authorized;
                }
                facilityInfos.Add(facilityInfo);
                // The object was already added, and since it is the same reference, renaming after
                // the Add still changes the listed facility.
                if (facilityInfo.WorkShopID < 0)
                    facilityInfo.WorkShopName = "NONE DEFINE!";
            }
            return facilityInfos;
        }

        /// <summary>
        /// 获取排产权限信息
        /// </summary>
        public virtual EntityList<SchedulingPermission> GetSchedulingPermission(List<double> idList)
        {
            // Matches permissions whose Id is in idList. A null PagingInfo is passed, so the
            // result is not paged.
            var queryer = this.Query<SchedulingPermission>().Where(p => idList.Contains(p.Id));
            return queryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
