/*
 * Sends critical-event reminder emails to the people responsible for each event. For a batch of
 * urge messages, it adds each event schedule's node owners to that message's recipient user ids
 * and looks those users up as employees. Each employee then receives one HTML email whose table
 * lists only the messages that name them. SMTP settings are read and checked once before any mail
 * goes out. Messages must arrive with a non-null UserIdList, because owners are appended to it in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MimeKit;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling.EventFollows.Configs;
using CYVIVO.APS.Scheduling.EventWorkOrderSchedules;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Employees;
using CYVIVO.Common.Sender;
using CYVIVO.Common.Users;
using CYVIVO.Domain;
using CYVIVO.Senders;
using CYVIVO.Utils;


namespace CYVIVO.APS.Scheduling.EventWorkOrderUrges
{
    public class EventWorkOrderUrgeEmailController : DomainController
    {
        /// <summary>
        /// Column captions for the table header; their order must match the order in which SetBody
        /// appends cells, twelve captions for twelve cells.
        /// </summary>
        private readonly List<string> ColList = new List<string>()
            {"生产单编号", "工艺单编号", "计划单号", "工单号", "关键事件", "负责人",
            "要求完成时间", "实际完成时间", "预计完成时间", "生产计划状态", "生产开始时间", "生产结束时间"};

        /// <summary>
        /// Filled by string.Format: {0} is the title taken from the subject, {1} the greeting text,
        /// {2} the header cells and {3} the data rows.
        /// </summary>
        private readonly string HtmlEmailTemplate =
            @"<html><head><title>{0}</title></head>
<body><div style='background-color:lightgray'><p>{1}</p>
        <table border='1' cellspacing='0' style='margin-left:25px'>
        <tr style='background-color:gray'>{2}</tr>
        {3}
    </table></br></div></body></html>";

        /// <summary>
        /// Closes one cell and opens the next; each row opens with "&lt;td&gt;" and ends with
        /// "&lt;/td&gt;&lt;/tr&gt;", so eleven separators yield twelve cells.
        /// </summary>
        private const string TDSIGN = "</td><td>";

        /// <summary>
        /// Joins employees to users on EmployeeId and keeps those whose user Id is in the given
        /// list.
        /// </summary>
        public virtual EntityList<Employee> GetEmployees(List<double> userIds)
        {
            return this.Query<Employee>()
                .Join<User>((x, y) => x.Id == y.EmployeeId)
                .Where<User>((p, q) => userIds.Contains(q.Id)).ToList();
        }

        public virtual void SendEmail(List<EventWorkOrderUrgeMsg> eventWorkOrderUrgeMsg)
        {
            // Distinct means each schedule is looked up only once, even when several messages
            // share it.
            var eventScheduleIds = eventWorkOrderUrgeMsg.Select(p => p.EventScheduleId).Distinct().ToList();
            var eventUserList = R<EventWorkOrderScheduleController>().GetCriticalEventFlowNodeOwner(eventScheduleIds);
            // Maps each schedule id to all of its owners' user ids, e.g. schedule 5 owned by users
            // 10 and 11 becomes {5: [10, 11]}.
            var userDic = eventUserList.GroupBy(p => p.EventScheduleId).ToDictionary(p => p.Key, p => p.Select(q => q.UserId).ToList());


            // Changes the caller's messages in place; a message whose schedule has no owners keeps
            // only the ids it already had.
            eventWorkOrderUrgeMsg.ForEach(p =>
            {
                if (userDic.ContainsKey(p.EventScheduleId))
                {
                    p.UserIdList.AddRange(userDic[p.EventScheduleId]);
                }
            });


            // Distinct so an employee reached through several messages is loaded and mailed only
            // once.
            var userIdList = eventWorkOrderUrgeMsg.SelectMany(p => p.UserIdList).Distinct().ToList();
            var employeeList = GetEmployees(userIdList);


            var tureEmp = employeeList.Where(p => !string.IsNullOrEmpty(p.Email)).ToList();

            // Checked before anything is sent, so one missing address stops the whole batch; the
            // count check below can therefore only fire when no employee was found at all.
            if (employeeList.Any(p => string.IsNullOrEmpty(p.Email)))
            {
                throw new Domain.Validation.ValidationException("当前需要发送的负责人存在没有维护电子邮箱!".L10N());
            }

            if (tureEmp.Count == 0)
            {
                throw new Domain.Validation.ValidationException("当前需要发送的负责人都没有维护电子邮箱!".L10N());
            }

            // Read once for the whole batch; an incomplete configuration throws here, before any
            // email goes out.
            var emailSenderCfg = GetEmailSenderConfig();
            foreach (var employee in tureEmp)
            {
                // A message listing several users is included in each of their emails.
                var ewu = eventWorkOrderUrgeMsg.Where(p => p.UserIdList.Contains(employee.UserId.Value)).ToList();
                this.SendEmail(emailSenderCfg, employee, ewu);
            }
        }

        /// <summary>
        /// Rejects a missing config, an empty host, sender, user name or password, or a port below
        /// 1; the display name and the SSL flag are copied without checks.
        /// </summary>
        private EmailSenderConfig GetEmailSenderConfig()
        {
            var sendEmailServerConfigValue = ConfigService.GetConfig(new SendEmailServerConfig());
            if (sendEmailServerConfigValue == null || string.IsNullOrEmpty(sendEmailServerConfigValue.Host) ||
                string.IsNullOrEmpty(sendEmailServerConfigValue.SendFrom) || string.IsNullOrEmpty(sendEmailServerConfigValue.UserName) ||
                string.IsNullOrEmpty(sendEmailServerConfigValue.Password) || sendEmailServerConfigValue.Port < 1)
            {
                throw new Domain.Validation.ValidationException("请维护邮件服务器配置项".L10N());
            }

            var emailSenderConfig = new EmailSenderConfig();
            emailSenderConfig.Host = sendEmailServerConfigValue.Host;
            emailSenderConfig.Port = sendEmailServerConfigValue.Port;
            emailSenderConfig.UserName = sendEmailServerConfigValue.UserName;
            emailSenderConfig.Password = sendEmailServerConfigValue.Password;
            emailSenderConfig.SendFromDisplayName = sendEmailServerConfigValue.SendFromDisplayName;
            emailSenderConfig.SendFrom = sendEmailServerConfigValue.SendFrom;
            emailSenderConfig.EnableSSL = sendEmailServerConfigValue.EnableSSL;
            return emailSenderConfig;
        }

        /// <summary>
        /// Sends exactly one email to one employee, covering all of that employee's messages.
        /// </summary>
        private void SendEmail(EmailSenderConfig config, Employee employee, List<EventWorkOrderUrgeMsg> eventFollowMsgList)
        {
            //获取需要的附件

            BodyBuilder builder = new BodyBuilder();
            // The collection comes from a fresh BodyBuilder and nothing is added to it, so these
            // emails carry no attachments.
            AttachmentCollection attachments = builder.Attachments;

            var sendEmailParam = CreateSendParam(employee.Email, attachments);

            //邮件body部分
            SetBody(sendEmailParam, employee.Name, eventFollowMsgList);

            //发送邮件
            var emailSender = new EmailSender();
            emailSender.Config = config;
            emailSender.Send(sendEmailParam);
        }

        private EmailSendParam CreateSendParam(string toEmail, AttachmentCollection attachments, string subject = "关键事件邮件提醒")
        {
            EmailSendParam emailSendParam = new EmailSendParam();
            // Empty display name, so the recipient is addressed by email address only.
            emailSendParam.SendTos.Add(new MimeKit.MailboxAddress("", toEmail));
            emailSendParam.Attachments = attachments;
            emailSendParam.Subject = subject;
            return emailSendParam;
        }

        private void SetBody(EmailSendParam emailSendParam,
            string employeeName, List<EventWorkOrderUrgeMsg> eventFollowMsgList)
        {
            // The subject doubles as the HTML page title.
            string subject = emailSendParam.Subject;
            string headerCol = string.Join("</th><th>", ColList);
            string headerRow = $"<th>{headerCol}</th>";

            StringBuilder mailBody = new StringBuilder();
            mailBody.Append("</br>");
            mailBody.Append(Environment.NewLine);
            mailBody.Append(employeeName);
            mailBody.Append("&nbsp;&nbsp;");
            mailBody.Append("您好：".L10N());
            mailBody.Append("</br>");
            mailBody.Append(Environment.NewLine);

            mailBody.Append("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
            mailBody.Append("以下列表是你要处理的关键事件，请知悉！".L10N());

            StringBuilder eventListContent = new StringBuilder();
            for (int i = 0; i < eventFollowMsgList.Count; i++)
            {
                var msg = "<tr style='color: black'><td>";
                var item = eventFollowMsgList[i];
                // A row turns red when the actual or the planned finish is later than the guidance
                // date, e.g. guidance 10:00 and planned 12:00. With a null guidance date the
                // lifted comparison is false, so the row stays black.
                if ((item.ActualFinishDate != null && item.ActualFinishDate > item.GuidanceFinishDate) ||
                    (item.PlanFinishDate != null && item.PlanFinishDate > item.GuidanceFinishDate))
                {
                    msg = "<tr style='color: red'><td>";
                }

                eventListContent.Append(msg);
                eventListContent.Append(item.ProductOrderCode);
                eventListContent.Append(TDSIGN);
                eventListContent.Append(item.ProcessTechOrderCode);
                eventListContent.Append(TDSIGN);
                eventListContent.Append(item.PlanCode);
                eventListContent.Append(TDSIGN);
                eventListContent.Append(item.WorkOrderCode);
                eventListContent.Append(TDSIGN);
                eventListContent.Append(item.CriticalEventName);
                eventListContent.Append(TDSIGN);
                eventListContent.Append(item.CriticalEventOwnerName);
                eventListContent.Append(TDSIGN);
                // Null dates become empty cells; the format gives the hour without a leading zero,
                // followed by the character 时.
                var urgeTime1 = item.GuidanceFinishDate == null ? "" : item.GuidanceFinishDate.Value.ToString("yyyy-MM-dd H时");
                eventListContent.Append(urgeTime1);
                eventListContent.Append(TDSIGN);
                var urgeTime2 = item.ActualFinishDate == null ? "" : item.ActualFinishDate.Value.ToString("yyyy-MM-dd H时");
                eventListContent.Append(urgeTime2);
                eventListContent.Append(TDSIGN);
                var urgeTime = item.PlanFinishDate == null ? "" : item.PlanFinishDate.Value.ToString("yyyy-MM-dd H时");
                eventListContent.Append(urgeTime);
                eventListContent.Append(TDSIGN);
                // Shows the enum's display label rather than its raw name.
                var status = EnumViewModel.EnumToLabel(item.Status);
                eventListContent.Append(status);
                eventListContent.Append(TDSIGN);
                // StartTime and EndTime go through the default DateTime ToString, so unlike the
                // finish dates their format depends on the current culture.
                eventListContent.Append(item.StartTime);
                eventListContent.Append(TDSIGN);
                eventListContent.Append(item.EndTime);
                eventListContent.Append("</td></tr>");
            }

            //填充邮件内容
            emailSendParam.Body = string.Format(this.HtmlEmailTemplate, subject, mailBody, headerRow, eventListContent);
        }
    }

    /// <summary>
    /// One table row of an urge email, together with the users who should receive it.
    /// </summary>
    [Serializable]
    public class EventWorkOrderUrgeMsg
    {
        public string ProductOrderCode { get; set; }
        public string ProcessTechOrderCode { get; set; }
        public string PlanCode { get; set; }
        public string WorkOrderCode { get; set; }
        /// <summary>
        /// Key used to look up the critical-event node owners for this row.
        /// </summary>
        public double EventScheduleId { get; set; }
        public string CriticalEventName { get; set; }
        public string CriticalEventOwnerName { get; set; }
        public DateTime? GuidanceFinishDate { get; set; }
        public DateTime? PlanFinishDate { get; set; }
        public DateTime? ActualFinishDate { get; set; }
        public TaskPlanStatus Status { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// Must be non-null before SendEmail runs, because node owners are added to it; membership
        /// in this list decides which employees receive the row.
        /// </summary>
        public List<double> UserIdList { get; set; }
    }
}
