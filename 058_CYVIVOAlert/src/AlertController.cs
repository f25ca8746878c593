/*
 * Runs configured alerts end to end and serves the data around them. Alert plugin types are found
 * by reflection in the loaded modules, and a plugin is rebuilt for each run from the stored class
 * and DLL names. Each result passes through interval, restore-time, base-time and repeat gates. It
 * is then matched to a severity, which decides auto-closing, internal pushes to receivers and
 * one-per-episode external system pushes, all reported through the plugin's log. The g_locker
 * field is shared by every send on this controller instance and serializes only the building of
 * send parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.Common.Alert;
using CYVIVO.Common.Sender;
using CYVIVO.Common.Sender.SystemSender;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Modules;
using CYVIVO.Reflection;
using CYVIVO.Services;
using CYVIVO.Logging;
using CYVIVO.Common.Employees;
using CYVIVO.Alert.AlertManages;
using Newtonsoft.Json;

namespace CYVIVO.Alert
{
    /// <summary>
    ///预警领域控制器
    /// </summary>
    public class AlertController : DomainController
    {
        /// <summary>
        /// 获取工程中的Alert的接口实现的插件
        /// </summary> 
        /// <returns></returns>
        public virtual EntityList<AlertPlug> FindAllAlertPlugs()
        {
            // Takes every type from every loaded module through TypeHelper.WithTypesHandler, which
            // is given the platform error handler. Only non-abstract types whose implemented
            // interfaces include IAlert are kept.
            var plugs = AppRuntime.GetAllModules()
                .SelectMany(p => TypeHelper.WithTypesHandler(p.Assembly, AppRuntime.PlatformErrorHandler))
                .Where(p => p.GetInterfaces().Contains(typeof(IAlert)) && !p.IsAbstract).ToList();
            // Holds the AlertPlug rows already stored, so a scanned plugin whose name is already
            // registered is left out of the result.
            var list = GetAll<AlertPlug>();
            // Holds only plugins not yet registered, not the full set found in the modules.
            var result = new EntityList<AlertPlug>();

            foreach (var type in plugs)
            {
                var attArray = type.GetCustomAttributes<AlertAttribute>();
                // A type with no AlertAttribute, or with more than one, is skipped, because the
                // name and remark come from that single attribute.
                if (attArray.Count() == 1)
                {
                    var attribute = attArray.FirstOrDefault();
                    // Duplicates are matched on the attribute Name alone, so a new class whose
                    // name is already stored is skipped even if its class or DLL differs.
                    if (list.Any(p => p.Name == attribute.Name))
                    {
                        continue;
                    }
                    // The entity is built but not saved here. GetAlertPlugDll later uses
                    // AlertClass (the full type name) and DllName (the assembly's simple name) to
                    // find the module and create the instance.
                    var alerterType = new AlertPlug
                    {
                        Name = attribute.Name,
                        AlertClass = type.FullName,
                        DllName = type.Assembly.GetName().Name,
                        Remark = attribute.Remark
                    };
                    result.Add(alerterType);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取预警配置中的严重性列表
        /// </summary>
        /// <param name="parent">配置实体</param>
        /// <returns></returns>
        public virtual EntityList<Severity> GetAllSeveritys(Alerter parent)
        {
            // An unsaved alerter has no severities in the database yet, so its in-memory list is
            // the whole answer.
            if (parent.PersistenceStatus == PersistenceStatus.New)
            {
                return parent.Severitys;
            }
            var result = parent.Severitys;
            // If any child is already marked Saved, the list is taken as already merged with the
            // database and is returned as it is.
            if (result.Any(p => p.PersistenceStatus == PersistenceStatus.Saved))
            {
                return parent.Severitys;
            }
            // Otherwise the stored severities of this alerter are loaded so they can be merged
            // into the in-memory list.
            var serveritys = Query<Severity>().Where(p => p.AlerterId == parent.Id).ToList();
            if (serveritys.IsNullOrEmpty())
            {
                return parent.Severitys;
            }
            foreach (var child in serveritys)
            {
                // A stored row is added only if its id is in neither the live list nor the list's
                // DeletedList, so a child removed but not yet saved does not come back. For
                // example, live ids {3}, deleted {5} and stored {3,5,7} add only 7. MarkSaved
                // stops the added row from being inserted again on save.
                if (result.All(x => x.GetId() != child.GetId()) && ((EntityList)result).DeletedList.All(x => x.GetId() != child.GetId()))
                {
                    result.Add(child);
                    child.MarkSaved();
                }
            }
            return result;
        }

        /// <summary>
        /// 判断同一预警配置下，是否拥有两个或两个以上相同严重类型的SeveritySysPlug（即相同严重类型的外部推送插件，只能有一个）
        /// </summary>
        /// <param name="plug">对应的SeveritySysPlug实体</param>
        /// <returns></returns>
        public virtual bool HasSameSeveritySysPlugInAlerter(SeveritySysPlug plug)
        {
            // An unsaved plug with no severity or no alerter cannot clash with anything, so false
            // is returned.
            var alerterId = plug.Severity?.Alerter?.Id;

            if (!alerterId.HasValue)
            {
                return false;
            }
            // Counts other SeveritySysPlug rows, excluding this one by Id, under severities of the
            // same alerter that have the same PushPlugId and the same SeverityLevel. The rule the
            // code enforces is therefore one entry per push plugin per level within an alerter.
            long count = Query<SeveritySysPlug>()
                .Join<Severity>((sysPlug, sever) => sysPlug.SeverityId == sever.Id && sever.AlerterId == alerterId)
                .Where(p => p.Id != plug.Id && p.PushPlugId == plug.PushPlugId)
                .Where((sysPlug, sever) => sever.SeverityLevel == plug.Severity.SeverityLevel)
                .Count();
            return count > 0;
        }
        /// <summary>
        /// 获取预警插件实体
        /// </summary>
        /// <param name="entity">预警插件实体</param>
        /// <returns></returns>
        public virtual IAlert GetAlertPlugDll(AlertPlug entity)
        {
            // A null entity throws at once, before any module lookup.
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            // The module is matched by the assembly's simple name, as stored by FindAllAlertPlugs.
            var dll = AppRuntime.GetAllModules().FirstOrDefault(p => p.Assembly.GetName().Name == entity.DllName);
            if (dll == null)
            {
                LogManager.GetLogger("").Error("未找到插件：{0}".L10nFormat(entity.DllName));
                throw new ValidationException("未找到插件：{0}".L10nFormat(entity.DllName));
            }
            // CreateInstance returns null when the type name is not found in the assembly, so a
            // missing class and a class that does not implement IAlert both end in the same
            // ValidationException below.
            object obj = dll.Assembly.CreateInstance(entity.AlertClass);
            var iAlert = obj as IAlert;
            if (iAlert == null)
            {
                LogManager.GetLogger("").Error("未找到实体类：{ 0} ,请检查插件：{ 1}是否最新的".L10nFormat(entity.AlertClass, entity.DllName));
                throw new ValidationException("未找到实体类：{0} ,请检查插件：{1} 是否最新的".L10nFormat(entity.AlertClass, entity.DllName));
            }
            // The attribute on the concrete type supplies ConfigType. Without it no config can be
            // built, so the call fails with an error.
            var att = iAlert.GetType().GetCustomAttribute<AlertAttribute>();
            if (att == null)
            {
                LogManager.GetLogger("").Error("实体类：{0} ,未标记特性：AlertAttribute ".L10nFormat(entity.AlertClass));
                throw new ValidationException("实体类：{0} ,未标记特性：AlertAttribute ".L10nFormat(entity.AlertClass));
            }
            // A new, empty config is attached to each instance. The caller must call Initialize
            // with the stored config text, as ExecuteAlert(Alerter) does right after this call.
            var config = Activator.CreateInstance(att.ConfigType) as AlertConfig;
            iAlert.Context.Config = config;
            return iAlert;
        }

        /// <summary>
        /// 获取预警执行日志
        /// </summary>
        /// <param name="alerterID">预警Id</param>
        /// <param name="level">预警等级</param>
        /// <returns></returns>
        public virtual AlertLog GetAlertLog(double alerterID, AlertLevel? level = null)
        {
            // Finds the most recent log of this alerter that started within the last hour,
            // optionally at one level. CheckOverAlertInterval uses it to decide whether the
            // interval has passed.
            var query = Query<AlertLog>();

            query.Where(p => p.AlerterId == alerterID && p.StartTime >= DateTime.Now.AddHours(-1));
            if (level != null)
            {
                query.Where(p => p.Level == level);
            }
            query.OrderByDescending(p => p.StartTime);

            return query.FirstOrDefault();
        }

        /// <summary>
        /// 获取预警执行日志
        /// </summary>
        /// <param name="alertId">预警Id</param>
        /// <param name="pagingInfo">分页参数</param>
        /// <returns></returns>
        public virtual EntityList<AlertLog> GetAllAlertLog(double alertId, PagingInfo pagingInfo)
        {
            // The window starts at midnight five days back. For example, at 14:00 on day 10 it
            // starts at 00:00 on day 5. View properties are eager-loaded for display.
            return Query<AlertLog>().Where(p => p.AlerterId == alertId && p.StartTime >= DateTime.Now.Date.AddDays(-5)).ToList(pagingInfo,
                new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据查询条件查询预警日志表
        /// </summary> 
        /// <param name="criteria">查询参数</param>
        /// <returns></returns>
        public virtual EntityList QueryAlertLog(AlertLogCriteria criteria)
        {
            // A null criteria throws. Only AlerterId filters the rows, and paging comes from the
            // criteria.
            if (criteria == null)
            {
                throw new ArgumentNullException("criteria");
            }
            var query = Query<AlertLog>();
            query.Where(p => p.AlerterId == criteria.AlerterId);
            return query.ToList(criteria.PagingInfo);
        }

        /// <summary>
        /// 执行预警
        /// </summary>
        /// <param name="alerterCode">预警代码</param>
        public virtual void ExecuteAlert(string alerterCode)
        {
            // A null or blank code is ignored without logging. An unknown code yields null from
            // GetAlerter, and the overload below logs and returns for null.
            if (alerterCode.IsNullOrWhiteSpace())
            {
                return;
            }
            this.ExecuteAlert(this.GetAlerter(alerterCode));
        }
        /// <summary> 
        /// 执行预警
        /// </summary>
        /// <param name="alerter">预警实体</param>
        public virtual void ExecuteAlert(Alerter alerter)
        {
            // A missing alerter is logged and ends the run without an exception.
            if (alerter == null)
            {
                LogManager.GetLogger("").Error("预警配置不存在！".L10N());
                return;
            }
            // An inactive alerter is only logged, and execution goes on after the message.
            if (alerter.State == State.Unactived)
            {
                LogManager.GetLogger("").Error("预警配置[{0}]没启用！".L10nFormat(alerter.Code));
            }
            // A fresh plugin instance is made for each run. Its config, context data and log ids
            // are set before ExecuteRun, so the plugin can read the alerter and its log already
            // carries the alerter's Id and Code.
            var alertDll = this.GetAlertPlugDll(alerter.AlertPlug);
            alertDll.Context.Config.Initialize(alerter.Config);
            alertDll.Context.Data = alerter;
            alertDll.log.AlerterId = alerter.Id;
            alertDll.log.AlerterCode = alerter.Code;
            var value = alertDll.ExecuteRun();
            //推送执行值为空
            if (value == null)
            {
                // A null result means there is nothing to evaluate, so none of the gates run and
                // no log state is set here.
                return;
            }
            //多预警通知
            if (value.GetType().IsSubclassOf(typeof(AlertResultListBase)))
            {
                // This branch is taken only for types derived from AlertResultListBase. The
                // interval check here passes no level, so any recent log of this alerter blocks
                // the whole list.
                if (!this.CheckOverAlertInterval(alerter))
                {
                    alertDll.log.State = AlertState.IntervalTimeFalse;
                    alertDll.AddLog("预警配置[{0}]间隔时间未到！".L10nFormat(alerter.Code));
                    return;
                }
                // Blocks the run while AlertManageController reports a recent alert record within
                // AlertRestoreTime.
                if (!CheckRestoringAlert(alerter))
                {
                    alertDll.log.State = AlertState.IntervalTimeFalse;
                    alertDll.AddLog("预警[{0}]解除生效时间未到！".L10nFormat(alerter.Code));
                    return;
                }
                var resultBase = value as AlertResultListBase;
                // The base-time and repeat gates run only for a non-empty list. An empty list is
                // logged as Success without pushing.
                if (resultBase.ResultList.Count > 0)
                {
                    if (!this.IsAlertBaseTime(alerter))
                    {
                        alertDll.log.State = AlertState.IntervalTimeFalse;
                        alertDll.AddLog("预警[{0}]基准时间未到！".L10nFormat(alerter.Code));
                        return;
                    }
                    // IsAlertRepeat runs last because it saves the alerter when it lets the run
                    // through. An earlier gate that returns first leaves the stored repeat content
                    // untouched.
                    if (!this.IsAlertRepeat(alerter, value))
                    {
                        alertDll.log.State = AlertState.IntervalTimeFalse;
                        alertDll.AddLog("预警[{0}]重复预警未达到重复发送！".L10nFormat(alerter.Code));
                        return;
                    }
                    // Each item goes through the full private pipeline on its own, sharing the one
                    // plugin instance and its log.
                    resultBase.ResultList.ForEach(e =>
                    {
                        this.ExecuteAlert(alerter, alertDll, e);
                    });
                }
                else
                {
                    alertDll.log.State = AlertState.Success;
                    alertDll.AddLog("{0}预警值列表为空！".L10nFormat(alerter.Code));
                    return;
                }
            }
            else
            {
                // The severity is matched first so that the interval check can be limited to logs
                // of that level. When no severity matches, the level is null and logs of any level
                // count.
                var serverity = this.SeverityOperation(value.Value, alerter?.Severitys);
                if (!this.CheckOverAlertInterval(alerter, serverity?.SeverityLevel))
                {
                    alertDll.log.State = AlertState.IntervalTimeFalse;
                    alertDll.AddLog("预警配置[{0}]间隔时间未到！".L10nFormat(alerter.Code));
                    return;
                }
                if (!CheckRestoringAlert(alerter))
                {
                    alertDll.log.State = AlertState.IntervalTimeFalse;
                    alertDll.AddLog("预警[{0}]解除生效时间未到！".L10nFormat(alerter.Code));
                    return;
                }
                if (!this.IsAlertBaseTime(alerter))
                {
                    alertDll.log.State = AlertState.IntervalTimeFalse;
                    alertDll.AddLog("预警[{0}]基准时间未到！".L10nFormat(alerter.Code));
                    return;
                }
                if (!this.IsAlertRepeat(alerter, value))
                {
                    alertDll.log.State = AlertState.IntervalTimeFalse;
                    alertDll.AddLog("预警[{0}]重复预警未达到重复发送！".L10nFormat(alerter.Code));
                    return;
                }
                // Only a single result that passed all four gates reaches severity handling and
                // pushing.
                this.ExecuteAlert(alerter, alertDll, value);
            }
        }

        /// <summary>
        /// 检查解除预警的生效时间是否满足，默认为：true
        /// </summary>
        /// <param name="alerter">对应的预警配置</param>
        /// <returns></returns>
        private bool CheckRestoringAlert(Alerter alerter)
        {
            //配置时间为0时，默认为手动解除，满足条件
            if (alerter.AlertRestoreTime == 0)
            {
                // A restore time of 0 leaves no waiting period, so this check never blocks.
                return true;
            }
            // The run is allowed only when AlertManageController finds no recent alert record for
            // this alerter within AlertRestoreTime.
            return !AppRuntime.Service.Resolve<AlertManageController>().ExistRecentAlertManage(alerter.Id, alerter.AlertRestoreTime);
        }


        /// <summary>
        /// 获取预警实体
        /// </summary>
        /// <param name="alerterCode">预警代码</param>
        /// <returns></returns>
        public virtual Alerter GetAlerter(string alerterCode)
        {
            // Exact match on Code. Returns null when no alerter has that code, and the first match
            // if several do.
            var query = Query<Alerter>();
            query.Where(p => p.Code == alerterCode);
            return query.FirstOrDefault();
        }

        /// <summary>
        /// 获取所有预警实体
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<Alerter> GetAllAlerter()
        {
            // Returns every alerter with no state filter or paging.
            return this.Query<Alerter>().ToList();
        }

        /// <summary>
        /// 获取预警实体集合
        /// </summary>
        /// <param name="sWhere">预警代码</param>
        /// <returns></returns>
        public virtual EntityList<Alerter> GetAlerters(string sWhere)
        {
            var query = Query<Alerter>();
            // An empty filter returns all alerters. Otherwise the text is matched as a substring
            // of either Code or Name.
            if (sWhere.IsNotEmpty())
            {
                query.Where(p => p.Code.Contains(sWhere) || p.Name.Contains(sWhere));
            }
            return query.ToList();
        }

        /// <summary>
        /// 获取预警接收者
        /// </summary>
        /// <param name="pusherId">预警推送者Id</param>
        /// <returns></returns>
        public virtual EntityList<Receiver> GetReceiver(double pusherId)
        {
            // Ordered by Id, so receivers come back in a stable order.
            var query = Query<Receiver>();
            query.Where(c => c.PusherId == pusherId);
            query.OrderBy(c => c.Id);
            return query.ToList();
        }

        /// <summary>
        /// 判断是否超过预警间隔
        /// </summary>
        /// <param name="alerter">预警实体</param>
        /// <param name="level">预警等级</param>
        /// <returns></returns>
        private bool CheckOverAlertInterval(Alerter alerter, AlertLevel? level = null)
        {
            // Without a log in the last hour, the interval counts as passed.
            var isOverAlert = true;
            var alertLog = this.GetAlertLog(alerter.Id, level);
            if (alertLog != null)
            {
                // The interval is in minutes from the last run's start. For example, a start at
                // 10:00 with AlertInterval 30 blocks until 10:30, so at 10:29 the result is false.
                if (alertLog.StartTime.AddMinutes(alerter.AlertInterval) > DateTime.Now)
                {
                    isOverAlert = false;
                }
            }
            return isOverAlert;
        }

        /// <summary>
        /// 是否到预警基准时间
        /// </summary>
        /// <param name="alerter">预警实体</param>
        /// <returns></returns>
        private bool IsAlertBaseTime(Alerter alerter)
        {
            // The default is true, so a base time that is already past or equal to now allows the
            // alert.
            var result = true;
            //没有到 预警基准时间->执行只保存记录
            if (alerter.AlertBaseTime > DateTime.Now)
            {
                // A future base time stops the run before pushing. The caller records this as
                // IntervalTimeFalse.
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 是否重复预警
        /// </summary>
        /// <param name="alerter">预警实体</param>
        /// <param name="alertResultBase">预警值基类</param>
        /// <returns></returns>
        private bool IsAlertRepeat(Alerter alerter, AlertResultBase alertResultBase)
        {
            // The repeat fingerprint is the JSON of the result's "SqlList" property value, read
            // through AlertCommon.GetPropertyValue. It is compared as a string with the stored
            // AlertRepeatContent.
            var propertyValue = JsonConvert.SerializeObject(AlertCommon.GetPropertyValue(alertResultBase, "SqlList"));
            var result = true;
            if (string.Equals(alerter.AlertRepeatContent, propertyValue))
            {
                // Identical content is suppressed until AlerterRepeat hours, cast to int, have
                // passed since AlertRepeatTime. For example, a time of 08:00 with a value of 2
                // blocks the same content until 10:00. Suppressed runs save nothing.
                if (alerter.AlertRepeatTime.AddHours((int)alerter.AlerterRepeat) > DateTime.Now)
                {
                    result = false;
                    return result;
                }
            }
            //更新预警回复内容

            alerter.AlertRepeatContent = propertyValue;
            // New content, or the same content after the window, restarts the clock from now, so a
            // changed result always passes.
            alerter.AlertRepeatTime = DateTime.Now;
            alerter.PersistenceStatus = PersistenceStatus.Modified;
            // The alerter is saved at once, even though the later pushes may still fail.
            RepositoryFactory.Save(alerter);

            return result;
        }

        /// <summary>
        /// 完整的实现预警
        /// </summary>
        /// <remarks>
        /// 包括：执行判断->预警结果处理->日志->推送
        /// </remarks>
        /// <param name="alerter">预警实体</param>
        /// <param name="alertDll">预警插件</param>
        /// <param name="result">预警值基类</param>
        private void ExecuteAlert(Alerter alerter, IAlert alertDll, AlertResultBase result)
        {
            //获取和结果匹配的级别
            var serverity = this.SeverityOperation(result.Value, alerter.Severitys);

            //取消预警
            var isAutoClose = CheckAutoCloseAlert(alerter, result);

            // Auto-close is decided before the severity check, so a matching close rule takes
            // effect even when no severity matches the value.
            if (isAutoClose)
            {
                //获取最早预警的对象并修改为取消预警状态
                AppRuntime.Service.Resolve<AlertManageController>()
                    .CloseAlertManageAuto(alerter, serverity, result);
            }
            // With no matching severity nothing is pushed, although any auto-close above has
            // already happened.
            if (serverity != null)
            {
                // The plugin can veto the whole push stage by returning false from
                // AlertResultProcess.
                if (!alertDll.AlertResultProcess(result))
                {
                    return;
                }

                //alert_serveritydetail严重性推送方式设置表,做内部推送
                //增加预警处理记录及判断是否预警反复触发状态,如果是预警未取消
                //那将反复触发的预警预警时间加上预警中
                if (!isAutoClose && AppRuntime.Service.Resolve<AlertManageController>()
                    .SyncAlertManage(alerter, serverity, result))
                {
                    //同步发送外部推送
                    PushSysPlugs(serverity, result, alertDll);
                }

                //serverity是为了找到推送方式detail
                foreach (SeverityDetail t in serverity.Details)
                {
                    // Each detail names one pusher. Its failure is caught per iteration, so the
                    // remaining details are still tried, and the log state ends as that of the
                    // last detail.
                    alertDll.log.State = AlertState.Sending;
                    alertDll.AddLog($"正在推送:{DateTime.Now};");
                    try
                    {
                        // Single receivers give employee ids, and Group receivers give nullable
                        // group ids. EmployeeController turns both into one employee list.
                        var pusher = t.Pusher;
                        //推送方式的是接入者
                        var ids = pusher.ReceiverList.Where(p => p.ReceiverType == ReceiverType.Single).Select(p => p.ReceiverId).ToList();
                        // The cast to double? matches the nullable id list that GetEmplotees takes
                        // for groups.
                        var groupIds = pusher.ReceiverList.Where(p => p.ReceiverType == ReceiverType.Group).Select(p => (double?)p.ReceiverId).ToList();
                        //通过id获取成员实体
                        var emploteelist = AppRuntime.Service.Resolve<EmployeeController>().GetEmplotees(ids, groupIds);
                        // External comma-separated addresses are added as temporary Employee
                        // objects made by AddExternalReceivers.
                        var receiveList= AddExternalReceivers(pusher.ExternalReceivers);
                        if (receiveList.Count > 0)
                        {
                            emploteelist.AddRange(receiveList);
                        }
                        ReceiveParam receiveParam = new ReceiveParam();
                        receiveParam.MessageTemplateJson = pusher.MessageTemplate;
                        receiveParam.Employees.AddRange(emploteelist);
                        receiveParam.Level = serverity.SeverityLevel;
                        receiveParam.IsAssignment = pusher.IsAssignment;
                        // Email attachments are built only when the plugin derives from AlertBase.
                        // Other IAlert types send without attachments.
                        if (alertDll is AlertBase)
                        {
                            receiveParam.EmailAttachmentCollection = (alertDll as AlertBase).CreateEmailAttachments(result);
                        }
                        // The sender is resolved from the pusher's PushPlug, and its config is
                        // initialized again from the stored config on each push.
                        var sender = AppRuntime.Service.Resolve<PushPlugController>().GetSender(pusher.PushPlug);
                        sender.Config.Initialize(pusher.PushPlug.Config);
                        ISendParam sendParam =null;
                        //兼容并发场景
                        lock (g_locker)
                        {
                            // Only the building of the send parameters is serialized, through the
                            // instance's shared lock. Send itself runs outside the lock, so
                            // concurrent runs on this controller may send in parallel.
                            sendParam = sender.CreateSendParam(result, receiveParam);   
                        }               
                        sender.Send(sendParam);
                        // The log level is set only after a successful send, so a failed push
                        // leaves the earlier level in place.
                        alertDll.log.Level = serverity.SeverityLevel;
                        alertDll.log.State = AlertState.SendSuccess;
                        alertDll.AddLog($"推送成功:{DateTime.Now};");
                    }
                    catch (Exception ex)
                    {
                        // A failed send also stamps EndTime, which successful sends leave unset.
                        alertDll.log.State = AlertState.SendFalse;
                        alertDll.log.EndTime = DateTime.Now;
                        alertDll.AddLog(ex.GetExceptionDetail());
                    }
                }

            }
        }
        /// <summary>
        /// 预警预警严重性等级计算
        /// </summary>
        /// <param name="value">预警值</param>
        /// <param name="severityList">经过计算后的</param>
        /// <returns></returns>
        public virtual Severity SeverityOperation(decimal? value, IList<Severity> severityList)
        {
            // A null value never matches, so callers receive null and skip pushing.
            if (value == null)
            {
                return null;
            }
            // Severities are tried in ascending SeverityLevel, and the first match wins. For
            // example, level 1 Greater 80 and level 2 Greater 90 with value 95 return level 1.
            foreach (var severity in severityList.OrderBy(p => p.SeverityLevel).ToList())
            {
                switch (severity.Operator)
                {
                    // Matches only when the value equals MinVal exactly.
                    case Operator.Equal:
                        if (value == severity.MinVal)
                        {
                            return severity;
                        }
                        break;
                    // Less includes MinVal: with MinVal 10, the value 10 matches.
                    case Operator.Less:
                        if (value <= severity.MinVal)
                        {
                            return severity;
                        }
                        break;
                    // Greater excludes MinVal: with MinVal 10, the value 10 does not match.
                    case Operator.Greater:
                        if (value > severity.MinVal)
                        {
                            return severity;
                        }
                        break;
                    // Between is half-open (MinVal, MaxVal]. With 10 and 20, the value 10 does not
                    // match and 20 does.
                    case Operator.Between:
                        if (value > severity.MinVal && value <= severity.MaxVal)
                        {
                            return severity;
                        }
                        break;
                }

            }
            // No severity matched, so the caller treats the value as not alerting.
            return null;
        }

        /// <summary>
        ///  根据状态获取所有状态的预警列表
        /// </summary>
        /// <param name="state">状态，为null则表示获取所有</param>
        /// <returns></returns>
        public virtual EntityList<Alerter> GetAlerters(State? state = State.Actived)
        {
            // The default state is Actived, and passing null removes the state filter.
            var query = Query<Alerter>();
            if (state != null)
            {
                query.Where(p => p.State == state);
            }
            // One page of size int.MaxValue - 1 returns every matching row through the paged API.
            return query.ToList(new PagingInfo() { PageNumber = 1, PageSize = int.MaxValue - 1 });
        }
        /// <summary>
        /// 根据dll名称和状态获取所有状态的预警列表
        /// </summary>
        /// <param name="dllName">dll名称</param>
        /// <param name="state">状态，为null则表示获取所有</param>
        /// <returns></returns>
        public virtual EntityList<Alerter> GetAlerters(string dllName, State? state = State.Actived)
        {
            // A null or empty DLL name is rejected with a ValidationException instead of returning
            // all alerters.
            if (dllName.IsNullOrEmpty())
            {
                throw new ValidationException("DLL名称不能为空".L10N());
            }
            // Joins each alerter to its AlertPlug and keeps those whose plugin was loaded from the
            // named assembly.
            var query = DB.Query<Alerter>().Join<AlertPlug>((x, y) => x.AlertPlugId == y.Id && y.DllName == dllName);
            if (state != null)
            {
                query.Where(p => p.State == state);
            }
            return query.ToList();
        }
        /// <summary>
        /// 根据预警类型和状态获取所有状态的预警列表
        /// </summary>
        /// <param name="alertType">预警对象类型</param>
        /// <param name="state">状态，为null则表示获取所有</param>
        /// <returns></returns>
        public virtual EntityList<Alerter> GetAlerters(Type alertType, State? state = State.Actived)
        {
            // A null type is rejected, because its FullName is needed for the match.
            if (alertType == null)
            {
                throw new ValidationException("预警类型不能为空".L10N());
            }
            // The type's full name is compared with AlertClass, the same form FindAllAlertPlugs
            // stores.
            var alertClass = alertType.FullName;
            var query = DB.Query<Alerter>().Join<AlertPlug>((x, y) => x.AlertPlugId == y.Id && y.AlertClass == alertClass);
            if (state != null)
            {
                query.Where(p => p.State == state);
            }
            return query.ToList();
        }

        /// <summary>
        /// 根据多种预警类型和状态获取所有状态的预警列表
        /// </summary>
        /// <param name="alertTypes">预警对象类型</param>
        /// <param name="state">状态，为null则表示获取所有</param>
        /// <returns></returns>
        public virtual EntityList<Alerter> GetAlerters(List<Type> alertTypes, State? state = State.Actived)
        {
            // A null list throws a ValidationException.
            if (alertTypes == null)
            {
                throw new ValidationException("预警类型不能为空".L10N());
            }
            // The full names are matched against AlertClass in the join, so an alerter is kept if
            // its plugin is any of the given types.
            var alertCalss = alertTypes.Select(p => p.FullName);
            var query = DB.Query<Alerter>().Join<AlertPlug>((x, y) => x.AlertPlugId == y.Id && alertCalss.Contains(y.AlertClass));
            if (state != null)
            {
                query.Where(p => p.State == state);
            }
            return query.ToList();
        }

        /// <summary>
        /// 获取预警系统推送配置
        /// </summary>
        /// <param name="sysPushPlugId">系统推送方式Id,cyvivo_pushplug的Id</param>
        /// <returns></returns>
        public virtual AlertSystemSenderConfig GetAlertSysSenderConfig(double sysPushPlugId)
        {
            // A missing push plugin or module throws inside GetAlertSysSender, so it never reaches
            // the attribute check.
            var senderBase = GetAlertSysSender(sysPushPlugId);
            var alertSenderAtt = senderBase.GetType().GetCustomAttribute<AlertSystemSenderAttribute>();
            // A sender without AlertSystemSenderAttribute has no alert-specific config type, and
            // null is returned.
            if (alertSenderAtt == null)
            {
                return null;
            }
            // Returns a new default instance of the declared config type, not initialized from any
            // stored config.
            return Activator.CreateInstance(alertSenderAtt.AlertSenderConfigType) as AlertSystemSenderConfig;
        }
        /// <summary>
        /// 删除推送方式通过Id
        /// </summary>
        /// <param name="idList">Id列表</param>
        public virtual void SeverityDetailDelete(List<double> idList)
        {
            // SplitDataExecute receives the ids with 1000 and runs one delete statement for each
            // id list it passes to the callback.
            idList.SplitDataExecute(tmpIds =>
            {
                DB.Delete<SeverityDetail>().Where(p => tmpIds.Contains(p.Id)).Execute();
            }, 1000);
        }
        /// <summary>
        /// 删除外部推送通过Id
        /// </summary>
        /// <param name="idList">Id列表</param>
        public virtual void SeveritySysPlugDelete(List<double> idList)
        {
            // Same batched deletion, applied to the external push entries.
            idList.SplitDataExecute(tmpIds =>
            {
                DB.Delete<SeveritySysPlug>().Where(p => tmpIds.Contains(p.Id)).Execute();
            }, 1000);
        }
        /// <summary>
        /// 获取预警系统推送Sender(Cyvivo.Core系统推送专用)
        /// </summary>
        /// <param name="sysPushPlugId">系统推送方式Id,cyvivo_pushplug的Id</param>
        /// <returns></returns>
        public virtual SystemSenderBase GetAlertSysSender(double sysPushPlugId)
        {
            // A null result for the id ends with a ValidationException.
            var entity = RF.GetById<PushPlug>(sysPushPlugId);
            if (entity == null)
            {
                throw new ValidationException("找不到该推送方式。".L10N());
            }
            // The module is matched by the assembly's simple name stored in the PushPlug row.
            var dll = AppRuntime.GetAllModules().FirstOrDefault(p => p.Assembly.GetName().Name == entity.DllName);
            if (dll == null)
            {
                LogManager.GetLogger("").Error("未找到插件：{0}".L10nFormat(entity.DllName));
                throw new ValidationException("未找到插件：{0}".L10nFormat(entity.DllName));
            }
            // The PushClass full name must resolve in that assembly to a type derived from
            // SystemSenderBase. A type that is missing or of the wrong kind ends in the same
            // ValidationException.
            object obj = dll.Assembly.CreateInstance(entity.PushClass);
            var obuject = obj as SystemSenderBase;
            if (obuject == null)
            {
                LogManager.GetLogger("").Error("未找到实体类：{ 0} ,请检查插件：{ 1}是否最新的".L10nFormat(entity.PushClass, entity.DllName));
                throw new ValidationException("未找到实体类：{0} ,请检查插件：{1} 是否最新的".L10nFormat(entity.PushClass, entity.DllName));
            }
            // SenderAttribute supplies ConfigType. Without it the sender cannot be configured, so
            // the call fails.
            var senderAttribute = obuject.GetType().GetCustomAttribute<SenderAttribute>();
            if (senderAttribute == null)
            {
                throw new ValidationException("实体类：{0} ,未标记特性：SenderAttribute ".L10nFormat(entity.PushClass));
            }
            //刷新Config
            var config = Activator.CreateInstance(senderAttribute.ConfigType) as SenderConfg;
            // Unlike GetAlertPlugDll, the config here is initialized from the stored PushPlug
            // config before being attached, so the sender is ready to use.
            config.Initialize(entity.Config);
            obuject.Config = config;
            return obuject;
        }

        /// <summary>
        /// 判断是否应该自动取消预警
        /// </summary>
        /// <param name="alerter">预警配置</param>
        /// <param name="result">预警结果</param>
        /// <returns></returns>
        private bool CheckAutoCloseAlert(Alerter alerter, AlertResultBase result)
        {
            // Auto-close can apply only while the alerter has at least one alert record in the
            // Alerting state.
            if (this.Query<AlertManage>().Where(p => p.AlerterId == alerter.Id && p.AlertState == AlertManageState.Alerting).Count() == 0)
            {
                return false;
            }
            // The first severity of this alerter flagged IsAutoCancel is read from the database.
            // Only that one rule is used, even if several are flagged.
            var serverity = this.Query<Severity>().Where(p => p.AlerterId == alerter.Id && p.IsAutoCancel).FirstOrDefault();
            if (serverity == null || serverity.CancelType == null)
            {
                return false;
            }
            // Every comparison below is strict. For example, LessMax with MaxVal 50 and a value of
            // 50 does not close.
            var isAutoClose = false;
            // A null result value makes every lifted comparison false, so nothing closes. An
            // unknown CancelType falls to default and also leaves the alert open.
            switch (serverity.CancelType)
            {
                case CancelType.LargerMax:
                    if (result.Value > serverity.MaxVal)
                    {
                        isAutoClose = true;
                    }
                    break;
                case CancelType.LessMax:
                    if (result.Value < serverity.MaxVal)
                    {
                        isAutoClose = true;
                    }
                    break;
                case CancelType.LargerMin:
                    if (result.Value > serverity.MinVal)
                    {
                        isAutoClose = true;
                    }
                    break;
                case CancelType.LessMin:
                    if (result.Value < serverity.MinVal)
                    {
                        isAutoClose = true;
                    }
                    break;
                default:
                    break;
            }
            return isAutoClose;
        }

        /// <summary>
        /// 推送外部推送方式
        /// </summary>
        /// <param name="serverity">严重性</param>
        /// <param name="result">预警结果数据</param>
        /// <param name="alertDll">预警插件</param>
        private void PushSysPlugs(Severity serverity, AlertResultBase result, IAlert alertDll)
        {
            // Runs only when the severity has external push entries, and a null severity skips it.
            if (serverity?.SystemPlugDetails?.Count > 0)
            {
                //获取预警管理对象的预警外部推送记录
                List<AlertPushRecord> records = new List<AlertPushRecord>();
                // Collects the PushPlugIds already pushed for this alerter while any of its alert
                // records is Alerting. Each external plugin is therefore sent at most once per
                // open alerting episode.
                var pushIds = Query<AlertPushRecord>()
                   .Join<AlertManage>((rec, m) => rec.AlertManageId == m.Id)
                   .Join<SeveritySysPlug>((rec, sys) => rec.SeveritySysPlugId == sys.Id)
                   .Where((rec, m) => m.AlerterId == serverity.AlerterId && m.AlertState == AlertManageState.Alerting)
                   .Select<SeveritySysPlug, double>((rec, sys) => sys.PushPlugId).ToList();
                // Iterates the severity's external push entries in their stored order.
                foreach (var sysPlug in serverity.SystemPlugDetails)
                {
                    // Both conditions reduce to one rule: the plugin id is not among those already
                    // pushed.
                    if (!pushIds.IsNotEmpty() || !pushIds.Any(p => p == sysPlug.PushPlugId))
                    {
                        // GetAlertSysSender throws on a missing plugin instead of returning null.
                        // That call sits outside the try, so such an exception leaves this method.
                        var sender = GetAlertSysSender(sysPlug.PushPlugId);
                        if (sender != null)
                        {
                            alertDll.log.State = AlertState.Sending;
                            alertDll.AddLog("正在推送:{0};".L10nFormat(sysPlug.PushPlug.Name) + DateTime.Now.ToString());
                            try
                            {
                                ReceiveParam receiveParam = new ReceiveParam();
                                receiveParam.Level = serverity.SeverityLevel;
                                ISendParam sendParam = null;
                                //兼容并发场景
                                lock (g_locker)
                                {
                                    sendParam = sender.CreateSendParam(result, serverity.SeverityLevel, sysPlug);
                                }

                                sender.Send(sendParam);
                                // A record is kept only after a successful Send, storing the
                                // serialized send parameters. All records are saved together after
                                // the loop, even when the list is empty.
                                records.Add(new AlertPushRecord()
                                {
                                    AlertLevel = serverity.SeverityLevel,
                                    SendParam = JsonConvert.SerializeObject(sendParam),
                                    SeveritySysPlugId = sysPlug.Id
                                });
                                // The log level is set to this severity only after the external
                                // send succeeds.
                                alertDll.log.Level = serverity.SeverityLevel;
                                alertDll.log.State = AlertState.SendSuccess;
                                alertDll.AddLog("推送成功:{0};".L10nFormat(sysPlug.PushPlug.Name) + DateTime.Now.ToString());
                            }
                            catch (Exception ex)
                            {
                                // A failed external push is logged with the exception detail. The
                                // loop continues to the next plugin and writes no push record for
                                // this one.
                                alertDll.log.State = AlertState.SendFalse;
                                alertDll.log.EndTime = DateTime.Now;
                                alertDll.AddLog(ex.GetExceptionDetail());
                            }
                        }
                    }
                }
                //保存预警外部推送记录
                AppRuntime.Service.Resolve<AlertManageController>().SaveAlertPushRecords(serverity.AlerterId, records);
            }
        }

        /// <summary>
        /// 添加外部预警接收地址，外部预警接收地址不允许保存到数据库
        /// </summary>
        /// <param name="recesivers">接收地址</param>
        /// <returns></returns>
        public virtual EntityList<Employee> AddExternalReceivers(string recesivers)
        {
            // A null or whitespace string returns an empty list, so callers can add it without a
            // null check.
            EntityList<Employee> receivers = new EntityList<Employee>();
            if (string.IsNullOrWhiteSpace(recesivers))
            {
                return receivers;
            }

            // Splits on commas without trimming, so "a@x, b@y" keeps the leading space on the
            // second address.
            var mails = recesivers.Split(',');
            for (int i = 0; i < mails.Length; i++)
            {
                Employee employee = new Employee();
                // The codes and names are placeholders numbered by position, for example
                // ExternalReceiverCode0 for the first address.
                employee.Code = "ExternalReceiverCode" + i;
                employee.Name = "ExternalReceiverName" + i;
                employee.Email = mails[i];
                receivers.Add(employee);
            }
            return receivers;
        }



        /// <summary>
        /// This lock object belongs to the instance, so it serializes sends only within one
        /// controller instance.
        /// </summary>
        private object g_locker = new object();
    }



}
