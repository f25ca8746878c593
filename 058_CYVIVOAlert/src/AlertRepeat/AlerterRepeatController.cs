/*
 * Keeps one AlerterRepeat row per alerter id and uses that row's last update time to hold back
 * repeats. AlerterRepeatManage creates the row on the first call for an id and overwrites its
 * Contents on later calls. IsAlerterRepeatSender looks up the same row and compares its UpdateDate
 * plus the number of hours given by the enum value against the current time.
 */
using System;
using System.Linq;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
namespace CYVIVO.Alert.AlertRepeat
{
    public class AlerterRepeatController : DomainController
    {

        public virtual void AlerterRepeatManage(int alerterId, string contents)
        {
            //找到当前缓存信息
            var alertManage = GetActiveAlertManage(alerterId);

            //创建或者更新数据
            if (alertManage == null)
            {
                AlerterRepeat alertRepeat = new AlerterRepeat()
                {
                    Contents = contents,
                    AlertId = alerterId,
                };
                // A new record gets its id generated before it is saved, while an existing record
                // keeps its id and is saved again with the new contents.
                alertRepeat.GenerateId();
                RepositoryFactory.Save(alertRepeat);
            }
            else
            {
                alertManage.Contents = contents;
                RepositoryFactory.Save(alertManage);
            }

        }

        /// <summary>
        /// 获取正在处理中的预警缓存数据
        /// </summary>
        /// <param name="alerterId"></param>
        /// <returns></returns>
        public virtual AlerterRepeat GetActiveAlertManage(double alerterId)
        {
            // Returns the first row for the id, or null when there is none. The int AlertId widens
            // to double for the comparison.
            return this.Query<AlerterRepeat>()
                .Where(p => p.AlertId == alerterId)
                .FirstOrDefault();
        }


        public virtual bool IsAlerterRepeatSender(AlerterRepeatEnum repeatEnum, AlerterRepeat alerter)
        {
            //查看有相同预警信息，再处理
            var alertManage = GetActiveAlertManage(alerter.AlertId);

            // The enum value is used as a whole number of hours. For example, with a value of 24
            // and an UpdateDate 10 hours ago, the window ends 14 hours from now, so this returns
            // false. With no stored row it returns true.
            if (alertManage != null && alertManage.UpdateDate.AddHours((int)repeatEnum) > DateTime.Now)
            {                
                return false;
            }

            return true;
        }
    }
}
