/*
 * Manages push plugins, which are ISender implementations found in the loaded modules and stored
 * as PushPlug records. InitPushPlug registers newly found sender types with a default config.
 * GetSender rebuilds a configured sender instance from a stored record. Send expands a Pusher's
 * receivers into employees plus external addresses and packs them into a ReceiveParam. It then has
 * the sender build its send parameter and deliver it.
 */
using CYVIVO.Domain.Validation;
namespace CYVIVO.Common.Sender
{
    using CYVIVO.Domain.Validation;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Common.Alert;
    using CYVIVO.Modules;
    using CYVIVO.Services;
    using CYVIVO.Common.Employees;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public class PushPlugController : DomainController
    {
        private object g_locker = new object();

        public virtual void InitPushPlug()
        {
            var pushPlugs = GetAll<PushPlug>();
            InitPushPlug(pushPlugs);
        }

        /// <summary>
        /// A type is added only when no record in the given list has its FullName and it carries
        /// SenderAttribute. The initial Config is the ToString of a freshly created ConfigType
        /// instance. Only the new records are saved, and the list may be empty.
        /// </summary>
        public virtual void InitPushPlug(EntityList<PushPlug> pushPlugs)
        {
            var senderList = GetPushPlugISender();
            var sendCombobox = new EntityList<PushPlug>();
            foreach (var type in senderList)
            {
                if (!pushPlugs.Any(p => p.PushClass == (type.FullName)))
                {
                    var senderAttri = type.GetCustomAttribute<SenderAttribute>();
                    if (senderAttri != null)
                    {

                        var pushPlug = new PushPlug
                        {
                            Name = senderAttri.Name,
                            SenderType = senderAttri.SenderType,
                            PushClass = type.FullName,
                            DllName = type.Assembly.GetName().Name,
                            Config = Activator.CreateInstance(senderAttri.ConfigType).ToString()
                        };
                        sendCombobox.Add(pushPlug);
                    }
                }
            }
            RepositoryFactory.Save(sendCombobox);
        }

        [IgnoreProxy]
        public virtual List<Type> GetPushPlugISender()
        {
            // The type must implement ISender and be non-abstract, so interfaces and base classes
            // like SenderBase are excluded.
            return AppRuntime.GetAllModules().SelectMany(p => p.Assembly.GetTypesSafely()).Where(p => p.GetInterfaces().Contains(typeof(ISender)) && !p.IsAbstract).ToList();
        }

        public virtual EntityList<PushPlug> GetPushPlugs(PushPlugCriteria criteria)
        {
            var query = Query<PushPlug>();
            // Each string filter applies only when non-empty and matches by substring; SenderType
            // applies only when it has a value.
            query.WhereIf(criteria.Name.IsNotEmpty(), p => p.Name.Contains(criteria.Name));
            query.WhereIf(criteria.DllName.IsNotEmpty(), p => p.DllName.Contains(criteria.DllName));
            query.WhereIf(criteria.PushClass.IsNotEmpty(), p => p.PushClass.Contains(criteria.PushClass));
            query.WhereIf(criteria.SenderType.HasValue, p => p.SenderType == criteria.SenderType);
            if (criteria.OrderInfoList.IsNotEmpty())
            {
                query.OrderBy(criteria.OrderInfoList);
            }
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }


        public virtual ISender GetSender(PushPlug pushPlug)
        {
            if (pushPlug == null)
            {
                throw new ArgumentNullException(nameof(pushPlug));
            }

            // The module is matched by assembly simple name against DllName, then PushClass is
            // instantiated by its full type name from that assembly.
            var moudle = AppRuntime.GetAllModules().FirstOrDefault(p => p.Assembly.GetName().Name == pushPlug.DllName);
            if (moudle == null)
            {
                throw new ValidationException("未找到插件：{0}".L10nFormat(pushPlug.DllName));
            }

            var sender = moudle.Assembly.CreateInstance(pushPlug.PushClass) as ISender;
            if (sender == null)
            {
                throw new ValidationException("未找到实体类：{0} ,请检查插件：{1} 是否最新的".L10nFormat(pushPlug.PushClass, pushPlug.DllName));
            }

            var senderAttri = sender.GetType().GetCustomAttribute<SenderAttribute>();
            if (senderAttri == null)
            {
                throw new ValidationException("实体类：{0} ,未标记特性：SenderAttribute ".L10nFormat(pushPlug.PushClass));
            }

            // The config type comes from the sender class's attribute, not the record, and is
            // filled from the record's stored Config string.
            var senderConfig = Activator.CreateInstance(senderAttri.ConfigType) as SenderConfg;
            senderConfig.Initialize(pushPlug.Config);
            sender.Config = senderConfig;
            return sender;
        }

        public virtual void Send(Pusher pusher)
        {
            Send(pusher, new AlertResultBase());
        }

        public virtual void Send(Pusher pusher, AlertResultBase result)
        {
            // A new BodyBuilder's Attachments gives an empty attachment collection.
            Send(pusher, result, new MimeKit.BodyBuilder().Attachments);
        }

        public virtual void Send(Pusher pusher, AlertResultBase result, MimeKit.AttachmentCollection emailAttachments)
        {
            try
            {
                // Receivers are split by ReceiverType: Single ids are employee ids, Group ids are
                // passed as nullable doubles for group lookup.
                var singleIds = pusher.ReceiverList.Where(p => p.ReceiverType == ReceiverType.Single).Select(p => p.ReceiverId).ToList();
                var groupIds = pusher.ReceiverList.Where(p => p.ReceiverType == ReceiverType.Group).Select(p => (double?)p.ReceiverId).ToList();
                var employees = AppRuntime.Service.Resolve<EmployeeController>().GetEmplotees(singleIds, groupIds);
                var externalEmployees = AddExternalReceivers(pusher.ExternalReceivers);
                if (externalEmployees.Count > 0)
                {
                    employees.AddRange(externalEmployees);
                }
                var receiveParam = new ReceiveParam();
                receiveParam.MessageTemplateJson = pusher.MessageTemplate;
                receiveParam.Employees.AddRange(employees);
                receiveParam.EmailAttachmentCollection = emailAttachments;
                receiveParam.IsAssignment = pusher.IsAssignment;
                var sender = AppRuntime.Service.Resolve<PushPlugController>().GetSender(pusher.PushPlug);
                sender.Config.Initialize(pusher.PushPlug.Config);
                ISendParam sendParam = null;
                // g_locker is per controller instance, so only CreateSendParam calls on the same
                // instance are serialised; the actual Send runs outside the lock.
                lock (g_locker)
                {
                    sendParam = sender.CreateSendParam(result, receiveParam);
                }
                sender.Send(sendParam);
            }
            catch (Exception ex)
            {
                // Every failure, including the ValidationException from GetSender, surfaces as
                // this PlatformException with the original as inner exception.
                throw new PlatformException("推送异常，请检查推送模块配置", ex);
            }
        }

        public virtual EntityList<Employee> AddExternalReceivers(string recesivers)
        {
            EntityList<Employee> list = new EntityList<Employee>();
            if (string.IsNullOrWhiteSpace(recesivers))
            {
                return list;
            }

            // Parts are not trimmed and empty parts are kept; for example, "a,b" gives two
            // employees coded ExternalReceiverCode0 and ExternalReceiverCode1 with emails "a" and
            // "b".
            var addresses = recesivers.Split(',');
            for (var i = 0; i < addresses.Length; i++)
            {
                Employee p = new Employee();
                p.Code = "ExternalReceiverCode" + i;
                p.Name = "ExternalReceiverName" + i;
                p.Email = addresses[i];
                list.Add(p);
            }
            return list;
        }
    }
}
