/*
 * Base controller whose virtual helpers return the current inventory organisation and the database
 * clock, detect the work shift and de-duplicate comma lists. The shift methods come in pairs. The
 * parameterless ones read the time from the CostCenter repository's GetDbTime, and the overloads
 * apply the same hour bands to a supplied time, so the two forms must be changed together. None of
 * the methods checks the weekday; the caller chooses between the regular and Sunday rules.
 */
using CYVIVO.Api;
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ZENNOTIA.BaseData
{
    /// <summary>
    /// CCG后端服务控制器基类
    /// </summary>
    public class ZENNOTIABaseDataController : DomainController
    {

        /// <summary>
        /// 获取当前组织
        /// </summary>
        /// <returns></returns>
        public virtual string GetCurrentInvOrgCode()
        {
            // InvOrg is turned into text with ToString, and a null InvOrg gives null rather than
            // an empty string.
            return AppRuntime.InvOrg != null ? AppRuntime.InvOrg.ToString() : null;
        }

        /// <summary>
        /// 获取数据库当前时间
        /// </summary>
        /// <returns></returns>
        [ApiService("获取数据库当前时间")]
        [return: ApiReturn("返回数据库当前时间")]
        public virtual DateTime GetCurrentDbTime()
        {
            // The time comes from the database through the CostCenter repository, so callers see
            // the database clock rather than the local machine's.
            var dbNow = RepositoryFactory.Find<CostCenter>().GetDbTime();
            return dbNow;
        }

        /// <summary>
        /// 获取当前班次
        /// </summary> 
        public virtual WorkShift GetCurrentWorkShift()
        {
            WorkShift currentWorkShift = WorkShift.Day;
            var dbNow = RepositoryFactory.Find<CostCenter>().GetDbTime();
            // The Day band runs from 07:00 to 19:00, with both ends inclusive. For example,
            // 19:00:00 gives Day, 19:00:01 gives Night, and 06:59 gives Night.
            DateTime startTime = new DateTime(dbNow.Year, dbNow.Month, dbNow.Day, 7, 0, 0);
            DateTime endTime = new DateTime(dbNow.Year, dbNow.Month, dbNow.Day, 19, 0, 0);
            if (dbNow >= startTime && dbNow <= endTime)
            {
                currentWorkShift = WorkShift.Day;
            }
            else
            {
                currentWorkShift = WorkShift.Night;
            }
            return currentWorkShift;
        }

        /// <summary>
        /// 获取当前周日班次
        /// </summary> 
        public virtual WorkShift GetCurrentSundayWorkShift()
        {
            WorkShift currentWorkShift = WorkShift.Day;
            var dbNow = RepositoryFactory.Find<CostCenter>().GetDbTime();
            // Sunday has three half-open bands: 07:00 to 15:00 is Day, 15:00 to 23:00 is Middle,
            // and any other time is Night. So 15:00 exactly is Middle and 23:00 exactly is Night,
            // unlike the regular rule, where 19:00 is still Day.
            DateTime startTime = new DateTime(dbNow.Year, dbNow.Month, dbNow.Day, 7, 0, 0);
            DateTime middleTime = new DateTime(dbNow.Year, dbNow.Month, dbNow.Day, 15, 0, 0);
            DateTime endTime = new DateTime(dbNow.Year, dbNow.Month, dbNow.Day, 23, 0, 0);
            if (dbNow >= startTime && dbNow < middleTime)
            {
                currentWorkShift = WorkShift.Day;
            }
            else if (dbNow >= middleTime && dbNow < endTime)
            {
                currentWorkShift = WorkShift.Middle;
            }
            else
            {
                currentWorkShift = WorkShift.Night;
            }
            return currentWorkShift;
        }


        /// <summary>
        /// 获取当前班次
        /// </summary> 
        public virtual WorkShift GetCurrentWorkShift(DateTime now)
        {
            WorkShift currentWorkShift = WorkShift.Day;
            // Same bands as the parameterless version, built on the calendar date of now and with
            // no database call.
            DateTime startTime = new DateTime(now.Year, now.Month, now.Day, 7, 0, 0);
            DateTime endTime = new DateTime(now.Year, now.Month, now.Day, 19, 0, 0);
            if (now >= startTime && now <= endTime)
            {
                currentWorkShift = WorkShift.Day;
            }
            else
            {
                currentWorkShift = WorkShift.Night;
            }
            return currentWorkShift;
        }

        /// <summary>
        /// 获取当前周日班次
        /// </summary> 
        public virtual WorkShift GetCurrentSundayWorkShift(DateTime now)
        {
            WorkShift currentWorkShift = WorkShift.Day;
            // Same three Sunday bands as above; for example, 22:59 gives Middle and 02:00 gives
            // Night.
            DateTime startTime = new DateTime(now.Year, now.Month, now.Day, 7, 0, 0);
            DateTime middleTime = new DateTime(now.Year, now.Month, now.Day, 15, 0, 0);
            DateTime endTime = new DateTime(now.Year, now.Month, now.Day, 23, 0, 0);
            if (now >= startTime && now < middleTime)
            {
                currentWorkShift = WorkShift.Day;
            }
            else if (now >= middleTime && now < endTime)
            {
                currentWorkShift = WorkShift.Middle;
            }
            else
            {
                currentWorkShift = WorkShift.Night;
            }
            return currentWorkShift;
        }

        /// <summary>
        /// 去重
        /// </summary>
        public virtual string RemoveDuplicateStr(string originStr) 
        {
            string str = "";
            // Split keeps empty entries, and the default string comparison is case-sensitive with
            // no trimming. For example, "A,B,A,,b" yields "A,B,,b", and " A" and "A" both survive.
            // A null argument throws at Split.
            string[] strArray = originStr.Split(',');
            var hashSet = new HashSet<string>(); 
            foreach (string s in strArray)
            {
                hashSet.Add(s);
            }
            // HashSet does not document its enumeration order, so the output order is not a
            // guaranteed contract. An empty input returns an empty string.
            str = String.Join(",", hashSet);
            return str;
        }

    }
}
