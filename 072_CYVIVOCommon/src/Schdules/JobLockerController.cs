using System;
using System.Xml.Serialization;
using System.Linq.Expressions;

using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Schdules
{
    #region domaincontrollerJobLocker

    public partial class JobLockerController : DomainController
    {
        /// <summary>
        /// 获取锁
        /// </summary>
        /// <param name="jobClass"></param>
        /// <param name="invOrg"></param>
        /// <returns></returns>
        public virtual JobLocker GetLocker(Type jobClass, int? invOrg)
        {
            // Throws before the key is built, so a null type never reaches GetKey.
            Check.NotNull(jobClass, nameof(jobClass));
            var key = GetKey(jobClass, invOrg);
            return Query<JobLocker>().Where(p => p.Key == key).FirstOrDefault();
        }

        /// <summary>
        /// 锁定任务
        /// </summary>
        /// <param name="jobClass"></param>
        /// <param name="invOrg"></param>
        /// <returns>false when another run holds an unexpired lock</returns>
        public virtual bool Lock(Type jobClass, int? invOrg, int timeout)
        {
            // A timeout below 1 minute means the job runs unlocked; nothing is written.
            if (timeout < 1) return true;
            Check.NotNull(jobClass, nameof(jobClass));
            var key = GetKey(jobClass, invOrg);
            // Only an expired lock is taken over, so of two callers racing on one key only one
            // gets it. Insert only when no row exists; two callers racing on a new key may both insert.
            var count = DB.Update<JobLocker>()
                .Set(p => p.LockTime, DateTime.Now)
                .Set(p => p.UnLockTime, DateTime.Now.AddMinutes(timeout))
                .Where(p => p.Key == key && p.UnLockTime <= DateTime.Now)
                .Execute();
            if (count <= 0)
            {
                if (GetLocker(jobClass, invOrg) != null) return false;
                // Example: timeout 30 at 10:00 gives UnLockTime 10:30.
                var entity = new JobLocker() { Key = key, LockTime = DateTime.Now, UnLockTime = DateTime.Now.AddMinutes(timeout) };
                RepositoryFactory.Save(entity);
            }
            return true;
        }

        /// <summary>
        /// 解锁任务
        /// </summary>
        /// <param name="jobClass"></param>
        /// <param name="invOrg"></param>
        public virtual void UnLock(Type jobClass, int? invOrg)
        {
            Check.NotNull(jobClass, nameof(jobClass));
            var key = GetKey(jobClass, invOrg);
            // Rows are never removed; a missing key simply updates nothing.
            DB.Update<JobLocker>()
                .Set(p => p.UnLockTime, new DateTime(2000, 1, 1))
                .Where(p => p.Key == key)
                .Execute();
        }

        private string GetKey(Type jobClass, int? invOrg)
        {
            // A null invOrg gives a key ending in "!", which is a different lock from any numbered
            // organization.
            return jobClass.GetQualifiedName() + "!" + invOrg;
        }
    }

    #endregion
}
