/*
 * Reads and updates FMEA element stage plans through FmeaElementStagePlanDao, generates one code
 * from the numbering rule configured for FmeaRangePlan, and sends task notices to a stage plan's
 * members. SendFmeaTaskNotice reads the sender config. Inside a delegate handed to
 * AsyncHelper.InvokeSafe, it loads the stage plan with GetFmeaElementStagePlan, resolves the
 * plan's member ids to employees and sends one message per employee. The local pusher object is
 * changed on every pass of that loop: SetReceiver replaces its receiver list and its message
 * template is overwritten. Both steps must stay ahead of each Send call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Sender;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.FmeaRangePlans.Configs;
using CYVIVO.FMEA.Standards;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Threading;
using Newtonsoft.Json;

namespace CYVIVO.FMEA.FmeaRangePlans
{
    public class FmeaElementStagePlanService : DomainService
    {
        /// <summary>
        /// Used only by GetNoConfig, to turn the configured barcode rule into a code.
        /// </summary>
        private readonly NumberRuleController _numberRuleController;
        /// <summary>
        /// Turns a stage plan's member ids into employee records for SendFmeaTaskNotice.
        /// </summary>
        private readonly EmployeeController _employeeController;


        /// <summary>
        /// Every stage plan read and status write in this class goes through this DAO, and the
        /// service adds no filtering of its own.
        /// </summary>
        private readonly FmeaElementStagePlanDao _fmeaElementStagePlanDao;

        public FmeaElementStagePlanService(FmeaElementStagePlanDao fmeaElementStagePlanDao, NumberRuleController numberRuleController, EmployeeController employeeController)
        {
            _fmeaElementStagePlanDao = fmeaElementStagePlanDao;
            _numberRuleController = numberRuleController;
            _employeeController = employeeController;
        }

        /// <summary>
        /// 更新阶段状态
        /// </summary>
        /// <param name="fmeaElementStagePlanId"></param>
        /// <param name="fmeaStageStatus"></param>
        public virtual void UpdateFmeaStageStatus(double fmeaElementStagePlanId, FmeaStageStatus fmeaStageStatus)
        {
            _fmeaElementStagePlanDao.UpdateFmeaStageStatus(fmeaElementStagePlanId, fmeaStageStatus);
        }

        /// <summary>
        /// 获取FMEA阶段计划
        /// </summary>
        /// <param name="fmeaElementId"></param>
        /// <param name="fmeaStage"></param>
        /// <returns></returns>
        public virtual FmeaElementStagePlan GetFmeaElementStagePlan(double fmeaElementId, FMEAStage fmeaStage)
        {
            return _fmeaElementStagePlanDao.GetFmeaElementStagePlan(fmeaElementId, fmeaStage);
        }

        /// <summary>
        /// 获取FMEA阶段计划集合
        /// </summary>
        /// <param name="fmeaElementIds"></param>
        /// <param name="fmeaStage"></param>
        /// <returns></returns>
        public virtual EntityList<FmeaElementStagePlan> GetFmeaElementStagePlanByFmeaElementIds(List<double> fmeaElementIds, FMEAStage fmeaStage)
        {
            return _fmeaElementStagePlanDao.GetFmeaElementStagePlanByFmeaElementIds(fmeaElementIds,fmeaStage);
        }

        /// <summary>
        /// 未配置编码规则时提示
        /// </summary>
        /// <returns></returns>
        public virtual string GetNoConfig()
        {
            // NoConfig paired with FmeaRangePlan is the config registered by the EntityWithConfig
            // attribute on FmeaRangePlan, so this reads that entity's code rule settings.
            var config = ConfigService.GetConfig(new NoConfig(), typeof(FmeaRangePlan));
            // A missing config and a config without BacodeRule are both rejected before the number
            // rule generator is called.
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到聚焦元素编码生成规则,请检查规则配置".L10N());
            // Requests a single segment from the rule. FirstOrDefault yields null if the generator
            // returns none, so callers must allow a null result.
            return _numberRuleController.GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 发送FMEA任务通知
        /// </summary>
        /// <param name="element"></param>
        /// <param name="fmeaStage"></param>
        public virtual void SendFmeaTaskNotice(FmeaElement element, FMEAStage fmeaStage)
        {
            // Read once before the delegate below is built, and captured by it.
            var config = ConfigService.GetConfig(new FmeaRangePlanSenderConfig(),typeof(FmeaRangePlan));
            //配置对应的机器人
            if (config.PusherId.HasValue)
            {
                AsyncHelper.InvokeSafe(() =>
                            {
                                try
                                {
                                    var pusher = config.Pusher;
                                    // The stage plan is looked up inside the delegate, so the
                                    // members notified are the ones stored at the time the
                                    // delegate runs.
                                    var elementStagePlan = GetFmeaElementStagePlan(element.Id, fmeaStage);
                                    // A missing plan or an empty JoinMemberIds ends the delegate
                                    // quietly, with no notice and no exception.
                                    if (elementStagePlan == null || elementStagePlan.JoinMemberIds.IsNullOrEmpty()) return;
                                    //成员
                                    var memberIds = elementStagePlan.JoinMemberIds.ToIdList();
                                    // If JoinMemberIds was not empty yet yields no ids, this
                                    // throws, and the catch below rewraps the error as a
                                    // PlatformException.
                                    if (memberIds.IsNullOrEmpty()) throw new ValidationException("成员不能为空。".L10N());
                                    var memberList = _employeeController.GetEmployeeByIds(memberIds);
                                    var fmeaPlan = element.FmeaRangePlan;
                                    // Each employee gets a separate message in the order
                                    // GetEmployeeByIds returns them. The first failure ends the
                                    // loop, so later employees get nothing.
                                    foreach (var employee in memberList)
                                    {
                                        // Must come before Send: it clears the previous employee's
                                        // receiver, so each message reaches only the current one.
                                        SetReceiver(pusher, employee);
                                        var msg = new StringBuilder();
                                        // Each label is localized first and "<br/>" is appended
                                        // afterwards, so the translated text carries the {0}
                                        // placeholder and lines are separated by HTML breaks.
                                        msg.AppendFormat("{0},你好! ".L10N() + $"<br/>", employee.Name);
                                        msg.Append("你有一个FMEA任务待处理！<br/>".L10N());
                                        msg.AppendFormat("产品编码：{0}".L10N() + $"<br/>", fmeaPlan?.Item?.Code);
                                        msg.AppendFormat("产品名称：{0}".L10N() + $"<br/>", fmeaPlan?.Item?.Name);
                                        msg.AppendFormat("聚焦元素：{0}".L10N() + $"<br/>", element?.Name);
                                        msg.AppendFormat("FMEA阶段：{0}".L10N() + $"<br/>", fmeaStage.ToLabel());
                                        // A missing plan time prints the label with an empty
                                        // value. A set time prints only the date in yyyy-MM-dd
                                        // form, dropping the time of day.
                                        msg.AppendFormat("阶段计划开始时间：{0}".L10N() + $"<br/>", element?.ElementPlanBeginTime.HasValue == true ? element?.ElementPlanBeginTime.Value.ToString("yyyy-MM-dd") : "");
                                        msg.AppendFormat("阶段计划结束时间：{0}".L10N() + $"<br/>", element?.ElementPlanEndTime.HasValue == true ? element?.ElementPlanEndTime.Value.ToString("yyyy-MM-dd") : "");
                                        msg.Append("请及时处理！<br/>".L10N());
                                        msg.Append("谢谢!".L10N());
                                        // Serialized as JSON with articleTitle and articleContent
                                        // keys. Unlike the body lines, the title is not passed
                                        // through L10N.
                                        var body = new
                                        {
                                            articleTitle = "FMEA任务通知",
                                            articleContent = msg.ToString()
                                        };
                                        var msgTemplate = JsonConvert.SerializeObject(body);
                                        // Overwrites the template left by the previous employee's
                                        // message.
                                        pusher.MessageTemplate = msgTemplate;
                                        // PushPlugController is resolved from AppRuntime on every
                                        // iteration.
                                        AppRuntime.Service.Resolve<PushPlugController>().Send(config.Pusher);
                                    }
                                }
                                catch (System.Exception exe)
                                {
                                    // Any failure in lookup, validation or sending is rewrapped
                                    // with the inner message text, and the original exception is
                                    // kept as the inner exception.
                                    throw new PlatformException("发送通知失败。请检查推送方式配置。错误原因:{0}".L10nFormat(new object[1]
                                        {
                                        exe.GetExceptionMessage()
                                        }), exe);
                                }
                            }, null);
            }
        }

        /// <summary>
        /// 设置接收者
        /// </summary>
        /// <param name="pusher"></param>
        /// <param name="employee"></param>
        private void SetReceiver(Pusher pusher, Employee employee)
        {
            // A null employee returns here and leaves the receiver list as it was.
            if (employee == null) return;
            // Clearing first keeps exactly one receiver on the pusher.
            pusher.ReceiverList.Clear();
            var receiver = new Receiver();
            receiver.ReceiverName =  employee.Name;
            receiver.ReceiverId =  employee.Id;
            receiver.ReceiverType = ReceiverType.User;
            // The receiver links back to its pusher both by id and by object reference.
            receiver.PusherId = pusher.Id;
            receiver.Pusher = pusher;
            pusher.ReceiverList.Add(receiver);
        }
    }
}
