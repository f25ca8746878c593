/*
 * Print source for stability-test records that adds two signature columns to each detail row.
 * GetPropertys appends the column names only for the detail type. ConverterData appends the
 * matching image data URIs after the base row text in the same order, so headers and values line
 * up.
 */
using CYVIVO.Common.Prints;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.Domain;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace CYVIVO.DataTrace.Business.DataTraceAgeingRecords
{
    /// <summary>
    /// 追溯-稳定性测试记录打印类
    /// </summary>
    [DisplayName("追溯-稳定性测试记录打印")]
    public class DataTraceAgeingRecordPrintable : BillPrintable<DataTraceAgeingRecord>
    {
        #region Override


        /// <summary>
        /// 拿到属性列表
        /// </summary>
        /// <param name="type">类型：RD20221207</param>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(System.Type type = null)
        {
            var propertys = base.GetPropertys(type).ToList();
            if (type == typeof(DataTraceAgeingRecordDetail))
            {
                // These names must stay in the same order as the two values appended in
                // ConverterData.
                propertys.Add("操作员签名");
                propertys.Add("检验员签名");
            }

            return propertys;
        }

        /// <summary>
        /// 需要用自己的明细数据赋值
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            StringBuilder stDataBuilder = new StringBuilder(base.ConverterData(data));

            if (data is DataTraceAgeingRecordDetail savings)
            {
                #region 赋值的值

                // 操作员签名
                string OperatorSignImg = ServiceResolver.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(savings.OperatorId);
                // The operator's own signature. An empty result still adds a separator, so later
                // columns keep their position.
                stDataBuilder.Append($"{OperatorSignImg}{Separator}");

                // 检验员签名
                string InspectorSignImg = ServiceResolver.Resolve<DataTraceBusinessController>().GetSignImg<DataTraceAgeingRecord>(savings.AgeingRecord.TraceMainDataId);
                // This image comes from the trace record's auditor for the ageing-record type, not
                // from the row's InspectorId.
                stDataBuilder.Append($"{InspectorSignImg}{Separator}");

                #endregion
            }


            return stDataBuilder.ToString();
        }

        #endregion
    }

}
