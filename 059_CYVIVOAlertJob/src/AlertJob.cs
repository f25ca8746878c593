/*
 * Runs one configured alert as a scheduled job. The job framework passes an AlertJobParameter, and
 * the job reloads the referenced Alerter from the database and hands the alerter's code to
 * AlertController. It logs either success or the failure message. The parameter entity stores the
 * alerter as a nullable reference id, a validation rule makes that reference required, and both
 * the list and details views show only that reference.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Modules;
using System;
using System.Linq;
using System.Threading;
using CYVIVO.Alert;

namespace CYVIVO.Alert.Job
{
    [JobAttribute("通用自动预警任务", typeof(AlertJobParameter))]
    public class AlertJob : JobBase
    {
        protected override void ExecuteJob(object prarm)
        {
            //添加预警任务执行日志
            AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));

            // The "as" cast gives null when the argument is not an AlertJobParameter, so that case
            // falls into the "not set" branch instead of throwing.
            AlertJobParameter currPara = prarm as AlertJobParameter;
            try
            {
                if (currPara != null && currPara.Alerter != null)
                {


                    // Reloads the alerter by id rather than using the parameter's reference, so an
                    // alerter missing from the database is logged as not existing instead of
                    // executed.
                    var alerter = DB.Query<Alerter>().Where(p => p.Id == currPara.Alerter.Id).FirstOrDefault();
                    if (alerter == null)
                    {
                        AddLog("执行失败，错误信息：{0}".L10N().FormatArgs(
                                 "设置的预警配置不存在"
                                ));
                        return;
                    }
                    AppRuntime.Service.Resolve<AlertController>().ExecuteAlert(alerter.Code);
                    // The logged code comes from the parameter's reference, not from the reloaded
                    // alerter.
                    AddLog("[{0}]预警成功执行".L10N().FormatArgs(currPara.Alerter.Code));

                }
                else
                {


                    AddLog("执行失败，错误信息：{0}".L10N().FormatArgs(
                            "没设置预警配置"
                           ));

                }

            }
            catch (Exception ex)
            {
                // Any exception, including one from ExecuteAlert, is logged and swallowed, so the
                // job ends without rethrowing.
                AddLog("执行失败，错误信息：{0}".L10N().FormatArgs(ex.Message));
            }
            finally
            {
                System.Threading.Thread.Sleep(10);
            }

        }
    }


    [RootEntity, Label("通用自动预警参数配置")]
    [Serializable]
    public class AlertJobParameter : JobParameter
    {
        [Label("预警配置")]
        public static readonly IRefIdProperty AlerterIdProperty = P<AlertJobParameter>.RegisterRefId<double>(e => e.AlerterId, ReferenceType.None);
        /// <summary>
        /// The id is registered as double, and a null value means no alerter is chosen.
        /// </summary>
        public double? AlerterId
        {
            get { return (double?)this.GetRefNullableId(AlerterIdProperty); }
            set { this.SetRefNullableId(AlerterIdProperty, value); }
        }
        /// <summary>
        /// Registered against AlerterIdProperty, which holds the id behind this reference.
        /// </summary>
        public static readonly RefEntityProperty<Alerter> AlerterProperty = P<AlertJobParameter>.RegisterRef<Alerter>(e => e.Alerter, AlerterIdProperty);
        public Alerter Alerter
        {
            get { return this.GetRefEntity<Alerter>(AlerterProperty); }
            set { this.SetRefEntity(AlerterProperty, value); }
        }
    }

    #region 预警配置
    internal class AlertJobParameterConfig : EntityConfig<AlertJobParameter>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {

            base.AddValidations(rules);

            // The rule is on the entity reference, so a parameter without an alerter fails
            // validation with a localized message.
            rules.AddRule(AlertJobParameter.AlerterProperty, new RequiredRule
            {
                MessageBuilder = (o) => "预警配置不能为空".L10N()
            }); 
        }
    }
    #endregion

    public class AlertJobParameterViewConfig : WebViewConfig<AlertJobParameter>
    {
        protected override void ConfigView()
        {
            using (View.OrderProperties(1))
            {
                View.Property(p => p.Alerter).Show();
            }
        }
        protected override void ConfigDetailsView()
        {
            using (View.OrderProperties(1))
            {
                View.Property(p => p.Alerter).Show();
            }
        }
    }
}
