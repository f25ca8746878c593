/*
 * Reads and writes ResourceCompete rows that act as a lock per compete type. UpdateResourceCompete
 * runs one conditional update, and the row count tells the caller whether it won. Passing false
 * claims a free row, true refreshes the caller's own running row, and null takes over a running
 * row whose heartbeat is more than 3 minutes old. IsResourceOccupiedInSchedule scans live schedule
 * claims for a resource id listed in their Remark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Common.Users;
using CYVIVO.Common.Employees;
using System.Data;
namespace CYVIVO.APS.Common.ResourceCompetes
{
    public class ResourceCompeteDao : BaseDao<ResourceCompete>
	{
        public virtual EntityList<ResourceCompete> GetResourceCompeteByType(string type)
        {
            // Ordering descending on a bool puts rows with IsOnlyType true ahead of the rest.
            return this.Query().Where(p => p.CompeteType == type).OrderByDescending(p => p.IsOnlyType).ToList();
        }
        /// <summary>
        /// 更新资源占用信息
        /// </summary>
        /// <param name="resourceCompete">要更新的资源信息</param>
        /// <param name="isRun">为true时刷新当前占用的心跳，false时占用空闲资源，null时接管已超时的占用</param>
        /// <returns>是否更新成功</returns>
        public virtual bool UpdateResourceCompete(ResourceCompete resourceCompete, bool? isRun)
        {
            int row = 0;
            // With no valid inventory organisation, this returns false without touching the
            // database, which callers see as a failed claim.
            if (AppRuntime.InvOrg == null || AppRuntime.InvOrg <= 0)
            {
                return false;
            }
            // Each update runs in its own transaction scope on the APS common connection. It is
            // committed only when Complete is reached, so an exception leaves the row unchanged.
            using (var scope = DbAccesserFactory.AutonomousTransactionScope(ApsCommonEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                if (isRun == null)
                {
                    // A running row not synchronised for 3 minutes counts as abandoned. With a
                    // 30-second heartbeat, that is six missed beats.
                    var tmpTime = DateTime.Now.AddMinutes(-3);
                    row = DB.Update<ResourceCompete>().Set(p => p.UserId, resourceCompete.UserId).
                        Set(p => p.Batch, resourceCompete.Batch).
                        Set(p => p.IsRunning, resourceCompete.IsRunning).
                        Set(p => p.LastSynchro, DateTime.Now).
                        Set(p => p.Remark, resourceCompete.Remark).
                        Where(p => p.CompeteType == resourceCompete.CompeteType && p.LastSynchro < tmpTime && p.IsRunning).Execute();
                }
                else if (isRun.Value)
                {
                    // The row matches only while type, batch, user and IsRunning=true all agree,
                    // so a taken-over claim updates 0 rows and returns false. IsRunning is copied
                    // from the entity, which lets the same call release the claim.
                    row = DB.Update<ResourceCompete>().Set(p => p.IsRunning, resourceCompete.IsRunning).
                        Set(p => p.LastSynchro, DateTime.Now).
                        Set(p => p.Remark, resourceCompete.Remark).
                        Where(p => p.CompeteType == resourceCompete.CompeteType && p.Batch == resourceCompete.Batch && p.UserId == resourceCompete.UserId && p.IsRunning == isRun).Execute();
                }
                else
                {
                    // This matches only rows that are not running and forces IsRunning to true, so
                    // of two concurrent claimers only one sees a changed row.
                    row = DB.Update<ResourceCompete>().Set(p => p.UserId, resourceCompete.UserId).
                        Set(p => p.Batch, resourceCompete.Batch).
                        Set(p => p.IsRunning, true).
                        Set(p => p.LastSynchro, DateTime.Now).
                        Set(p => p.Remark, resourceCompete.Remark).
                        Where(p => p.CompeteType == resourceCompete.CompeteType && p.IsRunning == isRun).Execute();
                }
                scope.Complete();
            }
            // At least one changed row means the conditional update won.
            return row > 0;
        }

        /// <summary>
        /// 是否存在该类型的资源占用记录
        /// </summary>
        public virtual bool IsExistsCompeteType(string competeType)
        {
            return Query().Where(p => p.CompeteType == competeType).Count() > 0;
        }

        public virtual void DeleteResourceCompete(List<double> delResIds)
        {
            DB.Delete<ResourceCompete>().Where(p => delResIds.Contains(p.Id)).Execute();
        }
        /// <summary>
        /// 检测资源是否在排产占用中
        /// </summary>
        /// <returns></returns>
        public virtual Tuple<bool, string, string> IsResourceOccupiedInSchedule(double wipResourceId)
        {
            Tuple<bool, string, string> result = new Tuple<bool, string, string>(false, "", "");
            // Only schedule claims that are running, synchronised within 3 minutes and carry a
            // non-empty Remark are read. Each one becomes "employeeName,competeType,remark", where
            // the remark parts after the second comma are resource ids.
            List<string> userIds = Query().Where(p => p.CompeteType == ResourceCompeteType.ScheduleCompete
            && p.IsRunning == true && p.LastSynchro > DateTime.Now.AddMinutes(-3) && p.Remark != "")
                .LeftJoin<User>((com, user) => com.UserId == user.Id)
                .LeftJoin<User, Employee>((u, e) => u.EmployeeId == e.Id)
                .Select<Employee>((p, e) => e.Name + "," + p.CompeteType + "," + p.Remark)
                .ToList<string>()
            .ToList();
            foreach (string userId in userIds)
            {
                var arr = userId.Split(',');
                // For "N,T,101,102" the loop tests 101 and 102. With wipResourceId 102 it returns
                // (true, "N", "T"). Parts that do not parse as numbers are skipped.
                for (int i = 2; i < arr.Length; i++)
                {
                    double resourceId = 0;
                    if (double.TryParse(arr[i], out resourceId))
                    {
                        if (resourceId == wipResourceId)
                        {
                            return new Tuple<bool, string, string>(true, arr[0], arr[1]);
                        }
                    }

                }
            }
            return result;
        }
    }
}
