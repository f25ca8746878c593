/*
 * Handles combination substitutions, sending queries to CombinationReplaceDao and working on
 * detail rows grouped by parent id. GetNewestChildren merges the saved details with the unsaved
 * in-memory edits of the given parents. Deleted rows are dropped, edited rows replace their saved
 * copies, added rows are appended, and new parents contribute their whole list. UpdatePriority
 * reloads the saved details and, within each parent and group, sets every row's priority to the
 * group's lowest value when the group holds more than one value. It then saves every loaded detail
 * if any group changed.
 */
using CYVIVO.APS.Kitting.CombinationReplaces.Models;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.CombinationReplaces.Services
{
    public class CombinationReplaceService : DomainService
    {
        readonly CombinationReplaceDao _combinationReplaceDao;
        public CombinationReplaceService(CombinationReplaceDao combinationReplaceDao)
        {
            this._combinationReplaceDao = combinationReplaceDao;
        }

        public virtual EntityList Query(CombinationReplaceCriteria criteria)
        {
            return _combinationReplaceDao.Query(criteria);
        }

        public virtual EntityList<CombinationReplaceDetail> QueryDetails(double rootId)
        {
            return _combinationReplaceDao.QueryDetails(rootId);
        }


        public virtual Dictionary<double, List<CombinationReplaceDetail>> GetNewestChildren(EntityList<CombinationReplace> list)
        {
            List<double> parentIds = list.Select(p => p.Id).ToList<double>();
            List<double> deleteIds = new List<double>();
            // Keys each parent's in-memory detail list by the CombinationReplaceId of its first
            // row, skipping parents that have no details. ToDictionary throws if two lists yield
            // the same key.
            Dictionary<double, EntityList<CombinationReplaceDetail>> toUpdateChildrenDic = list.Where(p => p.CombinationReplaceDetailList.Count() > 0).Select(
                p => p.CombinationReplaceDetailList).ToDictionary(p => p.FirstOrDefault().CombinationReplaceId, p => p);

            // DeletedList holds rows removed in memory that may still be saved. Their ids are
            // collected so the saved copies can be filtered out below.
            List<IList<Entity>> deleteEList = list.Select(p => p.CombinationReplaceDetailList.DeletedList).ToList();
            deleteEList.ForEach(p =>
            {
                p.ForEach(e =>
                {
                    deleteIds.Add((e as CombinationReplaceDetail).Id);
                });
            });

            Dictionary<double, List<CombinationReplaceDetail>> details = _combinationReplaceDao.GetComReplaceDicDetails(parentIds);
            // The keys are copied first, so the dictionary is not enumerated while its values are
            // being replaced.
            List<double> dictKeys = details.Select(p => p.Key).ToList<double>();
            foreach (double key in dictKeys)
            {
                details[key] = details[key].Where(d => !deleteIds.Contains(d.Id)).ToList();
                for (int i = 0; i < details[key].Count; i++)
                {
                    // A saved row whose id is also in memory is swapped for the in-memory
                    // instance, so the unsaved edits win.
                    if (toUpdateChildrenDic.ContainsKey(key) && toUpdateChildrenDic[key].Select(s => s.Id).Contains(details[key][i].Id))
                    {
                        details[key][i] = toUpdateChildrenDic[key].FirstOrDefault(s => s.Id == details[key][i].Id);
                    }
                }

                // Worked example: saved rows 1, 2 and 3, with 2 deleted and in-memory rows 1
                // (edited) and 4, give 1 (edited), 3 and 4.
                List<double> existIds = details[key].Select(e => e.Id).ToList<double>();
                if (toUpdateChildrenDic.ContainsKey(key))
                {
                    toUpdateChildrenDic[key].ForEach(a =>
                    {
                        if (!existIds.Contains(a.Id))
                        {
                            details[key].Add(a);
                        }
                    });
                }
            }

            // Parents still marked New take their whole in-memory list. Duplicate parent ids keep
            // only the first, and Add throws if the DAO already returned the same key.
            Dictionary<double, List<CombinationReplaceDetail>> idToAdd = list.Where(p => p.PersistenceStatus == PersistenceStatus.New).GroupBy(p => p.Id).ToDictionary(
                p => p.Key, p => (p.FirstOrDefault().CombinationReplaceDetailList).ToList());
            idToAdd.ForEach(p => { details.Add(p.Key, p.Value); });

            return details;
        }

        public virtual void UpdatePriority(List<double> parentIds)
        {
            // Reads only saved details, so in-memory changes to the parents are not considered
            // here.
            Dictionary<double, List<CombinationReplaceDetail>> savedDetails = _combinationReplaceDao.GetComReplaceDicDetails(parentIds);
            bool unsavedMaxNoCheck = false;
            List<double> rootIds = savedDetails.Select(p => p.Key).ToList();
            foreach (double rootId in rootIds)
            {
                List<CombinationReplaceDetail> details = savedDetails[rootId];
                // 优先级处理
                Dictionary<string, List<CombinationReplaceDetail>> groupDetails = details.GroupBy(p => p.CombinationGroup).ToDictionary(p => p.Key, p => p.ToList());
                List<string> groups = groupDetails.Select(p => p.Key).ToList();
                foreach (string group in groups)
                {
                    List<CombinationReplaceDetail> groupDetail = groupDetails[group];
                    List<int> priorityNoes = groupDetail.Select(p => p.Priority).Distinct().ToList();

                    // A group whose rows all share one priority is left unchanged.
                    if (priorityNoes.Count() <= 1)
                    {  // 未编辑修改
                        continue;
                    }

                    unsavedMaxNoCheck = true;
                    // Example: priorities 3, 1 and 3 give the distinct values {3, 1}, so every row
                    // in the group becomes 1.
                    int updateTo = priorityNoes.Min();

                    details.Where(p => p.CombinationGroup == group).ForEach(p => { p.Priority = updateTo; });
                }
            }

            // A save happens only when some group changed. It then saves every loaded detail of
            // every parent, not just the changed ones.
            if (unsavedMaxNoCheck)
            {
                EntityList<CombinationReplaceDetail> toSave = new EntityList<CombinationReplaceDetail>();
                savedDetails.ForEach(c => { toSave.AddRange(c.Value); });
                RepositoryFactory.Save(toSave);
            }
        }
    }
}
