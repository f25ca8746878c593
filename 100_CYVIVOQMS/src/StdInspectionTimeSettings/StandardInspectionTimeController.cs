/*
 * Serves the standard inspection time screen. The query method lists joined view rows, but before
 * that it deletes stored settings whose quality category no longer exists. The save method writes
 * edited view rows back to StandardInspectionTime records. Both depend on the view row's Id being
 * the stored setting's Id.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.StdInspectionTimeSettings.ViewModels;

namespace CYVIVO.QMS.StdInspectionTimeSettings
{
    public class StandardInspectionTimeController : DomainController
    {
        #region 查询
        /// <summary>
        /// 查询标准检验时间设置，并清理质量分类已不存在的记录
        /// </summary>
        public virtual EntityList<StdInspectionTimeViewModel> GetQualityCategorys(StdInspTimeViewModelCriteria criteria)
        {
            var query = Query<StdInspectionTimeViewModel>();
            // The filter is only attached here. The query runs after the cleanup loop below, so
            // the listing reflects the deletions made in this call.
            if (criteria.QualityCategoryId.HasValue) query.Where(p => p.QualityCategoryId == criteria.QualityCategoryId); 
            EntityList<StandardInspectionTime> sList = Query<StandardInspectionTime>().ToList();
            // Collects the category id of every stored setting, whatever the criteria filter, so
            // the cleanup covers the whole table on every query.
            double[] sToArray = sList.Select(p => p.QualityCategoryId).ToArray();

            EntityList<QualityCategory> qList = Query<QualityCategory>().ToList();
            double[] qToArray = qList.Select(p => p.Id).ToArray();
            // For each stored category id that is not among the existing QualityCategory ids, the
            // first setting with that id is marked Deleted and saved. Ids that still exist are
            // skipped.
            foreach (var Id in sToArray)
            {
                var sEntity = Query<StandardInspectionTime>().Where(p => p.QualityCategoryId == Id).FirstOrDefault();
                if (qToArray.Contains(Id)) continue;
                sEntity.PersistenceStatus = PersistenceStatus.Deleted;
                RF.Save(sEntity);
            }

            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0) query.OrderBy(criteria.OrderInfoList);
            // Any ordering the criteria request is applied first, then a descending UpdateDate
            // ordering is added, and the result is cut to the requested page.
            EntityList<StdInspectionTimeViewModel> result = query.OrderByDescending(p => p.UpdateDate).ToList(criteria.PagingInfo);
            return result;
        }
        #endregion

        #region 同步质量分类
        /// <summary>
        /// 保存标准检验时间设置
        /// </summary>
        public virtual void SyncStdInspectionTimeData(EntityList data)
        {
            // The foreach casts each element to StdInspectionTimeViewModel, so an element of any
            // other type throws InvalidCastException.
            foreach (StdInspectionTimeViewModel item in data)
            {
                // A hit means the setting already exists. Only its time is overwritten; its
                // category, and the row's Code and Name, are not written back.
                var st = RF.GetById<StandardInspectionTime>(item.Id);
                if (st != null)
                {
                    st.ConfigInspetionTime = item.ConfigInspetionTime;
                    RF.Save(st);
                }
                else
                {
                    // When no stored setting has that Id, a new one is built for the row's
                    // category and given its own id by GenerateId before it is saved.
                    StandardInspectionTime standardInspectionTimes = new StandardInspectionTime
                    {
                        QualityCategoryId = item.QualityCategoryId,
                        ConfigInspetionTime = item.ConfigInspetionTime
                    };
                    standardInspectionTimes.GenerateId();
                    RF.Save(standardInspectionTimes);
                }
            }
        }

        #endregion

    }
}
