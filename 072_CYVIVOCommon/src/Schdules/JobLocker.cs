/*
 * Declares the JobLocker entity, one row per lock key in table JOB_LOCKER, which
 * JobLockerController uses as a timed lock. A lock counts as held while UnLockTime is later than
 * now. Lock overwrites only rows whose UnLockTime has passed, and UnLock moves UnLockTime to a
 * fixed past time.
 */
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
    #region entityJobLocker

    /// <summary>
    /// JobLocker
    /// </summary>
    [Serializable]
    [RootEntity]
    [IgnoreEntityRule]
    [IgnoreSubmitting]
    [IgnoreSubmitted]
    public partial class JobLocker : Entity<double>
    {
        /// <summary>
        /// 键
        /// </summary>
        [Label("键")]
        public static readonly Property<string> KeyProperty = P<JobLocker>.Register(e => e.Key);
        /// <summary>
        /// Built as the job type's qualified name, "!", and the inventory org id, e.g. ending in
        /// "!5", or in "!" alone when the org is null.
        /// </summary>
        public string Key
        {
            get { return GetProperty(KeyProperty); }
            set { this.SetProperty(KeyProperty, value); }
        }

        /// <summary>
        /// 锁定时间
        /// </summary>
        [Label("锁定时间")]
        public static readonly Property<DateTime> LockTimeProperty = P<JobLocker>.Register(e => e.LockTime);
        public DateTime LockTime
        {
            get { return GetProperty(LockTimeProperty); }
            set { this.SetProperty(LockTimeProperty, value); }
        }

        /// <summary>
        /// 解锁时间
        /// </summary>
        [Label("解锁时间")]
        public static readonly Property<DateTime> UnLockTimeProperty = P<JobLocker>.Register(e => e.UnLockTime);
        /// <summary>
        /// Lock with a 30 minute timeout at 10:00 stores LockTime 10:00 and UnLockTime 10:30.
        /// </summary>
        public DateTime UnLockTime
        {
            get { return GetProperty(UnLockTimeProperty); }
            set { this.SetProperty(UnLockTimeProperty, value); }
        }
    }

    /// <summary> 
    /// JobLocker配置
    /// </summary>
    internal partial class JobLockerEntityConfig : EntityConfig<JobLocker>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("JOB_LOCKER").MapAllProperties();
            Meta.DisablePhantoms();
            Meta.DisableDataSync();
            Meta.DisableInvOrg();
        }
    }

    #endregion
}
