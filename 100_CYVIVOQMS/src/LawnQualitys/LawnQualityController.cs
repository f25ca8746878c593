/*
 * Reads lawn quality rows for display and for daily figures, and turns yesterday's per-team
 * quality totals into monthly quality-improvement records. GetLawnQuality filters, sorts and pages
 * with optional criteria. QueryLawnQuality returns the rows of one type on the newest report date.
 * QueryLawnQualityDay compares yesterday's month-to-date total with the latest earlier date to get
 * one day's amount. CreateQualityImproveData uses raw SQL on its own connection: it groups
 * yesterday's rows by team and type, deletes the current user's records for that date, reads a
 * month-to-date area total, then saves one weighted record per matched ProjectTypeSource value
 * inside a transaction scope.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using System.Linq;
using System.Data;
using CYVIVO.Data;
using CYVIVO.Common.InvOrg;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.QMS.LawnQualitys.Enums;
using CYVIVO.QMS.QualityImproves;

namespace CYVIVO.QMS.LawnQualitys
{
    /// <summary>
    /// 草坪质量金额控制器。
    /// </summary>
    public class LawnQualityController : DomainController
    {
        #region 查询

        /// <summary>
        /// 查询草坪质量金额数据。
        /// </summary>
        public virtual EntityList<LawnQuality> GetLawnQuality(LawnQualityCriteria criteria)
        {
            // The query starts with no condition of its own, and each criterion below is passed to
            // Where only when it has a value. An empty criteria object therefore adds no filter
            // before sorting and paging.
            var builder = DB.Query<LawnQuality>();
            if (criteria.Type.HasValue)
            {
                builder.Where(p => p.Type == criteria.Type.Value);
            }
            if (criteria.Team.HasValue)
            {
                builder.Where(p => p.Team == criteria.Team.Value);
            }
            // Date is a range whose ends are optional. The ?. lets a null Date skip both bounds,
            // either end may be set alone, and both bounds are inclusive.
            if (criteria.Date?.BeginValue != null)
            {
                builder.Where(p => p.Date >= criteria.Date.BeginValue);
            }
            if (criteria.Date?.EndValue != null)
            {
                builder.Where(p => p.Date <= criteria.Date.EndValue);
            }
            // Ordering comes from criteria.OrderInfoList and the page from criteria.PagingInfo,
            // with view properties loaded eagerly along with the entities.
            var entities = builder.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return entities;
        }

        /// <summary>
        /// 查询最近月-责任被调、客户被调的数据
        /// </summary>
        public virtual EntityList<LawnQuality> QueryLawnQuality(int invOrg, int type)
        {
            // The newest date is found across all rows before any type filter is applied. If that
            // date holds no rows of the requested type, the list returned is empty.
            using (InvOrgs.WithAll())
            {
                // Finds the newest report date across all rows. With no rows an empty list is
                // returned.
                var newRow = this.Query<LawnQuality>().OrderByDescending(m => m.Date).FirstOrDefault();
                if (newRow == null)
                {
                    return new EntityList<LawnQuality>();
                }
                // Rows must equal this date exactly, so only the single newest report date is
                // returned, not a range.
                DateTime newData = newRow.Date;
                var builder = DB.Query<LawnQuality>()
                    .Where(p => p.Date == newData);

                // type selects the quality type: 0, 1 and 2 each map to one QualityTypeEnum value.
                // Any other number adds no type filter and returns every type on that date.
                if (type == 0)
                {
                    builder.Where(p => p.Type == QualityTypeEnum.InternalPriceDecline);
                }
                else if (type == 1)
                {
                    builder.Where(p => p.Type == QualityTypeEnum.CustomerComplaintsQty);
                }
                else if (type == 2)
                {
                    builder.Where(p => p.Type ==QualityTypeEnum.CustomerComplaintsAmount);
                }

                var det = new EntityList<LawnQuality>();

                using (InvOrgs.WithAll())
                {
                     // Paging info is passed as null here, unlike GetLawnQuality, and view
                     // properties are still loaded eagerly.
                     det = builder.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                }   
                return det;
            }
        }

        /// <summary>
        /// 查询 当日 - 责任被调、客户被调的数据
        /// </summary>
        /// <param name="invOrg"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual decimal QueryLawnQualityDay(int invOrg, int type)
        {
            // Returns one day's amount for the chosen type: the MonthToDate total on yesterday's
            // date, compared with the total on the latest report date before it.
            using (InvOrgs.WithAll())
            {
                // yesDate is midnight of yesterday, and the first query below matches Date equal
                // to it.
                DateTime yesDate = DateTime.Today.AddDays(-1); // 当前日期的前一天日期为本月报表上月最后一天数据。
                // Takes the latest report date before yesterday as the baseline. With no such row
                // the baseline is empty and its total is 0.
                var befRow = this.Query<LawnQuality>().Where(p => p.Date < yesDate).OrderByDescending(m => m.Date).FirstOrDefault();
                // When befRow is null, BefData gets default(DateTime), but builder1 is then never
                // run because det1 is set to an empty list instead.
                DateTime BefData = befRow == null ? default(DateTime) : befRow.Date;
                var builder = DB.Query<LawnQuality>()
                    .Where(p => p.Date == yesDate);
                var builder1 = DB.Query<LawnQuality>()
                    .Where(p => p.Date == BefData);

                // The same type filter goes on both queries so the two totals cover the same type.
                // A type outside 0 to 2 sums every type on both dates.
                if (type == 0)
                {
                    builder.Where(p => p.Type == QualityTypeEnum.InternalPriceDecline);
                    builder1.Where(p => p.Type == QualityTypeEnum.InternalPriceDecline);
                }
                else if (type == 1)
                {
                    builder.Where(p => p.Type == QualityTypeEnum.CustomerComplaintsQty);
                    builder1.Where(p => p.Type == QualityTypeEnum.CustomerComplaintsQty);
                }
                else if (type == 2)
                {
                    builder.Where(p => p.Type == QualityTypeEnum.CustomerComplaintsAmount);
                    builder1.Where(p => p.Type == QualityTypeEnum.CustomerComplaintsAmount);
                }

                EntityList<LawnQuality> det = builder.ToList();
                EntityList<LawnQuality> det1 = befRow == null ? new EntityList<LawnQuality>() : builder1.ToList();

                decimal det2 = det.Sum(p => p.MonthToDate); // 本月上月末总数量
                decimal det3 = det1.Sum(p => p.MonthToDate); // 上月上月末总数量

                // Worked cases: yesterday 120 with baseline 100 gives 20. Yesterday 30 with
                // baseline 100 gives 30, because a total below the baseline is returned whole.
                // Yesterday 0 or less gives 0. With no baseline row det3 is 0, so the result
                // equals det2.
                if (det2 <= 0)
                {
                    return 0.00M;
                }
                else
                {
                    if(det2 < det3)
                    {
                        return det2;
                    }
                    return det2 - det3;
                }
            }

        }
        #endregion

        #region 其他

        // 生成质量改善主要项目数据
        public virtual int CreateQualityImproveData()
        {
            // colorDiffDegree weights the type 3 rows and rollingDegree the type 4 rows in every
            // project case below. Type 0 rows use a fixed 1.5 factor.
            int colorDiffDegree = 6;
            int rollingDegree = 2;
            // invOrg feeds only the area query; the first query and the DELETE read
            // AppRuntime.InvOrg directly, which is the same value.
            int? invOrg = AppRuntime.InvOrg;
            // result counts the QualityImprove records saved and is what the method returns. It
            // stays 0 when yesterday has no lawn quality rows.
            int result = 0;
            // searchDate is yesterday by the application clock, and only its date part is used in
            // the SQL below.
            DateTime searchDate = DateTime.Now.AddDays(-1);
            List<QualityImproveData> resultList = new System.Collections.Generic.List<QualityImproveData>();
            using (IDbAccesser db = DbAccesserFactory.Create(QmsEntityDataProvider.ConnectionStringName))
            {
                // Groups yesterday's rows for this inventory organization by team and type, for
                // types 0, 3 and 4 and teams 0 to 6. Only one date is selected, so each team and
                // type pair yields at most one row, which lets the lookups below take
                // FirstOrDefault.
                string cmdText = $@"SELECT CONVERT(DATE,DATE_) DATE_ ,TEAM,TYPE_,SUM(MONTH_TO_DATE) MONTH_TO_DATE
                                          FROM QMS_PRT_LAWNQUALITY
                                          WHERE INV_ORG_ID={AppRuntime.InvOrg} AND CONVERT(DATE,DATE_)='{searchDate.ToString("yyyy-MM-dd")}'AND TYPE_ IN (0,3,4) AND TEAM IN (0,1,2,3,4,5,6) AND IS_PHANTOM=0
                                          GROUP BY TEAM,TYPE_,CONVERT(DATE,DATE_) ";
                DataTable dt = db.ExecuteDataTable(cmdText);
                // Everything after this, including the DELETE and the saves, runs only when that
                // query returns rows. Otherwise nothing is changed and 0 is returned.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        QualityImproveData model = new QualityImproveData();

                        // Each field is parsed on its own. A value that fails to parse leaves that
                        // property at its default, and the row is still added.
                        if (DateTime.TryParse(dr["DATE_"]?.ToString(), out DateTime dateTime))
                        {
                            model.RecordTime = dateTime.ToString("yyyy-MM-dd");
                        }
                        if (int.TryParse(dr["TYPE_"]?.ToString(), out int type))
                        {
                            model.Type = type;
                        }
                        if (int.TryParse(dr["TEAM"]?.ToString(), out int team))
                        {
                            model.Team = team;
                        }
                        // TotalQty holds the grouped MONTH_TO_DATE sum for one team and type pair.
                        if (decimal.TryParse(dr["MONTH_TO_DATE"]?.ToString(), out decimal monthQty))
                        {
                            model.TotalQty = monthQty;
                        }
                        resultList.Add(model);
                    }

                    // 月度量化指标
                    cmdText = $"DELETE FROM QUALITY_IMPROVE WHERE QUALITY_DATE='{DateTime.Parse(searchDate.ToString("yyyy-MM-dd"))}' AND INV_ORG_ID={AppRuntime.InvOrg} AND CREATE_BY='{AppRuntime.Identity.Id}' ";
                    // The current user's records for this date and organization are removed first,
                    // so running the method twice on one day replaces the records instead of
                    // adding a second set.
                    db.ExecuteNonQuery(cmdText);

                    // monthQuantifyPoint is the divisor of the monthly index. It stays 0 if the
                    // area query yields nothing parsable, and then no QuantifyQty is set.
                    decimal monthQuantifyPoint = new decimal();
                    // 本月已发数量
                    cmdText = $@"SELECT COALESCE(ROUND(SUM(t.Theory_Finish_Area), 3), 0) AS TotalQty
                                        FROM MES_Lawn_Work_Detail t
                                        INNER JOIN MES_Lawn_Workreport AS T1 ON T.LAWN_WORK_REPORT_ID = T1.ID AND T1.INV_ORG_ID = {invOrg} AND T1.IS_PHANTOM = 0
                                        INNER JOIN PROD_NOTE_ORDER AS T2 ON T1.PRODUCTION_NOTE_ID = T2.ID AND T2.INV_ORG_ID = {invOrg} AND T2.PRODUCTION_TYPE != 2 AND T2.IS_PHANTOM = 0
                                        INNER JOIN TECH_PROCESS AS T3 ON T3.ID = T2.PROCESS_ID AND T3.INV_ORG_ID = {invOrg} AND T3.IS_PHANTOM=0
                                        WHERE T.INV_ORG_ID = {invOrg} AND T.IS_PHANTOM = 0 AND CONVERT(DATE,t.LOG_TIME) <> CONVERT(DATE, GETDATE()) AND T3.CODE = 'BJ' 
                                        AND YEAR(t.Log_Time) = YEAR(DATEADD(DAY, -1, GETDATE())) AND MONTH(t.Log_Time) = MONTH(DATEADD(DAY, -1, GETDATE())) ";
                    // The query sums the theoretical finished area of work details under process
                    // code BJ whose production type is not 2. It covers the month that contains
                    // yesterday by the database clock and excludes today's logs. Run on the first
                    // of a month, it covers the whole previous month; on other days it covers the
                    // month up to yesterday. COALESCE makes the sum 0 rather than null when
                    // nothing matches.
                    DataTable dttable = db.ExecuteDataTable(cmdText);
                    if (dttable.Rows.Count > 0)
                    {
                        // The aggregate returns one row, and the loop takes the first value that
                        // parses, then stops.
                        for (int i = 0; i < dttable.Rows.Count; i++)
                        {
                            DataRow dr = dttable.Rows[i];
                            QualityImproveData model = new QualityImproveData();

                            if (decimal.TryParse(dr["TotalQty"]?.ToString(), out decimal totalQty))
                            {
                                monthQuantifyPoint = totalQty;
                                break;
                            }
                        }
                    }
                    // All saves below happen inside this scope, which is completed only after the
                    // loop finishes.
                    using (var scope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName))
                    {
                        // Loops over every ProjectTypeSource value as an int, and each case reads
                        // the three rows of one team. A value without a case is skipped by
                        // continue, so it is neither saved nor counted.
                        foreach (int item in Enum.GetValues(typeof(ProjectTypeSource)))
                        {
                            QualityImprove improve = new QualityImprove();
                            // QualityDate is searchDate cut to midnight through the string round
                            // trip, the same date used in the DELETE.
                            improve.QualityDate = DateTime.Parse(searchDate.ToString("yyyy-MM-dd"));
                            improve.QualityDateSource = QualityDateSource.MonthQuantifyPoint;
                            // Reset on each pass, so an amount never carries over from the
                            // previous project.
                            decimal diffExtendAmountQty = 0;
                            switch (item)
                            {
                                // ColorDiff reads team 0. The later cases use teams 1 to 6 in
                                // order (Rolling, Shedding, LawnHumanError, OtherHumanError,
                                // Other, Factory) with the same weighting.
                                case (int)ProjectTypeSource.ColorDiff: // 色差规格内
                                    //1、颜色色差引起质损 
                                    var colorDiffData = resultList?.Where(p => p.Type == 0 && p.Team == 0).FirstOrDefault();
                                    var colorDiffDataOut = resultList?.Where(p => p.Type == 3 && p.Team == 0).FirstOrDefault();
                                    var colorDiffDataAmount = resultList?.Where(p => p.Type == 4 && p.Team == 0).FirstOrDefault();
                                    // A missing type 0 row leaves mainQty null rather than 0; the
                                    // sum below counts it as 0.
                                    decimal? mainQty = colorDiffData ==null ? (decimal?)null : colorDiffData.TotalQty * 1.5M;
                                    // The null-conditional gives null when the type 3 row is
                                    // missing, and the row's total is multiplied by
                                    // colorDiffDegree, which is 6.
                                    decimal? outQty = colorDiffDataOut?.TotalQty * colorDiffDegree;
                                    decimal? totalQty = mainQty + outQty;
                                    // Type 4 rows are multiplied by rollingDegree, which is 2, or
                                    // give null when absent.
                                    decimal? diffAmountFactoryQty = colorDiffDataAmount?.TotalQty * rollingDegree;
                                    // Each term defaults to 0 when its row is missing, so the
                                    // other rows still count.
                                    // Example: main 10, out 2, amount 3 gives 10*1.5 + 2*6 + 3*2 =
                                    // 15 + 12 + 6 = 33.
                                    diffExtendAmountQty = (mainQty ?? 0) + (outQty ?? 0) + (diffAmountFactoryQty ?? 0);

                                    improve.ProjectTypeSource = ProjectTypeSource.ColorDiff;
                                    improve.IsPercent = YesNo.N;
                                    break;
                                // Same formula as ColorDiff, using team 1 rows.
                                case (int)ProjectTypeSource.Rolling: // 碾压纹造成质损
                                    var rollingData = resultList?.Where(p => p.Type == 0 && p.Team == 1).FirstOrDefault();
                                    var rollingDataOut = resultList?.Where(p => p.Type == 3 && p.Team == 1).FirstOrDefault();
                                    var rollingDataAmount = resultList?.Where(p => p.Type == 4 && p.Team == 1).FirstOrDefault();
                                    decimal? mainQty1 = rollingData == null ? (decimal?)null : rollingData.TotalQty * 1.5M;
                                    decimal? outQty1 = rollingDataOut?.TotalQty * colorDiffDegree;
                                    decimal? totalQty1 = mainQty1 + outQty1;
                                    decimal? diffAmountFactoryQty3 = rollingDataAmount?.TotalQty * rollingDegree;
                                    diffExtendAmountQty = (mainQty1 ?? 0) + (outQty1 ?? 0) + (diffAmountFactoryQty3 ?? 0);

                                    improve.ProjectTypeSource = ProjectTypeSource.Rolling;
                                    improve.IsPercent = YesNo.N;
                                    break;
                                // Same formula, using team 2 rows.
                                case (int)ProjectTypeSource.Shedding: // 掉草、虚铺、铺接、根接造成质损降级
                                    var sheddingData = resultList?.Where(p => p.Type == 0 && p.Team == 2).FirstOrDefault();
                                    var sheddingDataOut = resultList?.Where(p => p.Type == 3 && p.Team == 2).FirstOrDefault();
                                    var sheddingDataAmount = resultList?.Where(p => p.Type == 4 && p.Team == 2).FirstOrDefault();
                                    decimal? mainQty2 = sheddingData == null ? (decimal?)null : sheddingData.TotalQty * 1.5M;
                                    decimal? outQty2 = sheddingDataOut?.TotalQty * colorDiffDegree;
                                    decimal? totalQty2 = mainQty2 + outQty2;
                                    decimal? diffAmountFactoryQty2 = sheddingDataAmount?.TotalQty * rollingDegree;
                                    diffExtendAmountQty = (mainQty2 ?? 0) + (outQty2 ?? 0) + (diffAmountFactoryQty2 ?? 0);

                                    improve.ProjectTypeSource = ProjectTypeSource.Shedding;
                                    improve.IsPercent = YesNo.N;
                                    break;
                                // Same formula, using team 3 rows.
                                case (int)ProjectTypeSource.LawnHumanError: // 工艺质损——草坪作业人为
                                    var lawnHumanErrorData = resultList?.Where(p => p.Type == 0 && p.Team == 3).FirstOrDefault();
                                    var lawnHumanErrorDataOut = resultList?.Where(p => p.Type == 3 && p.Team == 3).FirstOrDefault();
                                    var lawnHumanErrorDataAmount = resultList?.Where(p => p.Type == 4 && p.Team == 3).FirstOrDefault();
                                    decimal? mainQty3 = lawnHumanErrorData == null ? (decimal?)null : lawnHumanErrorData.TotalQty * 1.5M;
                                    decimal? outQty3 = lawnHumanErrorDataOut?.TotalQty * colorDiffDegree;
                                    decimal? totalQty3 = mainQty3 + outQty3;
                                    decimal? diffAmountFactoryQty1 = lawnHumanErrorDataAmount?.TotalQty * rollingDegree;
                                    diffExtendAmountQty = (mainQty3 ?? 0) + (outQty3 ?? 0) + (diffAmountFactoryQty1 ?? 0);

                                    improve.ProjectTypeSource = ProjectTypeSource.LawnHumanError;
                                    improve.IsPercent = YesNo.N;
                                    break;
                                // Same formula, using team 4 rows.
                                case (int)ProjectTypeSource.OtherHumanError: // 工艺质损——其他环节人为
                                    var otherHumanErrorData = resultList?.Where(p => p.Type == 0 && p.Team == 4).FirstOrDefault();
                                    var otherHumanErrorDataOut = resultList?.Where(p => p.Type == 3 && p.Team == 4).FirstOrDefault();
                                    var otherHumanErrorDataAmount = resultList?.Where(p => p.Type == 4 && p.Team == 4).FirstOrDefault();
                                    decimal? mainQty4 = otherHumanErrorData == null ? (decimal?)null : otherHumanErrorData.TotalQty * 1.5M;
                                    decimal? outQty4 = otherHumanErrorDataOut?.TotalQty * colorDiffDegree;
                                    decimal? totalQty4 = mainQty4 + outQty4;
                                    decimal? diffAmountFactoryQty4 = otherHumanErrorDataAmount?.TotalQty * rollingDegree;
                                    diffExtendAmountQty = (mainQty4 ?? 0) + (outQty4 ?? 0) + (diffAmountFactoryQty4 ?? 0);

                                    improve.ProjectTypeSource = ProjectTypeSource.OtherHumanError;
                                    improve.IsPercent = YesNo.N;
                                    break;
                                // Same formula, using team 5 rows.
                                case (int)ProjectTypeSource.Other: // 其他
                                    var otherData = resultList?.Where(p => p.Type == 0 && p.Team == 5).FirstOrDefault();
                                    var otherDataOut = resultList?.Where(p => p.Type == 3 && p.Team == 5).FirstOrDefault();
                                    var otherDataAmount = resultList?.Where(p => p.Type == 4 && p.Team == 5).FirstOrDefault();
                                    decimal? mainQty5 = otherData == null ? (decimal?)null : otherData.TotalQty * 1.5M;
                                    decimal? outQty5 = otherDataOut?.TotalQty * colorDiffDegree;
                                    decimal? totalQty5 = mainQty5 + outQty5;
                                    decimal? diffAmountFactoryQty5 = otherDataAmount?.TotalQty * rollingDegree;
                                    diffExtendAmountQty = (mainQty5 ?? 0) + (outQty5 ?? 0) + (diffAmountFactoryQty5 ?? 0);

                                    improve.ProjectTypeSource = ProjectTypeSource.Other;
                                    improve.IsPercent = YesNo.N;
                                    break;
                                // Same formula, using team 6 rows.
                                case (int)ProjectTypeSource.Factory: // 工单被调-◄—不采纳质损
                                    var factoryData = resultList?.Where(p => p.Type == 0 && p.Team == 6).FirstOrDefault();
                                    var factoryDataOut = resultList?.Where(p => p.Type == 3 && p.Team == 6).FirstOrDefault();
                                    var factoryDataAmount = resultList?.Where(p => p.Type == 4 && p.Team == 6).FirstOrDefault();
                                    decimal? mainQty6 = factoryData == null ? (decimal?)null : factoryData.TotalQty * 1.5M;
                                    decimal? outQty6 = factoryDataOut?.TotalQty * colorDiffDegree;
                                    decimal? totalQty6 = mainQty6 + outQty6;
                                    decimal? diffAmountFactoryQty6 = factoryDataAmount?.TotalQty * rollingDegree;
                                    diffExtendAmountQty = (mainQty6 ?? 0) + (outQty6 ?? 0) + (diffAmountFactoryQty6 ?? 0);

                                    improve.ProjectTypeSource = ProjectTypeSource.Factory;
                                    improve.IsPercent = YesNo.N;
                                    break;
                                default:
                                    continue;
                            }
                            // The index is the weighted loss per 10,000 units of the month's area:
                            // 33 with an area of 1200 gives 33 * 10000 / 1200 = 275. When either
                            // value is 0, QuantifyQty is left unset, which also keeps the division
                            // from running with a zero divisor.
                            if (diffExtendAmountQty > 0 && monthQuantifyPoint > 0)
                                improve.QuantifyQty = Math.Round(diffExtendAmountQty * 10000 / monthQuantifyPoint, 10); // 月度指数
                            // Each matched project is saved even when its amount is 0, so a run
                            // with data yields one record per matched project.
                            RepositoryFactory.Save(improve);
                            result++;
                        }
                        // Complete is reached only after every save in the loop. An exception
                        // before this point leaves the scope without it.
                        scope.Complete();
                    }
                }
            }
            // The count equals the number of ProjectTypeSource values that had a case, or 0 when
            // yesterday had no rows.
            return result;
        }
        #endregion
    }
}
