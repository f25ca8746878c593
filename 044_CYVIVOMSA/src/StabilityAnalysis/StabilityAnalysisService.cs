/*
 * Serves the stability analysis screens. It lists a plan's bills, saves a full grid of
 * observations from JSON, and reads current or archived observations. It also fetches
 * control-chart constants and turns observations into a table with average and range rows on top.
 * Saving replaces all observations of a bill inside one transaction on the QMS connection and
 * moves the bill to Doing. Archived observations are not read from the value table. They come from
 * JSON stored in the result's ChartInfo, whose ValueData field is itself a serialized observation
 * list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.Const;
using CYVIVO.MSA.GrrAnalysis.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.MSA.StabilityAnalysis
{
    public class StabilityAnalysisService : DomainService
    {
        private readonly StabilityAnalysisBillDao _stabilityAnalysisBillDao;
        private readonly StabilityAnalysisBillValueDao _stabilityAnalysisBillValueDao;
        private readonly ControlChartConstDao _controlChartConstDao;
        public StabilityAnalysisService(StabilityAnalysisBillDao stabilityAnalysisBillDao, StabilityAnalysisBillValueDao stabilityAnalysisBillValueDao, ControlChartConstDao controlChartConstDao)
        {
            _stabilityAnalysisBillDao = stabilityAnalysisBillDao;
            _stabilityAnalysisBillValueDao = stabilityAnalysisBillValueDao;
            _controlChartConstDao = controlChartConstDao;
        }

        /// <summary>
        /// GetBaseList
        /// </summary>
        /// <param name="msaPlanId"></param>
        /// <returns></returns>
        public virtual EntityList<MsaAnalysisBillBase> GetBaseList(double msaPlanId)
        {
            return _stabilityAnalysisBillDao.GetBaseList(msaPlanId, null);
        }

        /// <summary>
        /// SaveValues
        /// </summary>
        /// <param name="jsonStr"></param>
        public virtual void SaveValues(string jsonStr)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(MsaEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                JObject obj = JObject.Parse(jsonStr);

                double billId;
                if (!double.TryParse(obj["BillId"].ToString(), out billId))
                {
                    throw new ValidationException("单据Id格式错误".L10N());
                }
                JArray valuesObj = JArray.Parse(obj["Values"].ToString());


                EntityList<StabilityAnalysisBillValue> valueList = new EntityList<StabilityAnalysisBillValue>();

                StabilityAnalysisBill bill = _stabilityAnalysisBillDao.GetById(billId);
                if (bill == null) throw new ValidationException("单据不存在".L10N());
                // Setting the status to Doing changes only the in-memory bill; it is written by
                // the Save at the end of the transaction.
                bill.AnalysisStatus = AnalysisStatus.Doing;

                // Example: Values [{"a":"1.2","b":"x"},{"a":"3"}] gives (sample 1, round 1, 1.2),
                // (sample 2, round 1, null) and (sample 1, round 2, 3).
                int inspectIndex = 1;
                foreach (JToken array in valuesObj)
                {
                    JObject jArray = array as JObject;

                    int sampleIndex = 1;
                    foreach (var kv in jArray)
                    {
                        var value = new StabilityAnalysisBillValue();
                        value.StabilityAnalysisBillId = billId;
                        value.SampleIndex = sampleIndex;
                        value.InspectIndex = inspectIndex;

                        double result;
                        if (double.TryParse(kv.Value.ToString(), out result))
                        {
                            value.Value = result;
                        }
                        else
                        {
                            value.Value = null;
                        }
                        valueList.Add(value);
                        sampleIndex++;
                    }
                    inspectIndex++;
                }

                // Delete-then-insert replaces the whole grid, so rounds or samples missing from
                // the JSON are dropped. Complete is reached only after the delete and both saves
                // have run; an exception earlier skips it.
                _stabilityAnalysisBillValueDao.DeleteValues(billId);
                _stabilityAnalysisBillValueDao.Save(valueList);
                _stabilityAnalysisBillDao.Save(bill);
                scope.Complete();
            }
        }

        /// <summary>
        /// GetValues
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual EntityList<StabilityAnalysisBillValue> GetValues(double billId)
        {
            var valueList = _stabilityAnalysisBillValueDao.FindMany(c => c.StabilityAnalysisBillId == billId, null);
            return valueList;
        }

        /// <summary>
        /// GetHistoryValues
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual EntityList<StabilityAnalysisBillValue> GetHistoryValues(double billId)
        {
            StabilityAnalysisRangeChartsViewModel chartVm = null;
            var bill = _stabilityAnalysisBillDao.GetById(billId);
            if (bill.Result == null) return new EntityList<StabilityAnalysisBillValue>();
            chartVm = JsonConvert.DeserializeObject<StabilityAnalysisRangeChartsViewModel>(bill.Result.ChartInfo);
            var valueList = JsonConvert.DeserializeObject<EntityList<StabilityAnalysisBillValue>>(chartVm.ValueData);

            return valueList;
        }

        /// <summary>
        /// GetBill
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual StabilityAnalysisBill GetBill(double billId)
        {
            var stabilityAnalysisBill = _stabilityAnalysisBillDao.GetById(billId);
            return stabilityAnalysisBill;
        }

        /// <summary>
        /// GetConst
        /// </summary>
        /// <param name="constId"></param>
        /// <param name="sampleQty"></param>
        /// <returns></returns>
        public virtual ControlChartConst GetConst(double constId, int sampleQty)
        {
            return _controlChartConstDao.GetConst(constId, sampleQty);
        }

        /// <summary>
        /// GetGenerateData
        /// </summary>
        /// <param name="valueList"></param>
        /// <returns></returns>
        public virtual List<JObject> GetGenerateData(EntityList<StabilityAnalysisBillValue> valueList)
        {
            List<JObject> result = new List<JObject>();

            List<StabilityAnalysisBillValue> source = valueList.ToList();

            var inspectIndexList = source.Select(c => c.InspectIndex).Distinct().OrderBy(c => c);

            int columnCount = 0;

            JObject jObjectAvg = new JObject();
            jObjectAvg.Add("Index_0", "平均值");

            JObject jObjectRange = new JObject();
            jObjectRange.Add("Index_0", "极差值");

            foreach (var rowIndex in inspectIndexList)
            {
                JObject jObject = new JObject();
                jObject.Add("Index_0", rowIndex.ToString());
                var sourceData = source.FindAll(c => c.InspectIndex == rowIndex)?.OrderBy(c => c.SampleIndex)?.ToList();
                if (sourceData.IsNotEmpty())
                {
                    // The column count is overwritten on every non-empty round, so the last round
                    // processed decides how many columns get average and range entries.
                    columnCount = sourceData.Count;
                    for (int i = 1; i <= sourceData.Count; i++)
                    {
                        var item = sourceData[i - 1];
                        jObject.Add("Index_" + i, item.Value);
                    }
                }
                result.Add(jObject);
            }

            for (int i = 1; i <= columnCount; i++)
            {
                // Cells that do not parse as numbers, including null values, count as 0 in the
                // sum, minimum and maximum.
                var colValueList = result.Select(c =>
                {
                    double value;
                    if (Double.TryParse(c["Index_" + i].ToString(), out value))
                    {
                        return value;
                    }
                    else
                    {
                        return 0;
                    }
                });

                var sum = colValueList.Sum();
                // Divides by the number of distinct rounds. Example: rounds holding (1.0, 2.0) and
                // (3.0, null) give column 1 an average of 2 and a range of 2. Column 2 becomes
                // (2.0, 0), so its average is 1 and its range is 2.
                var avg = sum / inspectIndexList.Count();
                jObjectAvg.Add("Index_" + i, Math.Round(avg, 4));


                var min = colValueList.Min();
                var max = colValueList.Max();
                jObjectRange.Add("Index_" + i, Math.Round(max - min, 4));
            }

            // Inserting the range row and then the average row at position 0 leaves the average
            // first, the range second, then the rounds in ascending order.
            result.Insert(0, jObjectRange);
            result.Insert(0, jObjectAvg);


            return result;
        }


    }
}
