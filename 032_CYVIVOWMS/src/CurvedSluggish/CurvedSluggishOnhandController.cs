/*
 * Sends a WeChat early-warning message for sluggish stock and supplies a database-specific SQL
 * expression for the current time. The alert reads its config and fetches rows flagged as in
 * warning through GetCurvedSluggishOnhand. It then resolves the configured receivers to employees
 * and collects their WeChat user ids, looking up and saving missing ones by phone. Finally it
 * builds a message counting rows per maximum placement days and hands everything to
 * WeChatMsgContoller.PushMessage. Lookup failures are gathered into an error string passed along
 * with the message instead of stopping the send.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Domain;
using System.ComponentModel.DataAnnotations;
using System.Data;

using CYVIVO.Domain.Query;
using CYVIVO.Inventory.Commom;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Core.QyWechat;
using CYVIVO.Common.Sender;
using CYVIVO.Resources.Employees;
using CYVIVO.Core;

namespace CYVIVO.WMS.CurvedSluggish
{
    public partial class CurvedSluggishOnhandController : DomainController
    {
        public virtual void CurvedSluggishAlertPlug()
        {
            var config = ConfigService.GetConfig(new CurvedSluggishOnhandWechatConfig(), typeof(CurvedSluggishOnhand));

            // Without a pusher there is no receiver list to read, so all three checks must hold
            // before anything is fetched.
            if (config != null && config.IsSendWx && config.Pusher != null)
            {
                var curvedSluggishOnhandCriteria = new CurvedSluggishOnhandCriteria();
                curvedSluggishOnhandCriteria.IsInWarning = true;
                var curvedSluggishOnhandDocuments = GetCurvedSluggishOnhand(curvedSluggishOnhandCriteria);
                string err = string.Empty;
                // No message is built or sent when no row is in warning.
                if (curvedSluggishOnhandDocuments.Count() > 0)
                {
                    List<double> userList = config.Pusher.ReceiverList.Select(p => p.ReceiverId).ToList();

                    EntityList<Employee> employees = AppRuntime.Service.Resolve<CYVIVO.Resources.Employees.EmployeeController>().GetEmployeeList(userList);

                    // Codes and names of all receivers are comma-joined and passed to the push
                    // call whether or not a WeChat id is found for them.
                    string uerIdStr = string.Join(",", employees.Select(p => p.Code).ToList()),
                        userNameStr = string.Join(",", employees.Select(p => p.Name).ToList());

                    var bzWxUserIdList = employees.Where(p => !string.IsNullOrEmpty(p.BzWeChat)).Select(p => p.BzWeChat).ToList();

                    string bzWxUserIdStr = string.Empty;

                    // Stored WeChat ids are joined with '|', and ids found below are appended with
                    // the same separator. For example, stored 'a' and 'b' plus a lookup result 'c'
                    // give 'a|b|c'.
                    if (bzWxUserIdList.Any())
                        bzWxUserIdStr = string.Join("|", employees.Where(p => !string.IsNullOrEmpty(p.BzWeChat)).Select(p => p.BzWeChat));

                    // For each employee without a stored id, the id is looked up by phone and
                    // written back to the Employee row, so later alerts can use the stored value.
                    // If a step throws, its message is appended to err with no separator and the
                    // loop moves on to the next employee.
                    employees.Where(p => string.IsNullOrEmpty(p.BzWeChat)).ForEach(user =>
                    {
                        try
                        {
                            var weChatUserId = QyWechatPushService.Instance.GetWeChatUserID(user.Phone);

                            // The separator is added only when the string already holds an id, so
                            // no '|' is put in front of the first one.
                            if (bzWxUserIdStr.IsNotEmpty())
                                bzWxUserIdStr += "|" + weChatUserId;
                            else
                                bzWxUserIdStr += weChatUserId;

                            DB.Update<Employee>().Set(u => u.BzWeChat, weChatUserId).Where(u => u.Id == user.Id).Execute();
                        }
                        catch (Exception ex)
                        {
                            err += ex.Message;
                        }

                    });

                    string factory = string.Empty;

                    // The factory label in the message header depends on the inventory
                    // organization value. Values other than 1610 and 1010 leave it empty, giving
                    // '()' in the text.
                    if (AppRuntime.InvOrg.Value == 1610)
                    {
                        factory = "示例工厂一";
                    }

                    if (AppRuntime.InvOrg.Value == 1010)
                    {
                        factory = "示例工厂二";
                    }

                    var note = $"消息类型：({factory})曲丝呆滞提前预警\n问题描述：曲丝呆滞提前预警，请重点关注！\n";
                    // Counts warning rows per MaxPlacementDate. For example, three rows at 30 days
                    // and two at 60 give one line for 30 with 3 and one for 60 with 2, in order of
                    // first appearance.
                    var dataTabole1 = curvedSluggishOnhandDocuments.GroupBy(p => p.MaxPlacementDate).Select(g => new { MaxPlacementDate = g.Key, Count = g.Count() });
                    foreach (var item in dataTabole1)
                    {
                        note += $"最大摆放{item.MaxPlacementDate}天曲丝{item.Count}条\n";
                    }
                    note += $"优先级：高";
                    // The fifth argument is true only when at least one WeChat id was collected.
                    // Otherwise the message is still passed on, with an empty id string and false.
                    if (bzWxUserIdStr.IsNotEmpty())
                        AppRuntime.Service.Resolve<WeChatMsgContoller>().PushMessage(uerIdStr, userNameStr, bzWxUserIdStr, note, true, string.Empty, err);
                    else
                    {
                        AppRuntime.Service.Resolve<WeChatMsgContoller>().PushMessage(uerIdStr, userNameStr, bzWxUserIdStr, note, false, string.Empty, err);
                    }
                }
            }


        }

        /// <summary>
        /// Returns the current-time function as SQL text for the database behind the
        /// CurvedSluggishOnhand repository: GETDATE() for SQL Server, now() for PostgreSQL or
        /// MySQL, and SYSDATE for any other server.
        /// </summary>
        public virtual string GetDateSql()
        {
            var dbSetting = Domain.ORM.RdbDataProvider.Get(RepositoryFactory.Find<CurvedSluggishOnhand>()).DbSetting;
            string getDate = string.Empty;
            if (dbSetting.IsSqlserverDbServer())
            {
                getDate = "GETDATE()";
            }
            else if (dbSetting.IsPostgreSqlServer() || dbSetting.IsMysqlDbServer())
            {
                getDate = "now()";
            }
            else
            {
                getDate = "SYSDATE";
            }

            return getDate;
        }

    }
}
