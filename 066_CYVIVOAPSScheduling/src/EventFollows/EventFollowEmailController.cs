/*
 * Sends critical-event reminder emails. The public SendEmail adds each event schedule's flow node
 * owners to the recipients already set on the messages. It then resolves those user ids to
 * employees and requires every employee to have an email address. It reads the mail server setting
 * once and sends each employee one HTML email. That email's table holds only the messages that
 * list that employee's user id. The messages' UserIdList objects are changed in place, so callers
 * see the added owners afterwards.
 */
using MimeKit;
using MimeKit.Utils;
using Newtonsoft.Json;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling.EventFollows.Configs;
using CYVIVO.APS.Scheduling.EventSchedules;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Employees;
using CYVIVO.Common.Users;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Senders;
using CYVIVO.Services;
using CYVIVO.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Text;

namespace CYVIVO.APS.Scheduling.EventFollows
{
    public class EventFollowEmailController : DomainController
    {

        /// <summary>
        /// Column headers in display order. Each must line up with the ten cells SetBody writes per
        /// row, so adding or moving a header needs the same change to the cell sequence.
        /// </summary>
        private readonly List<string> ColList = new List<string>
        {
           "生产单编号",
           "工艺单编号",
          "关键事件",
           "负责人",
            "要求完成时间",
             "实际完成时间",
              "预计完成时间",
               "生产计划状态",
                "生产开始时间",
                "生产结束时间"
        };
        /// <summary>
        /// Closes one cell and opens the next. A row therefore starts with "&lt;td&gt;" and ends
        /// with "&lt;/td&gt;&lt;/tr&gt;", with this placed between each pair of values.
        /// </summary>
        private const string TDSIGN = "</td><td>"; 

