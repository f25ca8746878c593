/*
 * Rejects input data in which two of its kept sampling times are equal to the second. Deleted
 * children are dropped first. When a ViewInputDataConfig day count and the database time are both
 * available, only times created within that many days before the database time are compared.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.SPC.Configs;
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Configs;

namespace CYVIVO.SPC.InputDatas
{
    [DisplayName("同一笔手工录入数据下的抽样时间不能重复")]
    [Description("同一笔手工录入数据下的抽样时间不能重复")]
    public class InputTimeNotDuplicateRule : EntityRule<ManuallyInputData>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ManuallyInputData input = entity as ManuallyInputData;

            var uniqe = new EntityList<ManuallyInputTime>();

            var list = input.InputTimeList.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted).ToList();

            //首先判断抽样时间是否需要判断，数据库时间是否可用，是否天数是否为空
            var repo = RepositoryFactory.Find<ManuallyInputTime>();
            var configValue = ConfigService.GetConfig<ViewInputDataConfigValue>(new ViewInputDataConfig(), typeof(ManuallyInputData));
            // If no repository is found, this stays null and the day filter is skipped.
            DateTime? datb = repo?.GetDbTime();

            if (configValue != null && configValue.Day != null && datb != null)
            {
                var days = configValue.Day.Value;
                // With Day = 7, a row is kept only if its CreateDate is later than the database
                // time minus seven days.
                list = list.Where(p => p.CreateDate > datb.Value.AddDays(-1 * days)).ToList();
            }

            foreach (var item in list)
            {
                // Times are compared as text formatted to whole seconds, so values that differ
                // only in milliseconds count as duplicates. Each duplicate overwrites
                // BrokenDescription, so the message names the last one found.
                var isExit = uniqe.Any(p => p.InputTime.ToString("yyyy-MM-dd HH:mm:ss") == item.InputTime.ToString("yyyy-MM-dd HH:mm:ss"));

                if (uniqe.Contains(item) == false && isExit == false)
                    uniqe.Add(item);
                else
                    e.BrokenDescription = "已存在{0}的抽样时间，抽样时间不能重复".L10nFormat(item.InputTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }
        }
    }
}
