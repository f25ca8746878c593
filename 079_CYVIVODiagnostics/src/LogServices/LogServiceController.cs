/*
 * Turns mobile audit entries into AuditItem records and hands them to the shared log service.
 * Three API entry points feed one method. The list endpoint loops over its entries, and the
 * parameter endpoint builds a single AuditItemDto. AddMobileAuditItem maps the entry, fills in a
 * default time, user and organization, and stores the record. Failures are caught per entry and
 * written to the application logger, and no error goes back to the caller.
 */
using CYVIVO;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.LogData;
using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace CYVIVO.Diagnostics.LogServices
{
    /// <summary>
    /// 移动端操作日志信息。
    /// </summary>
    public class AuditItemDto
    {
        /// <summary>
        /// 标题。
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 内容。
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 调试人员看的内容。
        /// </summary>
        public string PrivateContent { get; set; }
        /// <summary>
        /// 主模块名称。
        /// </summary>
        public string MainModuleName { get; set; }
        /// <summary>
        /// 模块名称。
        /// </summary>
        public string ModuleName { get; set; }
        /// <summary>
        /// 命令名称。
        /// </summary>
        public string CommandName { get; set; }
        /// <summary>
        /// 类型 命令或者消息  (0:无，1:命令，2:打开模块，3:登录，4：登出，5:刷新)。
        /// </summary>
        public AuditLogType Type { get; set; }
        /// <summary>
        /// 记录日志时间，为空时默认赋值当前时间。
        /// </summary>
        public DateTime? LogTime { get; set; }


        /// <summary>
        /// 跟踪码
        /// </summary>
        public string TraceId { get; set; }
    }
    /// <summary>
    /// 日志服务web api
    /// </summary>
    public class LogServiceController : DomainController
    {
        /// <summary>
        /// 添加移动端操作日志
        /// </summary>
        [ApiService(Name = "AddMobileAuditItems", Description = "添加移动端操作日志")]
        public virtual void AddMobileAuditItems([ApiParameter("操作日志对象 <br/>'Title': 标题,<br/>'Content': 内容,<br/>'PrivateContent': 调试人员看的内容,<br/>'MainModuleName': 主模块名称,<br/>'ModuleName': 模块名称,<br/>'CommandName': 命令名称,<br/>'Type': 0:无，1:命令，2:打开模块，3:登录，4：登出，5:刷新<br/>'LogTime': 记录日志时间，如果为空则api默认赋值当前时间,<br/>'TraceId': 追踪码（可以是guid、雪花算法生成的ID）")] 
        List<AuditItemDto> dtos)
        {
            // Each entry goes to AddMobileAuditItem, which catches its own exceptions, so a
            // failing entry is logged and the loop goes on with the next one.
            foreach (var dto in dtos)
            {
                AddMobileAuditItem(dto);
            }
        }
        /// <summary>
        /// 添加移动端操作日志
        /// </summary>
        [ApiService(Name = "AddMobileAuditItemWithParams", Description = "添加移动端操作日志")]
        public virtual void AddMobileAuditItemWithParams([ApiParameter("标题")] string Title,
            [ApiParameter("内容")] string Content,
            [ApiParameter("调试人员看的内容")] string PrivateContent,
            [ApiParameter("主模块名")] string MainModuleName,
            [ApiParameter("模块名")] string ModuleName,
            [ApiParameter("命令名")] string CommandName,
            [ApiParameter("日志类型 0:无，1:命令，2:打开模块，3:登录，4：登出，5:刷新")] AuditLogType Type,
            [ApiParameter("追踪码（可以是guid、雪花算法生成的ID）")] string TraceId)
        {
            // No LogTime is set here, so it stays null and AddMobileAuditItem stamps the record
            // with the current time.
            AuditItemDto dto = new AuditItemDto()
            {
                Title = Title,
                Content = Content,
                PrivateContent = PrivateContent,
                MainModuleName = MainModuleName,
                ModuleName = ModuleName,
                CommandName = CommandName,
                Type = Type,
                TraceId =TraceId
            };
            AddMobileAuditItem(dto);
        }

        /// <summary>
        /// 添加移动端操作日志
        /// </summary>
        [ApiService(Name = "AddMobileAuditItem", Description = "添加移动端操作日志")]
        public virtual void AddMobileAuditItem([ApiParameter("操作日志对象 <br/>'Title': 标题,<br/>'Content': 内容,<br/>'PrivateContent': 调试人员看的内容,<br/>'MainModuleName': 主模块名称,<br/>'ModuleName': 模块名称,<br/>'CommandName': 命令名称,<br/>'Type': 0:无，1:命令，2:打开模块，3:登录，4：登出，5:刷新<br/>'LogTime': 记录日志时间，如果为空则api默认赋值当前时间,<br/>'TraceId': 追踪码（可以是guid、雪花算法生成的ID）")] AuditItemDto dto)
        {
            try
            {
                // A missing time, or one earlier than 1900-01-01, counts as unset; for example a
                // client sending default(DateTime), which is 0001-01-01, gets DateTime.Now, the
                // server's local time, instead.
                if(dto.LogTime == null || dto.LogTime < new DateTime(1900, 1, 1))
                {
                    dto.LogTime = DateTime.Now;
                }
                AuditItem at = new AuditItem();
                at.Title = dto.Title;
                at.Content = dto.Content;
                // FriendlyContent has no field of its own in the DTO and takes the same text as
                // Content.
                at.FriendlyContent = dto.Content;
                at.PrivateContent = dto.PrivateContent;
                at.MainModuleName = dto.MainModuleName;
                at.ModuleName = dto.ModuleName;
                at.CommandName = dto.CommandName;
                at.Type = dto.Type;
                // Every record stored through these endpoints is marked as mobile, since the DTO
                // carries no source of its own.
                at.LogSource = LogSource.Mobile;
                // Value cannot be null here, because the check above has already filled in
                // LogTime.
                at.LogTime = dto.LogTime.Value;
                at.TraceId = dto.TraceId;
                // User and InvOrg are taken from the current runtime context only when the new
                // AuditItem has no value for them.
                if (at.User.IsNullOrWhiteSpace())
                {
                    // With no identity, the user is stored as an empty string rather than null.
                    at.User = AppRuntime.Identity != null ? AppRuntime.Identity.Name : "";
                }
                if (at.InvOrg.IsNullOrWhiteSpace())
                {
                    // The null-conditional call leaves InvOrg null when the runtime has no
                    // organization.
                    at.InvOrg = AppRuntime.InvOrg?.ToString();
                }
                LogServiceFactory.LogService.Add(at);
            }
            catch (Exception ex)
            {
                // Any exception from mapping or storing ends here, including one from a null dto.
                // It is logged with the full exception text, and the call still returns normally.
                AppRuntime.Logger.Error("添加移动端操作日志失败：{0}".FormatArgs(ex.ToString()));
            }
        }
    }

}
