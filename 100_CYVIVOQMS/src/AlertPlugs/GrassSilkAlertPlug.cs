/*
 * Alert plug that lists grass-silk quality exception records for the configured state and turns
 * each one into a text alert. Run delegates to GetAlertResultsList. That method reads the state
 * text from the GrassSilkAlertPlugConfig in the alert context, fetches matching records from
 * GrassSilkController and builds one StringAlertResult per record. The config stores its single
 * StateText field as JSON and reads it back through Initialize and ToString.
 */
using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.QualityExceptions.GrassSilks;
using CYVIVO.QMS.Senders;
using CYVIVO.Services;
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace CYVIVO.QMS.AlertPlugs
{
    //质量异常清单
    [Serializable]
    [RootEntity]
    [Alert("草丝质量异常清单提醒", typeof(GrassSilkAlertPlugConfig), typeof(StringAlertResult), "草丝质量异常清单提醒")]
    public class GrassSilkAlertPlug : AlertBase
    {
        public override AlertResultBase Run()
        {
            var result = GetAlertResultsList();
            return result;
        }

        /// <summary>
        /// 计算数据
        /// </summary>
        /// <returns></returns>
        public AlertResultListBase GetAlertResultsList()
        {
            GrassSilkAlertPlugConfig config = Context.Config as GrassSilkAlertPlugConfig;

            // When the query finds no records, the result is an empty list rather than null.
            OrderListAlertResult sendResult = new OrderListAlertResult();

            // The configured state text is passed as-is to the controller, which decides what
            // records it matches.
            var list = AppRuntime.Service.Resolve<GrassSilkController>().GetGrassSilkAlert(config.StateText);

            foreach (GrassSilk grassSilk in list)
            {
                StringAlertResult result = new StringAlertResult();

                StringBuilder sb = new StringBuilder();
                sb.Append($"消息类型：草丝质量异常清单超时未处理预警\n");
                sb.Append($"单号：{grassSilk.No}\n");
                sb.Append($"合同号：{grassSilk.ContractNo}\n");
                sb.Append($"生产通知单：{grassSilk.ProductionNoteNo}\n");
                sb.Append($"客户名称：{grassSilk.CustomerName}\n");
                // Item and Process may be null; the null-conditional leaves that line's value
                // blank instead of throwing.
                sb.Append($"产品名称：{grassSilk.Item?.Name}\n");
                sb.Append($"工序：{grassSilk.Process?.Name}\n");
                sb.Append($"机台：{grassSilk.MachineName}\n");
                sb.Append($"请尽快处理！\n");

                result.Message = sb.ToString();
                // Value is the record's age in minutes at run time; a record created at 08:00 and
                // checked at 09:30 gives 90.
                result.Value = (decimal?)(DateTime.Now - grassSilk.CreateDate).TotalMinutes;
                sendResult.ResultList.Add(result);
            }
            return sendResult;
        }
    }

    /// <summary>
    /// 配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("草丝质量异常清单提醒")]
    public class GrassSilkAlertPlugConfig : AlertConfig
    {
        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<string> StateTextProperty = P<GrassSilkAlertPlugConfig>.Register(e => e.StateText);
        public string StateText
        {
            get { return this.GetProperty(StateTextProperty); }
            set { this.SetProperty(StateTextProperty, value); }
        }

        public override void Initialize(string value)
        {
            // A blank value keeps the current StateText rather than deserializing.
            if (value.IsNullOrWhiteSpace()) return;

            var info = JsonConvert.DeserializeObject<GrassSilkAlertPlugConfig>(value);
            this.StateText = info.StateText;
        }

        /// <summary>
        /// Serializes only StateText, for example {"StateText":"A"}, which is the shape Initialize
        /// reads back.
        /// </summary>
        public override string ToString()
        {
            var d = new
            {
                StateText = this.StateText
            };
            return Newtonsoft.Json.JsonConvert.SerializeObject(d);
        }

    }
}
