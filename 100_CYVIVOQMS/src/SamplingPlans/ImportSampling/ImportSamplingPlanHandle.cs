/*
 * Imports sampling plan rows from a table into three nested record levels: SamplingPlan,
 * SamplingAql beneath it, and SamplingValue beneath that. CreaetColumnValid registers a validator
 * per column. ValidStandardType and ValidStringency pass their lookup dictionaries by ref to
 * BussinessDataValid, and ValidSamplingMode builds its own on first use. The processing methods
 * index these dictionaries, so they stay null until validation has run on this instance.
 * ProcessBusinessDataHandle groups rows into plans and hands each group to ProcessDetailData,
 * which groups again into AQL records and passes rows to ProcessDeepDetailData. Save failures are
 * written into the affected rows' message column instead of being thrown.
 */
using System.Linq;
using CYVIVO.Common.ImportHelper;
using System.Collections.Generic;
using System.Data;
using System;
using CYVIVO.Common;
using CYVIVO.QMS.ImportInspection;
using CYVIVO.Services;
using CYVIVO.Domain;

namespace CYVIVO.QMS.SamplingPlans.ImportSampling
{
    /// <summary>
    /// The lookup dictionaries are instance state, so processing must run on the same instance
    /// whose validators filled them.
    /// </summary>
    [CYVIVO.Services.ServiceAttribute(FallbackType = typeof(ImportSamplingPlanHandle),
        ServiceLifeStyle = CYVIVO.Services.ServiceLifeStyle.Instance)]
    public class ImportSamplingPlanHandle : IDisposable, IBusinessImport
    {

        /// <summary>
        /// Maps standard type text to its id; ProcessBusinessDataHandle indexes it directly, so a
        /// text that is missing throws KeyNotFoundException.
        /// </summary>
        Dictionary<string, double> dicStandardTypeDic;
        /// <summary>
        /// Maps stringency text to a boxed enum value, which ProcessDetailData casts to
        /// InspStringency.
        /// </summary>
        Dictionary<string, Enum> dicStringencyRange;

        /// <summary>
        /// 存放抽样方式枚举值的信息
        /// </summary>
        Dictionary<string, Enum> dicSamplingModeRange;

        /// <summary>
        /// Order matters: ColIndex returns a position in this list, and that position is used as
        /// the DataRow column index. The list must therefore match the column order of the imported
        /// table.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() { "标准类型",
                "检验水平",
                "检验严格度",
                "AQL",
                "抽样方式",
                "批量下限",
                "批量上限",
                "样本数",
                "AC",
                "RE"  };

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Rebuilds the validator map from scratch on each call and returns this for chaining. Only
        /// the DropBox columns carry a callback, and those callbacks are the ones that populate the
        /// lookup dictionaries.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
         
            ColumnValidList.Add("标准类型", new ValidColumn(ImportDataType.DropBox, true, ValidStandardType));
            ColumnValidList.Add("检验水平", new ValidColumn(ImportDataType.String, true, 40));
            ColumnValidList.Add("检验严格度", new ValidColumn(ImportDataType.DropBox, true, ValidStringency));

            ColumnValidList.Add("AQL", new ValidColumn(ImportDataType.Float, true));
            ColumnValidList.Add("抽样方式", new ValidColumn(ImportDataType.DropBox, true, ValidSamplingMode));
            ColumnValidList.Add("批量下限", new ValidColumn(ImportDataType.Float, true));
            ColumnValidList.Add("批量上限", new ValidColumn(ImportDataType.Float, true));
            ColumnValidList.Add("样本数", new ValidColumn(ImportDataType.Int, true));
            ColumnValidList.Add("AC", new ValidColumn(ImportDataType.Int, true));
            ColumnValidList.Add("RE", new ValidColumn(ImportDataType.Int, true));

