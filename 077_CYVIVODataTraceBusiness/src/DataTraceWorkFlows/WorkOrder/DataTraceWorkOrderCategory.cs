/*
 * Registers a work-order tracing workflow category and its configuration entity, which holds a
 * single FlowNodeMode string as a managed property. The category constructor takes its name from
 * the static constant and attaches a fresh configuration. The configuration turns FlowNodeMode
 * into a one-field JSON object and into a labeled display string.
 */
using System;
using System.Linq;
using System.Text;
using CYVIVO.ObjectModel;
using CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys;
using CYVIVO.Domain;
using Newtonsoft.Json;

namespace CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder
{
    public class DataTraceWorkOrderCategory: WorkFlowCategoryBase
    {
        public static readonly string CategoryName = "工单追溯";

        public DataTraceWorkOrderCategory()
        {
            Name = CategoryName;
            Config = new DataTraceWorkOrderCategoryConfig();
        }
    }

    [Serializable]
    [RootEntity]
    [Label("PDCA工作流分类配置")]
    public class DataTraceWorkOrderCategoryConfig : WorkFlowCategoryConfigBase
    {
        [Label("流程节点模式")]
        public static readonly Property<string> FlowNodeModeProperty = P<DataTraceWorkOrderCategoryConfig>.Register(e => e.FlowNodeMode);
        public string FlowNodeMode
        {
            get { return GetProperty(FlowNodeModeProperty); }
            set { SetProperty(FlowNodeModeProperty, value); }
        }

        public override string ToConfigJson()
        {
            var dto = new
            {
                FlowNodeMode = FlowNodeMode,
            };
            // With FlowNodeMode "A" this yields {"FlowNodeMode":"A"}; with null, Newtonsoft's
            // default settings still write the field as {"FlowNodeMode":null}.
            var json = JsonConvert.SerializeObject(dto);
            return json;
        }

        public override string GetDisplayConfigStr()
        {
            StringBuilder s = new StringBuilder();
            // A null FlowNodeMode concatenates as empty, so the result is just the label followed
            // by ";".
            s.Append("流程节点模式：" + FlowNodeMode + ";");

            return s.ToString();
        }
    }
}
