/*
 * Alert plug that lists lawn quality exception lines for the configured state and turns each one
 * into a text alert. Run delegates to GetAlertResultsList. That method reads the state text from
 * the LawnAlertPlugConfig in the alert context, fetches matching LawnDetail rows from
 * LawnController and builds one StringAlertResult per row from the line and its parent Lawn. The
 * config stores its single StateText field as JSON and reads it back through Initialize and
 * ToString.
 */
using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.QualityExceptions.Lawns;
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
    [Alert("草坪质量异常清单提醒", typeof(LawnAlertPlugConfig), typeof(StringAlertResult), "草坪质量异常清单提醒")]
    public class LawnAlertPlug : AlertBase
    {
        public override AlertResultBase Run()
        {
            var result = GetAlertResultsList();

            return result;
        }

        /// <summary>
        /// 报警数据
        /// </summary>
        /// <returns></returns>
        public AlertResultListBase GetAlertResultsList()
        {
            LawnAlertPlugConfig config = Context.Config as LawnAlertPlugConfig;

            // When the query finds no rows, the result is an empty list rather than null.
            OrderListAlertResult sendResult = new OrderListAlertResult();

            var list = AppRuntime.Service.Resolve<LawnController>().GetLawnAlert(config.StateText);

            foreach (LawnDetail lawnDetail in list)
            {
                StringAlertResult result = new StringAlertResult();

                StringBuilder sb = new StringBuilder();
                sb.Append($"消息类型：草坪质量异常清单超时未处理预警\n");
                // Lawn is dereferenced directly, while ProductionNote and Item use ?. and print
                // blank when missing.
                sb.Append($"单号：{lawnDetail.Lawn.No}\n");
                sb.Append($"合同号：{lawnDetail.Lawn.ProductionNote?.ContractNo}\n");
                sb.Append($"生产通知单：{lawnDetail.Lawn.ProductionNote?.No}\n");
                sb.Append($"客户名称：{lawnDetail.Lawn.ProductionNote?.CustShortName}\n");
                sb.Append($"产品名称：{lawnDetail.Item?.Name}\n");
                sb.Append($"机台：{lawnDetail.MachineName}\n");
                sb.Append($"卷号：{lawnDetail.VolumeNoSortie}\n");
                // The source is printed as the Label text of its LawmSource value rather than the
                // member name.
                sb.Append($"来源：{lawnDetail.Lawn.LawmSource.ToLabel()}\n");
                sb.Append($"请尽快处理！\n");
                result.Message = sb.ToString();
                // Value is the line's age in minutes at run time; a line created at 08:00 and
                // checked at 09:30 gives 90.
                result.Value = (decimal?)(DateTime.Now - lawnDetail.CreateDate).TotalMinutes;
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
    [Label("草坪质量异常清单提醒")]
    public class LawnAlertPlugConfig : AlertConfig
    {
        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<string> StateTextProperty = P<LawnAlertPlugConfig>.Register(e => e.StateText);
        public string StateText
        {
            get { return this.GetProperty(StateTextProperty); }
            set { this.SetProperty(StateTextProperty, value); }
        }

        public override void Initialize(string value)
        {
            // A blank value keeps the current StateText rather than deserializing.
            if (value.IsNullOrWhiteSpace()) return;

            var info = JsonConvert.DeserializeObject<LawnAlertPlugConfig>(value);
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