            return this;
        }

        /// <summary>
        /// 业务数据验证
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            var mainData = from g in drs
                           group g by new
                           {
                               // Rows sharing the raw standard type and inspection level text form
                               // one plan. For example, ten rows with two distinct level codes
                               // under one standard type give two groups.
                               StandardType = g.Field<string>(ColIndex("标准类型")),
                               InspectionLevel = g.Field<string>(ColIndex("检验水平"))
                           }
                     into TempSamplingPlan
                           select new
                           {
                               StandardType = TempSamplingPlan.Key.StandardType,
                               InspectionLevel = TempSamplingPlan.Key.InspectionLevel,
                               DetailInfo = TempSamplingPlan
                           };

            var samplingPlanctrl = AppRuntime.Service.Resolve<SamplingPlanController>();
            foreach (var item in mainData)
            {
                var StandardType = dicStandardTypeDic[item.StandardType];

                // An existing plan for this level and standard type is reused, so only unknown
                // combinations create a new plan.
                var plan = samplingPlanctrl.GetSamplingPlan(item.InspectionLevel, StandardType);

                if (plan == null)
                {
                    plan = new SamplingPlan();

                    plan.Code = item.InspectionLevel;
                    plan.StandardTypeId = StandardType;
                    // The two sheet texts are concatenated with no separator.
                    plan.Description = item.StandardType + item.InspectionLevel;

                    try
                    {
                        RepositoryFactory.Save(plan);
                    }
                    catch (Exception ex)
                    {
                        // GetBaseException yields the innermost exception, so the row message
                        // shows the root cause rather than a wrapper.
                        var errorMsg = ex.GetBaseException()?.Message;

                        // Every row of the group receives the message, and ProcessDetailData is
                        // skipped for this group, so no child records are attempted under an
                        // unsaved plan.
                        item.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, errorMsg);
                        //若插入数据抛出异常,则进入下个循环中
                        continue;
                    }

                }

                // Runs for both found and newly saved plans; plan.Id becomes the parent key below,
                // which is why the save has to come first.
                ProcessDetailData(plan, item.DetailInfo.ToList());
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clears and releases the three lookup dictionaries whether or not disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (dicStandardTypeDic != null)
            {
                dicStandardTypeDic.Clear();
                dicStandardTypeDic = null;
            }
            if (dicStringencyRange != null)
            {
                dicStringencyRange.Clear();
                dicStringencyRange = null;
            }

            if (dicSamplingModeRange != null)
            {
                dicSamplingModeRange.Clear();
                dicSamplingModeRange = null;
            }
        }

        /// <summary>
        /// 处理抽样方式和抽样接收的记录
        /// </summary>
        /// <param name="mainData"></param>
        /// <param name="detailRows"></param>
        private void ProcessDetailData(SamplingPlan mainData, List<DataRow> detailRows)
        {
            // Within one plan, rows sharing stringency, AQL text and sampling mode become one
            // SamplingAql.
            var mainData1 = from dr in detailRows
                            group dr by new
                            {
                                Stringency = dr.Field<string>(ColIndex("检验严格度")),
                                Aql = dr.Field<string>(ColIndex("AQL")),
                                SamplingMode = dr.Field<string>(ColIndex("抽样方式"))
                            }
                      into tempSamplingAQL
                            select new
                            {
                                // Grouping uses the AQL text and converts it to decimal only
                                // afterwards, so "0.65" and "0.650" form separate groups even
                                // though they give the same number.
                                Stringency = tempSamplingAQL.Key.Stringency,
                                Aql = Convert.ToDecimal(tempSamplingAQL.Key.Aql),
                                SamplingMode = tempSamplingAQL.Key.SamplingMode,
                                DetailInfo = tempSamplingAQL
                            };

            var samplingPlanctrl = AppRuntime.Service.Resolve<SamplingPlanController>();
            foreach (var tempSamplingAQL in mainData1)
            {
                // Casts the stored Enum values back to their concrete types; the dictionary
                // indexers throw for a text not seen during validation.
                var SamplingMode = (SamplingMode)dicSamplingModeRange[tempSamplingAQL.SamplingMode];
                var Stringency = (InspStringency)dicStringencyRange[tempSamplingAQL.Stringency];

                // Looks up an existing AQL record by plan id, stringency, AQL value and mode
                // before creating one.
                var samplingAQL = samplingPlanctrl.GetSamplingAql(mainData.Id, Stringency, tempSamplingAQL.Aql, SamplingMode);

                if (samplingAQL == null)
                {
                    samplingAQL = new SamplingAql();

                    samplingAQL.SamplingPlanId = mainData.Id;
                    samplingAQL.Stringency = Stringency;
                    samplingAQL.Aql = tempSamplingAQL.Aql;
                    samplingAQL.SamplingMode = SamplingMode;

                    try
                    {
                        RepositoryFactory.Save(samplingAQL);
                    }
                    catch (Exception ex)
                    {
                        var errorMsg = ex.GetBaseException()?.Message;
                        // As with a plan failure, processing continues to the next group, so no
                        // rows are saved under a SamplingAql that was not saved.
                        tempSamplingAQL.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, errorMsg);
                        continue;
                    }
                }

                ProcessDeepDetailData(samplingAQL, tempSamplingAQL.DetailInfo.ToList());
            }
        }

        /// <summary>
        /// Creates and saves a new SamplingValue for every row, with no lookup for an existing one.
        /// </summary>
        private void ProcessDeepDetailData(SamplingAql mainData, List<DataRow> detailRows)
        {
            foreach (var dr in detailRows)
            {
                var samplingVal = new SamplingValue();
                samplingVal.SamplingAqlId = mainData.Id;
                // These conversions run before the try, so only Save failures are caught and
                // recorded per row here.
                samplingVal.MinLotSize = Convert.ToDecimal(dr[ColIndex("批量下限")]);
                samplingVal.MaxLotSize = Convert.ToDecimal(dr[ColIndex("批量上限")]);
                samplingVal.SampQty = Convert.ToInt32(dr[ColIndex("样本数")]);
                samplingVal.AC = Convert.ToInt32(dr[ColIndex("AC")]);
                samplingVal.RE = Convert.ToInt32(dr[ColIndex("RE")]);

                try
                {
                    RepositoryFactory.Save(samplingVal);
                }
                catch (Exception ex)
                {
                    var errorMsg = ex.GetBaseException()?.Message;
                    // Appends the error to whatever the message cell already holds rather than
                    // overwriting it, so earlier validation text is kept.
                    dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + errorMsg;
                }


            }
        }

        /// <summary>
        /// Returns -1 for a name not in ColumnNameList.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// The dictionary is passed by ref so BussinessDataValid can assign the field itself; the
        /// DataRow argument is not used.
        /// </summary>
        private bool ValidStandardType(object obj, out string messageTip, DataRow dr)
        {
            return BussinessDataValid.ValidStandardType(ref dicStandardTypeDic, obj.ToString(), out messageTip);
        }
        private bool ValidStringency(object obj, out string messageTip, DataRow dr)
        {
            return BussinessDataValid.ValidStringency(ref dicStringencyRange, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 验证取样方式
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool ValidSamplingMode(object obj, out string messageTip, DataRow dr)
        {
            bool isTrue = false;
            if (dicSamplingModeRange == null)
            {
                // Built once, then reused for later rows and by ProcessDetailData.
                dicSamplingModeRange = ImportExtension.GetEnumLabel(typeof(SamplingMode));
            }
            // Only the SingleSample label is accepted. If the map had no SingleSample entry,
            // FirstOrDefault would give a pair with a null Key, and no cell text would match.
            var firstPair = dicSamplingModeRange.FirstOrDefault(p => (SamplingMode)p.Value == SamplingMode.SingleSample);
            messageTip = "只能选择" + firstPair.Key;
            // Exact string comparison against the label; on a match the tip is cleared.
            if (firstPair.Key == obj.ToString())
            {
                isTrue = true;
                messageTip = string.Empty;
            }

            return isTrue;
        }
    }
}
