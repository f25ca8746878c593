/*
 * Finds transfer orders that have stayed open past a configured number of hours and sends one
 * WeChat Work message per order to the configured receivers. GetOverdueBills loads the open orders
 * of the given main types from the database. It then filters them in memory by age and by the
 * warehouse codes that SplitCodes extracts. Push resolves the receivers' accounts, stores any
 * account it has to look up on the employee, and posts the messages. Callers pass the list from
 * GetOverdueBills straight to Push.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.QyWechat;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.INV.Allocate.Configs;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 调拨单超时预警：按配置查超时未完成的调拨单，逐单发企业微信消息给配置的接收人
    /// </summary>
    internal static class AllocateAlertPusher
    {
        /// <summary>
        /// 已下达（无下达时间取审核、创建时间）超过时限、仍未完工或关闭的调拨单；
        /// warehouseCodes 不为空时只取来源或目标仓库在其中的单据
        /// </summary>
        internal static List<InventoryAllocate> GetOverdueBills(AllocateAlertWechatConfigValue config, List<AllocateBillType> billTypes)
        {
            // A negative TimeOutHours counts as 0, so the deadline is never later than now. With 2
            // hours at 10:00, orders dated before 08:00 qualify.
            var deadline = DateTime.Now.AddHours(-Math.Max(config.TimeOutHours, 0));
            var codes = SplitCodes(config.WarehouseCodes);
            // The types are cast to nullable so the list matches the nullable AllocateBillType
            // column in Contains.
            var types = billTypes.Select(t => (AllocateBillType?)t).ToList();
            var bills = DB.Query<InventoryAllocate>()
                .Where(p => types.Contains(p.AllocateBillType)
                    && p.AllocateState != AllocateState.Finish && p.AllocateState != AllocateState.Close
                    && p.AllocateState != AllocateState.RequireCreate && p.AllocateState != AllocateState.RequireAudit)
                .OrderBy(p => p.No)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Age and warehouse are checked in memory after loading. The reference time is
            // ReleaseDate, else AuditDate, else CreateDate. An empty code list accepts every
            // warehouse, and otherwise either the source or the target code must match.
            return bills.Where(p => (p.ReleaseDate ?? p.AuditDate ?? p.CreateDate) < deadline
                    && (codes.Count == 0 || codes.Contains(p.SourceWH?.Code) || codes.Contains(p.TargetWH?.Code)))
                .ToList();
        }

        internal static List<string> SplitCodes(string codes)
        {
            if (string.IsNullOrWhiteSpace(codes)) return new List<string>();
            // ASCII and full-width commas and semicolons all split the text. Parts are trimmed and
            // then de-duplicated, so "A01，A02; A01" gives A01 and A02.
            return codes.Split(new[] { ',', '，', ';', '；' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).Distinct().ToList();
        }

        /// <summary>
        /// 逐单推送；接收人没有企业微信账号的按手机号查询后存回员工
        /// </summary>
        internal static void Push(AllocateAlertWechatConfigValue config, string title, string description, string menu, List<InventoryAllocate> bills)
        {
            // An empty list returns before any employee lookup or account update.
            if (!bills.Any()) return;
            var receiverIds = config.Pusher.ReceiverList.Select(p => p.ReceiverId).ToList();
            var users = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeList(receiverIds);
            var userCode = string.Join(",", users.Select(p => p.Code));
            var userName = string.Join(",", users.Select(p => p.Name));
            string err = string.Empty;
            // Known accounts are joined with "|". Accounts found by phone below are appended to
            // the same string.
            var bzWechats = string.Join("|", users.Where(p => !string.IsNullOrEmpty(p.BzWeChat)).Select(p => p.BzWeChat));
            foreach (var user in users.Where(p => string.IsNullOrEmpty(p.BzWeChat)).ToList())
            {
                try
                {
                    var bzWeChat = QyWechatPushService.Instance.GetWeChatUserID(user.Phone);
                    bzWechats = string.IsNullOrEmpty(bzWechats) ? bzWeChat : bzWechats + "|" + bzWeChat;
                    DB.Update<Employee>().Set(u => u.BzWeChat, bzWeChat).Where(u => u.Id == user.Id).Execute();
                }
                catch (Exception ex)
                {
                    // A failed lookup is not rethrown. Its message is collected in err and sent
                    // with every message, and the remaining employees are still processed.
                    err += ex.Message;
                }
            }
            foreach (var bill in bills)
            {
                var time = bill.ReleaseDate ?? bill.AuditDate ?? bill.CreateDate;
                var content = string.Format("消息类型：{0}\n问题描述：{1}\n", title, description);
                content += string.Format("单号：{0}\n", bill.No);
                content += string.Format("来源仓库：{0}\n", bill.SourceWH?.Code);
                content += string.Format("目标仓库：{0}\n", bill.TargetWH?.Code);
                content += string.Format("状态：{0}\n", bill.AllocateState.ToLabel());
                content += string.Format("下达时间：{0}\n", time.ToString("yyyy-MM-dd HH:mm:ss"));
                content += string.Format("系统菜单：{0}\n优先级：高", menu);
                // Every order goes to the same receivers. The flag passed is true only when at
                // least one account is known.
                AppRuntime.Service.Resolve<WeChatMsgContoller>().PushMessage(userCode, userName, bzWechats, content, !string.IsNullOrEmpty(bzWechats), string.Empty, err);
            }
        }
    }
}
