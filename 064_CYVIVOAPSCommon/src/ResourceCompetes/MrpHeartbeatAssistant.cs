/*
 * Claims a shared resource-compete record for one user and batch, then keeps the claim alive from
 * a background heartbeat task until it is stopped or runs out of tries. Start occupies the record
 * through ResourceCompeteService and launches the task. The task wakes every 2 seconds and, once
 * each _perSecond interval has passed, spends one try and writes a fresh LastSynchro.
 * LinkSemaphore refills the tries to 10, so callers must keep calling it or the loop ends after
 * about ten heartbeats and calls Stop itself. Stop ends the loop, waits for the task unless it is
 * the task, and writes the record back as not running.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CYVIVO.Domain.Validation;
using CYVIVO.Threading;
using System.Collections.Concurrent;

namespace CYVIVO.APS.Common.ResourceCompetes
{
    public class MrpHeartbeatAssistant
    {
        public MrpHeartbeatAssistant(int perSecond = 30)
        {
            TryErrorLock = new object();
            // Heartbeats left before the loop gives up. With the default of 30 seconds and no
            // LinkSemaphore call, it reaches 0 after about 10 × 30 = 300 seconds.
            TryErrorNum = 10;
            this._perSecond = perSecond;
            resCompeteService = AppRuntime.Service.Resolve<ResourceCompeteService>();
        }
        protected bool IsStart { get; set; }
        protected ResourceCompete CurrResourceCompete { get; set; }
        protected int _perSecond;
        protected ResourceCompeteService resCompeteService { get; set; }
        protected Task HeartTask { get; set; }
        private object TryErrorLock { get; set; }
        private int TryErrorNum { get; set; }

        public virtual bool Start(ResourceCompete resCompete)
        {
            CurrResourceCompete = resCompeteService.OccupyMrpResource(resCompete, true);
            if (CurrResourceCompete == null)
            {
                throw new ValidationException("申请资源异常".L10N());
            }
            // The claim only counts as this caller's when the returned record carries the
            // requested user and batch. Otherwise another user holds it, and the error names that
            // user's code and the compete type.
            if (CurrResourceCompete != null && CurrResourceCompete.UserId == resCompete.UserId && CurrResourceCompete.Batch == resCompete.Batch)
            {
                IsStart = true;
                // The task is created unstarted and then started, so HeartTask is already assigned
                // before the loop can read it in Stop.
                HeartTask = new Task(AsyncHelper.WithCurrentThreadContext(() => {
                    UpdateResourceCompete();
                }));
                HeartTask.Start();
            }
            else
            {
                throw new ValidationException("用户【{0}】正在跑{1}".L10nFormat(CurrResourceCompete.User.Code, CurrResourceCompete.CompeteType));
            }
            return true;
        }
        private void UpdateResourceCompete()
        {
            bool isBreak = false;
            // The first heartbeat is due _perSecond seconds after start. Because the check runs
            // after each 2-second sleep, real gaps are up to 2 seconds longer.
            DateTime dt = DateTime.Now.AddSeconds(_perSecond);
            while (IsStart)
            {
                lock (TryErrorLock)
                {
                    // The counter is read under the lock because LinkSemaphore can refill it from
                    // another thread at the same time.
                    if (TryErrorNum <= 0)
                    {
                        isBreak = true;
                    }
                }
                if (isBreak)
                {
                    break;
                }
                Thread.Sleep(2000);
                if (dt < DateTime.Now)
                {
                    lock (TryErrorLock)
                    {
                        TryErrorNum--;
                    }
                    dt = DateTime.Now.AddSeconds(_perSecond);
                    CurrResourceCompete.LastSynchro = DateTime.Now;
                    resCompeteService.UpdateResourceCompete(CurrResourceCompete, true);
                }
            }
            if (isBreak)
            {
                // Stop is called from inside the heartbeat task here, and its Task.CurrentId check
                // keeps it from waiting on itself.
                Stop();
            }
        }
        public virtual bool Stop()
        {
            if (IsStart)
            {
                IsStart = false;
                // When the caller is another thread, the wait makes sure no heartbeat write lands
                // after the final not-running update below.
                if (Task.CurrentId != HeartTask.Id)
                {
                    HeartTask.Wait();
                }
                HeartTask = null;
                if (CurrResourceCompete != null)
                {
                    CurrResourceCompete.LastSynchro = DateTime.Now;
                    CurrResourceCompete.IsRunning = false;
                    resCompeteService.UpdateResourceCompete(CurrResourceCompete, true);
                }
            }
            return true;
        }
        public virtual void LinkSemaphore()
        {
            lock (TryErrorLock)
            {
                // A counter that has already reached 0 is left at 0, so a loop that has given up
                // is not revived.
                if (TryErrorNum > 0)
                {
                    TryErrorNum = 10;
                }
            }
        }
    }
}