        /// <summary>
        /// Placeholders: {0} is the subject used as title, {1} the greeting block, {2} the header
        /// cells and {3} the row markup. It is filled by string.Format, so any literal brace added
        /// here must be doubled.
        /// </summary>
        private readonly string HtmlEmailTemplate = "<html><head><title>{0}</title></head>\r\n<body><div style='background-color:lightgray'><p>{1}</p>\r\n        <table border='1' cellspacing='0' style='margin-left:25px'>\r\n        <tr style='background-color:gray'>{2}</tr>\r\n        {3}\r\n    </table></br></div></body></html>";
        /// <summary>
        /// The ids are user ids, not employee ids. Employees are found through their linked User
        /// rows, whose Id must be in userIds.
        /// </summary>
        public virtual EntityList<Employee> GetEmployees(List<double> userIds)
        {
            return Query<Employee>()
                .Join<User>((x, y) => x.Id == y.EmployeeId)
                .Where<User>((p, q) => userIds.Contains(q.Id)).ToList();
        }
        public virtual void SendEmail(List<EventFollowMsg> eventFollowMsg)
        {
            List<double> eventScheduleIds = eventFollowMsg.Select(p => p.EventScheduleId).Distinct().ToList();
            List<EventScheduleUserData> userDatas = AppRuntime.Service.Resolve<CriticalEventScheduleController>().GetCriticalEventFlowNodeOwner(eventScheduleIds);
            // Groups owner rows per schedule. For example, pairs (5,10), (5,11) and (6,10) give
            // {5: [10, 11], 6: [10]}.
            Dictionary<double, List<double>> userDic = userDatas.GroupBy(p => p.EventScheduleId).ToDictionary(p => p.Key, p => p.Select(q => q.UserId).ToList());
            eventFollowMsg.ForEach(p =>
            {
                // A message whose schedule has no owner rows keeps only its preset recipients.
                // Each message needs a non-null UserIdList, because owners are appended to it.
                if (userDic.ContainsKey(p.EventScheduleId))
                {
                    p.UserIdList.AddRange(userDic[p.EventScheduleId]);
                }
            });
            // Takes the union of all recipients, so each user is looked up once.
            List<double> userId = eventFollowMsg.SelectMany(p => p.UserIdList).Distinct().ToList();
            var emps = GetEmployees(userId);
            var emailEmps = emps.Where(p => !string.IsNullOrEmpty(p.Email)).ToList();
            // One recipient without an email aborts the whole batch before anything is sent. So
            // the empty check below fails only when no employee matched the user ids.
            if (emps.Any(p => string.IsNullOrEmpty(p.Email)))
            {
                throw new ValidationException("当前需要发送的负责人存在没有维护电子邮箱!".L10N());
            }
            if (emailEmps.Count == 0)
            {
                throw new ValidationException("当前需要发送的负责人都没有维护电子邮箱!".L10N());
            }
            // Read and validated once, before the loop, so a bad setting stops the run before the
            // first send.
            EmailSenderConfig config = GetEmailSenderConfig();
            foreach (Employee employee in emailEmps)
            {
              // Filters messages by recipient. A message listing two employees appears in both of
              // their emails.
              var myFollows=  eventFollowMsg.Where(p => p.UserIdList.Contains(employee.UserId.Value)).ToList();
                SendEmail(config, employee, myFollows);
            }
            
        }
        /// <summary>
        /// Host, SendFrom, UserName and Password must be non-empty and Port at least 1. The display
        /// name and EnableSSL are copied without checks.
        /// </summary>
        private EmailSenderConfig GetEmailSenderConfig()
        {
            var config = ConfigService.GetConfig(new SendEmailServerConfig());
            if (config == null || string.IsNullOrEmpty(config.Host) || string.IsNullOrEmpty(config.SendFrom) || string.IsNullOrEmpty(config.UserName)
                || string.IsNullOrEmpty(config.Password) || config.Port < 1)
            {
                throw new ValidationException("请维护邮件服务器配置项".L10N());
            }
            EmailSenderConfig emailSenderConfig = new EmailSenderConfig();
            emailSenderConfig.Host = config.Host;
            emailSenderConfig.Port = config.Port;
            emailSenderConfig.UserName = config.UserName;
            emailSenderConfig.Password = config.Password;
            emailSenderConfig.SendFromDisplayName = config.SendFromDisplayName;
            emailSenderConfig.SendFrom = config.SendFrom;
            emailSenderConfig.EnableSSL = config.EnableSSL;
            return emailSenderConfig;

        }
        private void SendEmail(EmailSenderConfig config, Employee employee,List<EventFollowMsg> eventFollowMsgList)
        {
            // The builder only supplies an empty attachment collection for the message.
            var bodyBuilder = new BodyBuilder();
            var attachments = bodyBuilder.Attachments;
            EmailSendParam sendParam = CreateSendParam(employee.Email, attachments);
            SetBody(sendParam, employee.Name,eventFollowMsgList);
            // A new sender is made for each email. If a send throws, the remaining employees get
            // nothing, while earlier ones have already been mailed.
            EmailSender sender = new EmailSender();
            sender.Config = config;
            sender.Send(sendParam);
        }
        private EmailSendParam CreateSendParam(string toEmail, AttachmentCollection attachments, string subject = "关键事件邮件提醒")
        {
            EmailSendParam sendParam = new EmailSendParam();
            // The empty display name leaves the recipient shown by address alone.
            sendParam.SendTos.Add(new MailboxAddress("", toEmail));
            sendParam.Attachments = attachments;
            sendParam.Subject = subject;
            return sendParam;
        }
        private void SetBody(EmailSendParam emailSendParam, string employeeName,List<EventFollowMsg> eventFollowMsgList)
        {
            var emailTitle = emailSendParam.Subject;
            // For headers A and B this gives "<th>A</th><th>B</th>".
            var th = string.Join("</th><th>", ColList);
            th = "<th>" + th + "</th>";
            StringBuilder htmlBuilder = new StringBuilder();
            htmlBuilder.Append("</br>");
            htmlBuilder.Append(Environment.NewLine);
            htmlBuilder.Append(employeeName);
            htmlBuilder.Append("&nbsp;&nbsp;");
            htmlBuilder.Append("您好：".L10N());
            htmlBuilder.Append("</br>");
            htmlBuilder.Append(Environment.NewLine);
            htmlBuilder.Append("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
            htmlBuilder.Append("以下列表是你要处理的关键事件，请知悉！".L10N());
            StringBuilder item = new StringBuilder();
            for (int i = 0; i < eventFollowMsgList.Count; i++)
            {
                var text = "<tr style='color: black'><td>";
                var item1 = eventFollowMsgList[i];
                // Marks the row red when the actual or the planned finish falls after the required
                // finish. If GuidanceFinishDate is null, the lifted comparisons return false and
                // the row stays black.
                if ((item1.ActualFinishDate != null && item1.ActualFinishDate > item1.GuidanceFinishDate)
                     || (item1.PlanFinishDate != null && item1.PlanFinishDate > item1.GuidanceFinishDate))
                {
                    text = "<tr style='color: red'><td>";
                }
                item.Append(text);
                item.Append(item1.ProductOrderCode);
                item.Append(TDSIGN);
                item.Append(item1.ProcessTechOrderCode);
                item.Append(TDSIGN);
                item.Append(item1.CriticalEventName);
                item.Append(TDSIGN);
                item.Append(item1.CriticalEventOwnerName);
                item.Append(TDSIGN);
                // Prints the date and then the hour without a leading zero, followed by the 时
                // suffix. A null date gives an empty cell.
                var requiredFinishTime = item1.GuidanceFinishDate == null ? "" : item1.GuidanceFinishDate.Value.ToString("yyyy-MM-dd H时");
                item.Append(requiredFinishTime);
                item.Append(TDSIGN);
                var actualFinishTime = item1.ActualFinishDate == null ? "" : item1.ActualFinishDate.Value.ToString("yyyy-MM-dd H时");
                item.Append(actualFinishTime);
                item.Append(TDSIGN);
                var planFinishTime = item1.PlanFinishDate == null ? "" : item1.PlanFinishDate.Value.ToString("yyyy-MM-dd H时");
                item.Append(planFinishTime);
                item.Append(TDSIGN);
                var status = EnumViewModel.EnumToLabel(item1.Status);
                item.Append(status);
                item.Append(TDSIGN);
                // Start and end times go through the default DateTime ToString, so their format
                // follows the current culture, unlike the finish columns above.
                item.Append(item1.StartTime);
                item.Append(TDSIGN);
                item.Append(item1.EndTime);
                item.Append("</td></tr>");
               
            }

           
            // The greeting and row builders are turned into strings by Format.
            var body = string.Format(HtmlEmailTemplate, emailTitle, htmlBuilder, th,item);
            emailSendParam.Body = body;

        }

    }
    /// <summary>
    /// One table row in a reminder. UserIdList holds the recipients' user ids, and SendEmail
    /// extends it with the schedule's owners.
    /// </summary>
    [Serializable]
    public class EventFollowMsg
    {

        public string ProductOrderCode { get; set; }

        public string ProcessTechOrderCode { get; set; }
        public double EventScheduleId { get; set; }
        public string CriticalEventName { get; set; }
        public string CriticalEventOwnerName { get; set; }
        public DateTime? GuidanceFinishDate { get; set; }
        public DateTime? PlanFinishDate { get; set; }
        public DateTime? ActualFinishDate { get; set; }
        public TaskPlanStatus Status { get; set; }
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }
        public List<double> UserIdList { get; set; }
    }
}
