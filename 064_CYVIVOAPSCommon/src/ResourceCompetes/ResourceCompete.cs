/*
 * Implements a database-backed claim table that keeps users from running the same scheduling, MRP
 * or forecast work at the same time. Each ResourceCompete row in APS_RESOURCE_COMPETE records
 * which user and batch hold a compete type, whether that claim is running, and when it was last
 * synchronized. ResourceCompeteService reads and writes these rows through ResourceCompeteDao and
 * inserts new claims inside an AutonomousTransactionScope. OnlyResourceCompeteRule refuses to add
 * a row when its IsOnlyType flag is set and a row of the same type already exists. Both occupy
 * methods treat a running claim whose LastSynchro is more than three minutes old as free.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Common.Users;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.Collections.Generic;

namespace CYVIVO.APS.Common.ResourceCompetes
{
    /// <summary>
    /// A row is one claim. UserId and Batch identify the holder, IsRunning and LastSynchro decide
    /// whether the claim is still live, and for scheduling claims Remark holds a comma-separated
    /// list that GetScheduleCompeteResource compares token by token.
    /// </summary>
    [RootEntity]
    [Label("资源竞争表")]
    [Serializable]
    public class ResourceCompete : DataEntity
    {
        /// <summary>
        /// 实例属性：账号
        /// </summary>
        [Label("账号")]
        public static readonly IRefIdProperty UserIdProperty = P<ResourceCompete>.RegisterRefId(e => e.UserId);

        /// <summary>
        /// 账号
        /// </summary>
        public double UserId
        {
            get { return (double)GetRefId(UserIdProperty); }
            set { SetRefId(UserIdProperty, value); }
        }

        /// <summary>
        /// The User reference is registered on UserIdProperty, so setting User and setting UserId
        /// address the same stored id.
        /// </summary>
        public static readonly RefEntityProperty<User> UserProperty = P<ResourceCompete>.RegisterRef(e => e.User, UserIdProperty);

        /// <summary>
        /// 用户
        /// </summary>
        public User User
        {
            get { return GetRefEntity(UserProperty); }
            set { SetRefEntity(UserProperty, value); }
        }

        /// <summary>
        /// 实例属性：批次
        /// </summary>
        [Required]
        [Label("批次")]
        public static readonly Property<string> BatchProperty = P<ResourceCompete>.Register(e => e.Batch);
        /// <summary>
        /// OccupyMrpResource treats a running row with the caller's UserId and this Batch as the
        /// caller's own claim. OccupyScheduleResource deletes rows that match both.
        /// </summary>
        public string Batch
        {
            get { return GetProperty(BatchProperty); }
            set { SetProperty(BatchProperty, value); }
        }

        /// <summary>
        /// 实例属性：操作的类型
        /// </summary>
        [Required]
        [Label("竞争类型")]
        public static readonly Property<string> CompeteTypeProperty = P<ResourceCompete>.Register(e => e.CompeteType);
        public string CompeteType
        {
            get { return GetProperty(CompeteTypeProperty); }
            set { SetProperty(CompeteTypeProperty, value); }
        }

        /// <summary>
        /// 实例属性：是否只能存在一笔竞争资源
        /// </summary>
        [Required]
        [Label("竞争类型是否唯一")]
        public static readonly Property<bool> IsOnlyTypeProperty = P<ResourceCompete>.Register(e => e.IsOnlyType);
        /// <summary>
        /// This flag is read only when a row is added, by OnlyResourceCompeteRule.
        /// </summary>
        public bool IsOnlyType
        {
            get { return GetProperty(IsOnlyTypeProperty); }
            set { SetProperty(IsOnlyTypeProperty, value); }
        }

        /// <summary>
        /// 实例属性：是否运行中
        /// </summary>
        [Label("是否运行中")]
        public static readonly Property<bool> IsRunningProperty = P<ResourceCompete>.Register(e => e.IsRunning);
        public bool IsRunning
        {
            get { return GetProperty(IsRunningProperty); }
            set { SetProperty(IsRunningProperty, value); }
        }

        /// <summary>
        /// 实例属性：最后一次更新时间
        /// </summary>
        [Label("上一次同步时间")]
        public static readonly Property<DateTime> LastSynchroProperty = P<ResourceCompete>.Register(e => e.LastSynchro);
        /// <summary>
        /// This value works as a heartbeat. A running claim stays protected only while now minus
        /// LastSynchro is three minutes or less.
        /// </summary>
        public DateTime LastSynchro
        {
            get { return GetProperty(LastSynchroProperty); }
            set { SetProperty(LastSynchroProperty, value); }
        }

        /// <summary>
        /// 实例属性：备注
        /// </summary>
        [MaxLength(2000)]
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ResourceCompete>.Register(e => e.Remark);
        /// <summary>
        /// For schedule claims this holds comma-separated tokens. Two claims conflict when they
        /// share at least one exact token.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
    }

    /// <summary>
    /// 竞争资源表配置器
    /// </summary>
    internal class ResourceCompeteConfig : EntityConfig<ResourceCompete>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_RESOURCE_COMPETE").MapAllProperties();
            // The column is sized at 4000 characters, while the property itself carries
            // MaxLength(2000). The two settings are separate.
            Meta.Property(ResourceCompete.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.DisablePhantoms();
        }
    }

    /// <summary>
    /// A display shape of a claim, with the user's code and name in place of the user reference.
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("用户在线")]
    [Serializable]
    public class ResourceCompeteModel : DataEntity
    {
        /// <summary>
        /// 实例属性：登录用户账号
        /// </summary>
        [Label("用户编码")]
        public static readonly Property<string> UserCodeProperty = P<ResourceCompeteModel>.Register(e => e.UserCode);
        public string UserCode
        {
            get { return GetProperty(UserCodeProperty); }
            set { SetProperty(UserCodeProperty, value); }
        }

        /// <summary>
        /// 实例属性：登录用户账号姓名
        /// </summary>
        [Label("用户名称")]
        public static readonly Property<string> UserNameProperty = P<ResourceCompeteModel>.Register(e => e.UserName);
        public string UserName
        {
            get { return GetProperty(UserNameProperty); }
            set { SetProperty(UserNameProperty, value); }
        }

        /// <summary>
        /// 实例属性：是否运行中
        /// </summary>
        [Label("是否运行中")]
        public static readonly Property<bool> IsRunningProperty = P<ResourceCompeteModel>.Register(e => e.IsRunning);
        public bool IsRunning
        {
            get { return GetProperty(IsRunningProperty); }
            set { SetProperty(IsRunningProperty, value); }
        }

        /// <summary>
        /// 实例属性：最后一次更新时间
        /// </summary>
        [Label("上一次同步时间")]
        public static readonly Property<DateTime> LastSynchroProperty = P<ResourceCompeteModel>.Register(e => e.LastSynchro);
        public DateTime LastSynchro
        {
            get { return GetProperty(LastSynchroProperty); }
            set { SetProperty(LastSynchroProperty, value); }
        }

        /// <summary>
        /// 实例属性：备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ResourceCompeteModel>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
    }

    /// <summary>
    /// ResourceCompete的竞争类型枚举
    /// </summary>
    public static class ResourceCompeteType
    {
        /// <summary>
        /// 排程的竞争
        /// </summary>
        public static readonly string ScheduleCompete = "排程管理".L10N();

        /// <summary>
        /// MRP计算
        /// </summary>
        public static readonly string MrpCompete = "MRP计算".L10N();

        /// <summary>
        /// 预测
        /// </summary>
        public static readonly string ForecastCompete = "预测冲销计算".L10N();
    }

    /// <summary>
    /// Applies only to ResourceCompete additions.
    /// </summary>
    [DisplayName("算法类型更新验证规则")]
    [Description("副资源已经引用该类型，不能修改算法类型")]
    public class OnlyResourceCompeteRule : EntityRule<ResourceCompete>
    {
        public OnlyResourceCompeteRule()
        {
            // With the scope limited to Add, updating an existing row never runs this uniqueness
            // check.
            Scope = EntityStatusScopes.Add;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var instance = (ResourceCompete)entity;

            var service = AppRuntime.Service.Resolve<ResourceCompeteService>();
            // Both conditions must hold. A row with IsOnlyType false can always be added, and an
            // existing row of the type blocks the addition whatever that existing row's own
            // IsOnlyType value is.
            if (instance.IsOnlyType && service.IsExistsCompeteType(instance.CompeteType))
            {
                e.BrokenDescription = "已经存在竞争类型【{0}】,不允许插入多笔".L10nFormat(instance.CompeteType);
            }
        }
    }

    /// <summary>
    /// ResourceCompete服务
    /// </summary>
    public class ResourceCompeteService : DomainService
    {
        /// <summary>
        /// All reads and writes go through this DAO, except in DeleteResourceCompete.
        /// </summary>
        private readonly ResourceCompeteDao _resourceCompeteDao;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ResourceCompeteService(ResourceCompeteDao resourceCompeteDao) { _resourceCompeteDao = resourceCompeteDao; }

        /// <summary>
        /// 保存资源竞争表
        /// </summary>
        public virtual ResourceCompete OccupyMrpResource(ResourceCompete resCompete, bool retry)
        {
            // Returns the row that holds the compete type after the attempt, which may still
            // belong to another user. Callers compare its UserId and Batch with their own to learn
            // whether they won. The result is null only when the insert fails and no retry
            // succeeds.
            ResourceCompete occupyResource = null;

            // When several rows of the type exist, only the first one returned is examined.
            var resourceCompeteList = _resourceCompeteDao.GetResourceCompeteByType(resCompete.CompeteType);

            if (resourceCompeteList.IsNullOrEmpty())
            {
                try
                {
                    // If the save throws, the catch block makes one recursive call with retry
                    // false. That call re-reads the table, so a row written in the meantime is
                    // handled by the takeover branch. If the retry fails too, the method returns
                    // null.
                    using (AutonomousTransactionScope transaction = DbAccesserFactory.AutonomousTransactionScope(ApsCommonEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                    {
                        resCompete.LastSynchro = DateTime.Now;
                        resCompete.IsRunning = true;
                        _resourceCompeteDao.Save(resCompete);
                        resCompete.MarkSaved();
                        occupyResource = resCompete;

                        transaction.Complete();
                    }
                }
                catch (Exception)
                {
                    if (retry)
                    {
                        occupyResource = OccupyMrpResource(resCompete, false);
                    }
                }
            }
            else
            {
                // Cases: the caller's own running claim is refreshed (DAO flag true), a running
                // claim silent for more than three minutes is taken over (null), and a stopped
                // claim is reused (false). A live claim held by another user or batch is left
                // untouched.
                var firstResource = resourceCompeteList.First();
                bool isChangeResource = false;
                //是否当前用户操作的批次
                if (firstResource.IsRunning && firstResource.UserId == resCompete.UserId && firstResource.Batch == resCompete.Batch)
                {
                    isChangeResource = _resourceCompeteDao.UpdateResourceCompete(resCompete, true);
                }
                //资源占用超过3分钟重新占用资源
                else if (firstResource.IsRunning && (DateTime.Now - firstResource.LastSynchro).TotalMinutes > 3)
                {
                    // Example: with LastSynchro at 10:00 and now at 10:03:30, the gap is 3.5
                    // minutes, which is more than 3, so the claim is taken over. At 10:02:59 no
                    // branch applies and isChangeResource stays false.
                    isChangeResource = _resourceCompeteDao.UpdateResourceCompete(resCompete, null);
                }
                else if (!firstResource.IsRunning)
                {
                    isChangeResource = _resourceCompeteDao.UpdateResourceCompete(resCompete, false);
                }

                // The in-memory row takes the caller's identity only when the DAO reports a
                // change. Otherwise it is returned as read, still showing the current holder.
                if (isChangeResource)
                {
                    firstResource.UserId = resCompete.UserId;
                    firstResource.Batch = resCompete.Batch;
                    firstResource.IsRunning = true;
                    firstResource.LastSynchro = DateTime.Now;
                    firstResource.Remark = resCompete.Remark;
                    firstResource.MarkSaved();
                }
                occupyResource = firstResource;
            }

            return occupyResource;
        }

        /// <summary>
        /// 保存资源竞争表
        /// </summary>
        public virtual bool UpdateResourceCompete(ResourceCompete resourceCompete, bool isRun)
        {
            var isChangeResource = _resourceCompeteDao.UpdateResourceCompete(resourceCompete, isRun);

            return isChangeResource;
        }

        /// <summary>
        /// 竞争类型是否存在
        /// </summary>
        public virtual bool IsExistsCompeteType(string competeType)
        {
            return _resourceCompeteDao.IsExistsCompeteType(competeType);
        }

        /// <summary>
        /// 获取排程资源
        /// </summary>
        public virtual List<ResourceCompete> OccupyScheduleResource(ResourceCompete resCompete)
        {
            // The current time is captured once, so every staleness test below measures against
            // the same instant.
            DateTime now = DateTime.Now;
            var resCompeteList = _resourceCompeteDao.GetResourceCompeteByType(resCompete.CompeteType).ToList();

            //删除同批次等待竞争失败的资源
            var delResIds = resCompeteList.Where(p => !((p.UserId != resCompete.UserId || p.Batch != resCompete.Batch) && p.IsRunning
            && (now - p.LastSynchro).TotalMinutes <= 3)).Select(p => p.Id).ToList();

            // A row is deleted unless it is a live claim of someone else. That means deleting rows
            // with the caller's own user and batch, rows not running, and rows synced more than
            // three minutes ago. Example: another user's running row synced two minutes ago is
            // kept, while the same row synced four minutes ago is deleted.
            if (delResIds.Count > 0)
            {
                _resourceCompeteDao.DeleteResourceCompete(delResIds);
            }

            // Deleted rows are also dropped from the in-memory list, so only live foreign claims
            // are compared for overlap.
            resCompeteList = resCompeteList.Where(a => !delResIds.Contains(a.Id)).ToList();

            // Rows with the caller's user and batch were all deleted above, so any row returned
            // here is a conflicting claim, never the caller's own.
            List<ResourceCompete> resultResCompete = GetScheduleCompeteResource(resCompete, resCompeteList);

            //保存没有竞争类型的资源
            if (resultResCompete.IsNullOrEmpty())
            {
                // The caller's claim is saved and returned only when nothing overlaps, so the
                // result is either [own claim] or the conflicting claims. Unlike the MRP path, a
                // failed save here is not caught.
                using (var transaction = DbAccesserFactory.AutonomousTransactionScope(ApsCommonEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    resCompete.LastSynchro = DateTime.Now;
                    resCompete.IsRunning = true;
                    _resourceCompeteDao.Save(resCompete);
                    resCompete.MarkSaved();
                    resultResCompete.Add(resCompete);

                    transaction.Complete();
                }
            }
            return resultResCompete;
        }

        /// <summary>
        /// 获取可以进行竞争的资源
        /// </summary>
        protected virtual List<ResourceCompete> GetScheduleCompeteResource(ResourceCompete resCompete, List<ResourceCompete> resCompeteList)
        {
            List<ResourceCompete> resultResourceCompete = new List<ResourceCompete>();
            // An empty list means no conflict, which sends the caller down the insert path.
            if (resCompeteList.IsNullOrEmpty()) return resultResourceCompete;

            // The caller's Remark must not be null, since Split would throw. Example: the caller's
            // "5,7" and a row's "7,9" share "7" and conflict, while "57" against "5,7" does not
            // match because whole tokens are compared.
            var resIds = resCompete.Remark.Split(',').ToList();
            foreach (var res in resCompeteList)
            {
                var compResIds = res.Remark.Split(',').ToList();
                if (compResIds.Any(a => resIds.Contains(a)))
                {
                    resultResourceCompete.Add(res);
                }
            }

            return resultResourceCompete;
        }

        /// <summary>
        /// 批量删除资源
        /// </summary>
        public virtual void DeleteResourceCompete(List<double> delResIds)
        {
            // This deletes through DB directly rather than through the DAO, which
            // OccupyScheduleResource uses for its own deletes.
            DB.Delete<ResourceCompete>().Where(p => delResIds.Contains(p.Id)).Execute();
        }

        /// <summary>
        /// 按竞争类型获取资源竞争
        /// </summary>
        public virtual EntityList<ResourceCompete> ResourceCompetes(string competeType)
        {
            // Returns every row of the type, whether running or stale.
            return _resourceCompeteDao.GetResourceCompeteByType(competeType);
        }

        /// <summary>
        /// 资源是否被排程占用
        /// </summary>
        /// <param name="wipResourceId"></param>
        public virtual Tuple<bool, string, string> IsResourceOccupiedInSchedule(double wipResourceId)
        {
            // Item1 says whether the resource is occupied. The rule in
            // ResourceOccupiedSchedulingRule puts Item2 and Item3 into its message as the
            // occupying party and the function in use.
            return _resourceCompeteDao.IsResourceOccupiedInSchedule(wipResourceId);
        }
    }
}
