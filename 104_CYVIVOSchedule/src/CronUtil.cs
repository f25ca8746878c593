/*
 * Parses a six-field cron expression, seconds first, and lists its next firing times as formatted
 * local timestamps; a bad expression or one with no next occurrence raises a ValidationException.
 */
using System;
using System.Collections.Generic;
using Cronos;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Schedule
{
    public static class CronUtil
    {

        public static List<string> GetTaskeFireTime(string cronExpression, int numTimes = 10)
        {
            CronExpression cron;
            try
            {
                cron = CronExpression.Parse(cronExpression, CronFormat.IncludeSeconds);
            }
            catch (Exception ex)
            {
                throw new ValidationException(ex.Message);

            }

            var dateList = new List<string>();
            // Shifts UTC by the local offset so Cronos, which takes UTC-kinded values, computes
            // against local wall-clock time; at UTC+8, 02:00 UTC becomes 10:00.
            var offSet = DateTime.Now.Subtract(DateTime.Now.ToUniversalTime()).TotalHours;
            var now = DateTime.UtcNow.AddHours(offSet);

            for (int i = 0; i < numTimes; i++)
            {
                // The search is exclusive, so each result is strictly later, and feeding it back
                // at the end of the loop moves on to the following occurrence.
                var next = cron.GetNextOccurrence(now, false);
                if (next == null)
                {
                    throw new ValidationException("输入的表达式有误！可能不支持此种配置！");
                }
                dateList.Add(next.Value.ToString("yyyy/MM/dd HH:mm:ss"));
                now = next.Value;
            }

            return dateList;
        }
    }
}
