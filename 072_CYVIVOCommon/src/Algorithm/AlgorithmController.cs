/*
 * Finds or creates the counter rows that belong to a number rule detail: a DateSequence for each
 * detail and calendar day, and a Sequence for each detail and key. Both methods first check that
 * the detail exists. They then read the row without any lock and return it at once if found. When
 * the row is missing they open an autonomous transaction, update the detail row by setting its Id
 * to itself, read again, and insert a row holding startValue only if it is still absent. Callers
 * advance CurrentValue on the returned row afterwards.
 */
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Common.NumberRules;
using System;
using System.Data;
using System.Linq.Expressions;

namespace CYVIVO.Common.Algorithm
{
    public class AlgorithmController : DomainController
    {
        public virtual DateSequence GetDateSequence(double detailId, DateTime date, int startValue)
        {
            var detailEntity = RF.GetById<NumberRuleDetail>(detailId);
            if (detailEntity == null)
            {
                throw new EntityNotFoundException(typeof(NumberRuleDetail), detailId);
            }

            // This is the common path: when the row already exists, no transaction or lock is
            // taken.
            var result = this.Query<DateSequence>().Where(p => p.DetailId == detailId && p.Date == date.Date).FirstOrDefault();

            if (result == null)
            {
                // A zero start value only logs a warning; the row is still created.
                if (startValue == 0)
                {
                    AppRuntime.Logger.Warn($"时间序列开始值为0警告, detailId: {detailId} date: {date}");
                }

                using (var ts = DbAccesserFactory.AutonomousTransactionScope(RepositoryFactory.Find<NumberRuleDetail>(), IsolationLevel.Unspecified))
                {
                    //首先锁住主表对应的数据，确保批量导入时后面的数据无法写入。
                    DB.Update<NumberRuleDetail>().Set(p => p.Id, detailId).Where(p => p.Id == detailId).Execute();
                    // The row is read again after the lock, so a row that another caller inserted
                    // while holding the lock first is returned rather than inserted a second time.
                    result = DB.Query<DateSequence>().Where(p => p.DetailId == detailId && p.Date == date.Date).FirstOrDefault();

                    if (result == null)
                    {
                        result = new DateSequence();
                        result.CurrentValue = startValue;
                        // Stores the calendar day, matching lookups that compare against date.Date.
                        result.Date = date.Date;
                        result.DetailId = detailId;
                        RepositoryFactory.Save(result);
                    }

                    ts.Complete();
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same find-or-create steps as GetDateSequence, keyed by detail and key instead
        /// of by day, and logs no warning for a zero start value.
        /// </summary>
        public virtual Sequence GetSequence(double detailId, int startValue, string key)
        {
            var detailEntity = RF.GetById<NumberRuleDetail>(detailId);
            if (detailEntity == null)
            {
                throw new EntityNotFoundException(typeof(NumberRuleDetail), detailId);
            }

            // A null key is looked up as the empty string.
            string seqKey = key ?? "";
            var result = this.Query<Sequence>()
                .Where(p => p.DetailId == detailId && p.Key == seqKey)
                .FirstOrDefault();

            if (result == null)
            {
                using (var ts = DbAccesserFactory.AutonomousTransactionScope(RepositoryFactory.Find<NumberRuleDetail>(), IsolationLevel.Unspecified))
                {
                    DB.Update<NumberRuleDetail>().Set(p => p.Id, detailId).Where(p => p.Id == detailId).Execute();
                    result = DB.Query<Sequence>().Where(p => p.DetailId == detailId && p.Key == seqKey).FirstOrDefault();

                    if (result == null)
                    {
                        result = new Sequence();
                        result.CurrentValue = startValue;
                        result.DetailId = detailId;
                        result.Key = key;
                        RepositoryFactory.Save(result);
                    }

                    ts.Complete();
                }
            }

            return result;
        }
    }
}
