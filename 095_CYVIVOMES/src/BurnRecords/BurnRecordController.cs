/*
 * Looks up burn records and pending burn records by serial number and work order, and saves a burn
 * record only if its serial number has none yet. Pending records count only while not reported,
 * and timed-out ones are those whose config was sent before a deadline. Both record types go
 * through the shared Query and RepositoryFactory.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MES.LoadItems;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.MES.BurnRecords
{
    public class BurnRecordController : DomainController
    {
        /// <summary>
        /// A blank or whitespace SN returns false without touching the store.
        /// </summary>
        public virtual bool IsSnBurned(string sn)
        {
            if (string.IsNullOrWhiteSpace(sn))
                return false;
            return this.Query<BurnRecord>().Where(p => p.Sn == sn).Count() > 0;
        }

        public virtual bool IsSnPending(string sn)
        {
            if (string.IsNullOrWhiteSpace(sn))
                return false;
            return this.Query<BurnPendingRecord>()
                .Where(p => p.Sn == sn && !p.IsReported)
                .Count() > 0;
        }

        /// <summary>
        /// Among unreported pendings for the SN, returns the one with the highest Id, or null when
        /// none exist or the SN is blank.
        /// </summary>
        public virtual BurnPendingRecord GetPendingBySn(string sn)
        {
            if (string.IsNullOrWhiteSpace(sn))
                return null;
            return this.Query<BurnPendingRecord>()
                .Where(p => p.Sn == sn && !p.IsReported)
                .OrderByDescending(p => p.Id)
                .FirstOrDefault();
        }

        public virtual EntityList<BurnPendingRecord> GetTimeoutPendings(double workOrderId, double? stationId, int timeoutMinutes)
        {
            // Math.Abs makes the sign of timeoutMinutes irrelevant: with 10 or -10 at 14:00 the
            // deadline is 13:50, so a pending sent at 13:45 is returned and one sent at 13:50 is
            // not.
            var deadline = DateTime.Now.AddMinutes(-Math.Abs(timeoutMinutes));
            var query = this.Query<BurnPendingRecord>()
                .Where(t => t.WorkOrderId == workOrderId)
                .Where(p => p.ConfigSentTime < deadline && !p.IsReported);
            // With no station id, timed-out pendings from every station of the work order are
            // returned.
            if (stationId.HasValue)
                query = query.Where(p => p.StationId == stationId.Value);
            // Oldest config send time first.
            return query.OrderBy(p => p.ConfigSentTime).ToList();
        }

        public virtual void DeletePending(BurnPendingRecord pending)
        {
            if (pending == null)
                return;
            // Deletion is done by marking the entity Deleted and saving it; a null pending is
            // ignored.
            pending.PersistenceStatus = PersistenceStatus.Deleted;
            RepositoryFactory.Save(pending);
        }

        public virtual string GetLastFilePackage(double workOrderId)
        {
            var record = this.Query<BurnRecord>()
                .Where(p => p.WorkOrderId == workOrderId && p.FilePackage != null)
                .OrderByDescending(p => p.Id)
                .FirstOrDefault();
            // Returns the package of the newest record that has one, or an empty string when the
            // work order has none.
            return record?.FilePackage ?? string.Empty;
        }



        /// <summary>
        /// Caller criteria and the work-order filter are both applied, newest first, paged by the
        /// query's PagingInfo, with view properties loaded eagerly.
        /// </summary>
        public virtual EntityList<BurnRecord> GetBurnRecordsByWorkOrder(double workOrderId, CriteriaQuery query)
        {
            return this.Query<BurnRecord>()
                .Where(query.Criteria)
                .Where(p => p.WorkOrderId == workOrderId)
                .OrderByDescending(p => p.Id)
                .ToList(query.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual BurnRecord SaveBurnRecord(BurnRecord record)
        {
            if (record == null)
                throw new ArgumentNullException("record");
            if (string.IsNullOrWhiteSpace(record.Sn))
                throw new ArgumentException("SN不能为空".L10N());
            // Checks run in order: null record, blank SN, then an existing burn record for the SN,
            // each throwing before anything is saved.
            if (IsSnBurned(record.Sn))
            {
                throw new InvalidOperationException(
                    "SN [{0}] 已有烧录记录".L10nFormat(record.Sn));
            }
            RepositoryFactory.Save(record);
            return record;
        }
    }
}
