/*
 * Brings each settings entity's auditor child list into line with its comma-separated Auditors
 * string, then returns the same list it was given. New settings get one child row per id. For
 * modified settings, rows are added or removed to match the ids currently stored in the database.
 * Deleted settings have their child list cleared. All changes are made on the passed entities.
 */
using CYVIVO.Domain;
using System;
using System.Linq;
using System.Collections.Generic;
namespace CYVIVO.QMS.AuditFailedList
{
    public class FailedListAuditSettingsController : DomainController
    {
        public virtual EntityList SaveAuditSettings(EntityList data)
        {
            foreach (FailedListAuditSettings item in data)
            {
                // Settings with an empty Auditors string are skipped entirely, so their auditor
                // rows are left untouched, and this holds for deleted settings too.
                if (item.Auditors.IsNotEmpty())
                {
                    List<double> userIds = new List<double>();
                    foreach (var s in item.Auditors.Split(','))
                    {
                        // Each comma piece becomes a double, so "3,5" gives ids 3 and 5; a
                        // repeated id appears twice and, for new settings, produces two rows.
                        userIds.Add(Convert.ToDouble(s));
                    }
                    //新增的审核设置
                    if (item.PersistenceStatus == PersistenceStatus.New)
                    {
                        foreach (var d in userIds)
                        {
                            CreateFailedListAuditor(item, d);
                        }
                    }
                    else if (item.PersistenceStatus == PersistenceStatus.Modified)
                    {   //修改的审核设置同步审核人
                        // The comparison is against the rows read from the database, not against
                        // the in-memory child list.
                        var dbAuditors = Query<FailedListAuditors>().Where(p => p.FailedListAuditSettingsId == item.Id).ToList();
                        var dbUserIds = dbAuditors.Select(p => p.AuditorId).ToArray();
                        //要被移除的审核人
                        foreach (var i in dbUserIds)
                        {
                            if (!userIds.Contains(i))
                            {
                                var failedAuditor = dbAuditors.FirstOrDefault(p => p.AuditorId == i);
                                if (failedAuditor != null)
                                {
                                    // The matching row is looked up in the in-memory list by the
                                    // database row's id before it is removed.
                                    var obj = item.AuditorList.FirstOrDefault(p => p.Id == failedAuditor.Id);
                                    item.AuditorList.Remove(obj);
                                }
                            }
                        }
                        //要被添加的审核人
                        foreach (var i in userIds)
                        {
                            if (!dbUserIds.Contains(i))
                            {
                                CreateFailedListAuditor(item, i);
                            }
                        }
                    }
                    else if (item.PersistenceStatus == PersistenceStatus.Deleted)
                    {
                        item.AuditorList.Clear();
                    }
                }
            }
            return data;
        }
        private void CreateFailedListAuditor(FailedListAuditSettings item, double auditorId)
        {
            var failedListAuditors = new FailedListAuditors()
            {
                FailedListAuditSettingsId = item.Id,
                AuditorId = auditorId
            };
            failedListAuditors.GenerateId();
            item.AuditorList.Add(failedListAuditors);
        }
    }
}
