/*
 * Runs the lifecycle of AlertManage records for an Alerter. SyncAlertManage opens a record the
 * first time an alerter fires; after that it appends AlertRecord entries and raises the level.
 * SaveAlertPushRecords attaches push records to the open record. ManualCancleAlert and
 * CloseAlertManageAuto close it, and the automatic path also calls onAutoCancel on each push
 * sender. Every method finds the open record through GetActiveAlertManage, keyed on AlerterId and
 * the Alerting state, and saves changes by saving the AlertManage aggregate.
 */
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Common.Alert;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Sender.SystemSender;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Alert.AlertManages
{
    /// <summary>
    /// 预警管理控制器
    /// </summary>
    public class AlertManageController : DomainController
    {
        /// <summary>
        /// 保存预警数据
        /// 流程
        /// 1、检查预警管理对象是否存在，如果不存在，创建一个新的对象
        /// 2、检查预警级别是否存在，如果存在，检查预警级别是否发生变化，如果发生变化，创建一个新的预警明细对象，更新预警管理对象
        /// 3、如果等级更高，更新预警管理对象，添加预警操作草稿
        /// 4、如果等级更低，添加预警操作草稿
        /// </summary>
        /// <param name="alerter"></param>
        /// <param name="serverity"></param>
        /// <param name="result"></param>
        public virtual bool SyncAlertManage(Alerter alerter, Severity serverity, AlertResultBase result)
        {
            // alerter and serverity are required; result may be null, and CreateNewAlertRecord
            // then stores a null AlertValue.
            if (null == alerter)
            {
                throw new ArgumentNullException(nameof(alerter));
            }
            if (null == serverity)
            {
                throw new ArgumentNullException(nameof(serverity));
            }
            var entity = GetActiveAlertManage(alerter.Id);

            // One timestamp is shared by the record and its new AlertRecord, so on creation
            // FirstAlertTime, LastAlertTime and AlertTime are equal.
            DateTime curTime = DateTime.Now;
            // There are four outcomes. With no open record, one is created (true). A higher level
            // raises AlertLevel (true). A lower level only logs a detail (false). An equal level
            // saves nothing (false). Levels compare by enum order; an open record above the
            // incoming level gains an AlertRecord but keeps its AlertLevel and LastAlertTime.
            if (null == entity)
            {
                //创建预警记录
                var newAlertManage = new AlertManage()
                {
                    AlerterId = alerter.Id,
                    Code = GetNewAlertManageCode(),
                    AlerterPlugId = alerter.AlertPlugId,
                    AlertState = AlertManageState.Alerting,
                    AlertLevel = serverity.SeverityLevel,
                    FirstAlertTime = curTime,
                    LastAlertTime = curTime
                };
                // Assigns the Id before the first AlertRecord is attached and the aggregate is
                // saved.
                newAlertManage.GenerateId();
                newAlertManage.Details.Add(CreateNewAlertRecord(serverity, result, curTime));
                RepositoryFactory.Save(newAlertManage);
                return true;
            }
            //如果警告更严重大于当前等级，修改最近预警时间
            else if (serverity.SeverityLevel > entity.AlertLevel)
            {
                // Only this branch moves LastAlertTime forward, which keeps AlertLevel at the
                // highest level seen.
                entity.AlertLevel = serverity.SeverityLevel;
                entity.LastAlertTime = curTime;
                entity.Details.Add(CreateNewAlertRecord(serverity, result, curTime));
                RepositoryFactory.Save(entity);
                return true;
            }
            //如果警告更轻，不修改最近预警时间
            else if (serverity.SeverityLevel < entity.AlertLevel)
            {
                // The lower reading goes into the history, but the record's level and times stay
                // as they were.
                entity.Details.Add(CreateNewAlertRecord(serverity, result, curTime));
                RepositoryFactory.Save(entity);
                return false;
            }
            //如果警告相同，不修改最近预警时间
            else
            {
                // Readings at the current level add no AlertRecord, so a steady alert does not
                // grow the history.
                return false;
            }
        }

        /// <summary>
        /// Closes a record on user request. It throws ValidationException if the id finds nothing
        /// or the record is already Closed, so a second cancel cannot overwrite the first operator
        /// and reason. Unlike CloseAlertManageAuto, it adds no AlertRecord and notifies no push
        /// senders.
        /// </summary>
        public virtual void ManualCancleAlert(double alertManageId, string reason)
        {
            AlertManage entity = RF.GetById<AlertManage>(alertManageId);
            if (null == entity)
            {
                throw new ValidationException("预警管理不存在.".L10N());
            }
            if (entity.AlertState == AlertManageState.Closed)
            {
                throw new ValidationException("预警管理已被其它人解除，不可重复解除".L10N());
            }
            entity.AlertState = AlertManageState.Closed;
            entity.CancelReason = reason;
            entity.CancelAlertTime = DateTime.Now;
            entity.CancelOperatorId = AppRuntime.IdentityId;
            entity.Description = "手工解除".L10N();
            RepositoryFactory.Save(entity);
        }

        /// <summary>
        /// Builds an unsaved history entry; the caller attaches it to Details and saves the parent.
        /// </summary>
        private AlertRecord CreateNewAlertRecord(Severity serverity, AlertResultBase result, DateTime curTime)
        {
            var alertDetial = new AlertRecord()
            {
                AlertLevel = serverity.SeverityLevel,
                AlertValue = result?.Value,
                AlertTime = curTime
            };
            return alertDetial;
        }

        /// <summary>
        /// 产生新的预警管理的单据
        /// </summary>
        /// <returns></returns>
        private string GetNewAlertManageCode()
        {
            // Looks up the code-rule config for AlertManage under NoConfig. Without a config or
            // its BacodeRule no code can be generated, so record creation stops with a
            // ValidationException.
            var config = ConfigService.GetConfig(new NoConfig(), typeof(AlertManage));
            if (null == config || null == config.BacodeRule)
            {
                throw new ValidationException("未找到预警管理编码生成规则,请检查规则配置".L10N());
            }
            // Requests a segment of one code from the number rule and takes the first; an empty
            // segment yields null.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 获取进行中的预警管理
        /// </summary>
        /// <param name="alerterId"></param>
        /// <returns></returns>
        public virtual AlertManage GetActiveAlertManage(double alerterId)
        {
            // SyncAlertManage creates a new record only when this returns null.
            return Query<AlertManage>().Where(p => p.AlerterId == alerterId && p.AlertState == AlertManageState.Alerting).FirstOrDefault();
        }

        /// <summary>
        /// 关闭预警单据：
        /// 1、判断是否存在预警单据，换取预警数据
        /// 2、如果不存在预警数据，判定前置数据已经关闭
        /// 3、如果存在预警数据，关闭预警数据
        /// </summary>
        /// <param name="alerter"></param>
        /// <param name="serverity"></param>
        /// <param name="result"></param>
        public virtual void CloseAlertManageAuto(Alerter alerter, Severity serverity, AlertResultBase result)
        {
            // Returns without changes when the alerter has no open record, so calling this again
            // after closing does nothing. serverity and result may be null; the closing
            // AlertRecord then stores a null level or value.
            var entity = GetActiveAlertManage(alerter.Id);
            //如果不存在预警单据，不进行警告操作
            if (null == entity)
            {
                return;
            }

            //如果存在预警记录
            entity.AlertState = AlertManageState.Closed;
            entity.CancelAlertTime = DateTime.Now;
            entity.CancelOperatorId = AppRuntime.IdentityId;
            entity.CancelReason = "系统自动解除".L10N();
            entity.Description = "自动解除".L10N();
            entity.Details.Add(new AlertRecord()
            {
                AlertLevel = serverity?.SeverityLevel,
                AlertValue = result?.Value,
                AlertTime = DateTime.Now,
                Remark = "预警解除".L10N()
            });
            // The closed state is saved before any push sender is notified.
            RepositoryFactory.Save(entity);
            //预警关闭后调用推送关闭方法
            EntityList<AlertPushRecord> pushRecords = GetPushRecords(entity.Id);
            // Each push record is replayed: its SeveritySysPlug.PushPlugId picks a sender from
            // AlertController, and the stored SendParam is passed to onAutoCancel. Records whose
            // sender resolves to null are skipped.
            if (pushRecords.IsNotEmpty())
            {
                foreach (var record in pushRecords)
                {
                    var send = AppRuntime.Service.Resolve<AlertController>().GetAlertSysSender(record.SeveritySysPlug.PushPlugId);
                    if (null != send)
                    {
                        var param = record.SendParam;
                        send.onAutoCancel(param);
                    }
                }
            }
        }

        /// <summary>
        /// Eager-loads SeveritySysPlug because the close loop reads its PushPlugId for every
        /// record.
        /// </summary>
        private EntityList<AlertPushRecord> GetPushRecords(double alertManageId)
        {
            return Query<AlertPushRecord>().Where(p => p.AlertManageId == alertManageId)
                                           .ToList(null, new EagerLoadOptions().LoadWith(AlertPushRecord.SeveritySysPlugProperty));
        }

        /// <summary>
        /// 保存预警推送记录
        /// </summary>
        /// <param name="alerterId"></param>
        /// <param name="pushRecords"></param>
        public virtual void SaveAlertPushRecords(double alerterId, List<AlertPushRecord> pushRecords)
        {
            // Attaches the records to the alerter's current open AlertManage; with no open record,
            // or a null or empty list, nothing is saved.
            var alertManage = GetActiveAlertManage(alerterId);
            if (null == alertManage || pushRecords.IsNullOrEmpty())
            {
                return;
            }
            alertManage.AlertPushRecordList.AddRange(pushRecords);
            RepositoryFactory.Save(alertManage);
        }

        /// <summary>
        /// 是否存在最近的预警管理对象
        /// </summary>
        /// <param name="alerterId"></param>
        /// <param name="alertRestoreTime"></param>
        /// <returns></returns>
        public virtual bool ExistRecentAlertManage(double alerterId, int alertRestoreTime)
        {
            var query = Query<AlertManage>();
            // The cutoff is database time minus alertRestoreTime minutes; for example, 30 with a
            // database time of 10:00 gives 09:30, and the predicate then asks for cancel times
            // after 09:30.
            var findTime = RepositoryFactory.Find<AlertManage>().GetDbTime().AddMinutes(-1 * alertRestoreTime);
            query.Where(p => p.AlerterId == alerterId && p.CancelAlertTime > findTime);
            return query.Count() > 0;
        }
    }
}
