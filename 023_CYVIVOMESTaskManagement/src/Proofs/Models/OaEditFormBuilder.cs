using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYVIVO.MES.TaskManagement.Proofs.Models
{
    /// <summary>
    /// 编辑表单参数类
    /// </summary>
    public class OaEditFormBuilder: RequestOaBuilder
    {
        /// <summary>
        /// 表单参数
        /// </summary>
        public FormValues FormValues { get; set; }

        /// <summary>
        /// 添加表单参数到URL中
        /// </summary>
        public override string BuildUrl(string baseUrl)
        {
            // 将 FormValues 序列化为 JSON 字符串
            string jsonString = JsonSerializer.Serialize(this.FormValues, new JsonSerializerOptions
            {
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
            });

            // 对 JSON 字符串进行转义处理
            string escapedJsonString = Uri.EscapeDataString(jsonString);

            // 构建 URL
            return baseUrl + $"?docSubject={Uri.EscapeDataString(DocSubject)}&fdId={FdId}&fdTemplateId={FdTemplateId}&formValues={escapedJsonString}";
        }

    }

    /// <summary>
    /// 表单参数
    /// </summary>
    public class FormValues
    {
        /// <summary>
        /// 工序引擎床次
        /// </summary>
        [JsonPropertyName("prd_detail_table.process_engine_bed")]
        public string ProcessEngineBed { get; set; }

        /// <summary>
        /// 型号/产品
        /// </summary>
        [JsonPropertyName("prd_detail_table.materal_name_model")]
        public string MaterialNameModel { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        [JsonPropertyName("prd_detail_table.adjustable_person")]
        public string AdjustablePerson { get; set; }

        /// <summary>
        /// 调机时间
        /// </summary>
        /// <example> 7.2月 </example>
        [JsonPropertyName("prd_detail_table.adjustable_time")]
        public string AdjustableTime { get; set; }

        /// <summary>
        /// 后段后加工工时
        /// </summary>
        [JsonPropertyName("prd_detail_table.single_process_time")]
        public string SingleProcessTime { get; set; }

        /// <summary>
        /// 图纸数量增加(方)
        /// </summary>
        [JsonPropertyName("prd_detail_table.drawing_quantity_add")]
        public string DrawingQuantityAdd { get; set; }

        /// <summary>
        /// 实际加工数量
        /// </summary>
        /// <example> 100 个 </example>
        [JsonPropertyName("prd_detail_table.actual_process_quantity")]
        public int ActualProcessQuantity { get; set; }

        /// <summary>
        /// 到货日期
        /// </summary>
        [JsonPropertyName("prd_detail_table.remark")]
        public string Remark { get; set; }


        ////////////////////////////////////////
        ///////////  以下为附加信息

        /// <summary>
        /// 加工总工时
        /// </summary>
        [JsonPropertyName("prd_detail_table.total_process_time")]
        public string TotalProcessTime { get; set; }

        /// <summary>
        /// 奖罚总金额
        /// </summary>
        [JsonPropertyName("prd_detail_table.final_grant_money")]
        public double FinalGrantMoney { get; set; }

        /// <summary>
        /// 综合评分
        /// </summary>
        [JsonPropertyName("prd_detail_table.assessment_score")]
        public double? AssessmentScore { get; set; }

        /// <summary>
        /// 评分评语
        /// </summary>
        [JsonPropertyName("prd_detail_table.assessment_reason")]
        public string AssessmentReason { get; set; }
    }
}
