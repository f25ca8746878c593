/*
 * Stores the measured values of a linear-analysis bill and runs its linearity calculation.
 * SaveLinearObservedValue reads a JSON object with BillId and a Values array. The first element of
 * Values holds the reference values and later elements hold observed values; together they replace
 * every stored value row for the bill. AnalysisControlChart reloads the bill, copies settings from
 * its plan, loads and checks the value rows, and builds a DataLinear result. It then stores the
 * whole chart model as JSON and marks the bill done. GetBillResult and GetHistoryValues read that
 * saved JSON back.
 */
using Newtonsoft.Json.Linq;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.MSA.Algorithms.Core;
using CYVIVO.MSA.Algorithms.Linear;
using CYVIVO.MSA.Const;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.LinearAnalysis.Models;
using CYVIVO.MSA.Plans;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Service;
using Newtonsoft.Json;
using CYVIVO.MSA.Algorithms.DataModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;

namespace CYVIVO.MSA.LinearAnalysis
{
    public class LinearAnalysisService : DomainService
    {
        private readonly LinearAnalysisBillDao _linearAnalysisBillDao;
        private readonly LinearAnalysisBillValueDao _linearAnalysisBillValueDao;
        private readonly LinearAnalysisResultDao _linearAnalysisResultDao;

        public LinearAnalysisService(LinearAnalysisBillDao linearAnalysisBillBillDao, 
            LinearAnalysisBillValueDao linearAnalysisBillValueDao, LinearAnalysisResultDao linearAnalysisResultDao)
        {
            _linearAnalysisBillDao = linearAnalysisBillBillDao;
            _linearAnalysisBillValueDao = linearAnalysisBillValueDao;
            _linearAnalysisResultDao = linearAnalysisResultDao;
        }

        /// <summary>
        /// 更新取消信息
        /// </summary>
        public virtual bool UpdateLinearAnalysisBillCancelInfo(LinearAnalysisBill linearAnalysisBillBill)
        {
            var updated = _linearAnalysisBillDao.UpdateLinearAnalysisBillCancelInfo(linearAnalysisBillBill);
            return updated;
        }

        /// <summary>
        /// 保存线性分析的观测值
        /// </summary>
        /// <param name="jsonStr"></param>
        public virtual void SaveLinearObservedValue(string jsonStr)
        {
            // Deleting the old rows, inserting the new ones and saving the bill share this scope,
            // so txn.Complete is reached only if every step before it succeeds.
            using (var txn = DbAccesserFactory.TransactionScope("QMS", IsolationLevel.Unspecified))
            {
                var jObject = JObject.Parse(jsonStr);
                if (!double.TryParse(jObject["BillId"].ToString(), out var billId))
                {
                    throw new ValidationException("单据Id格式错误".L10N());
                }

                // Each element of Values is expected to be a JSON object whose properties are the
                // samples, read in property order.
                var datas = JArray.Parse(jObject["Values"].ToString());
                //计划
                var bill = _linearAnalysisBillDao.GetById(billId);
                if (bill == null) throw new ValidationException("单据不存在".L10N());

                // The status change is persisted by the bill save at the end of this scope.
                bill.AnalysisStatus = AnalysisStatus.Doing; //分析中

                var valueList = new EntityList<LinearAnalysisBillValue>();
                // inspectIndex starts at 1 and both fill methods subtract 1, so the first row is
                // stored as InspectIndex 0 (reference) and the second as 1. Example: Values
                // [{"a":10,"b":20},{"a":10.1,"b":19.9}] gives rows (sample 1, inspect 0, RefValue
                // 10), (sample 2, inspect 0, RefValue 20), (sample 1, inspect 1, Value 10.1),
                // (sample 2, inspect 1, Value 19.9).
                var inspectIndex = 1; //测量次数 观测次数默认0为参考值
                foreach (var pros in datas)
                {
                    JObject data = pros as JObject;
                    // Samples are numbered from 1 again for every row, by position only; property
                    // names are ignored.
                    var sampleIndex = 1; //样本次数   
                    if (inspectIndex == 1)
                    {
                        //参考值
                        foreach (var pro in data)
                        {
                            valueList = ReferenceValueFill(valueList, billId, sampleIndex, inspectIndex, pro);
                            sampleIndex++;
                        }

                        inspectIndex++;
                    }
                    else
                    {
                        foreach (var pro in data)
                        {
                            valueList = ObservedValueFill(valueList, billId, sampleIndex, inspectIndex, pro);
                            sampleIndex++;
                        }

                        inspectIndex++;
                    }
                }

                // Old rows are removed first, so submitting again replaces the bill's values
                // instead of adding to them.
                _linearAnalysisBillValueDao.DeleteValues(billId);
                _linearAnalysisBillValueDao.Save(valueList);
                
                _linearAnalysisBillDao.Save(bill);
                txn.Complete();
            }
        }

        /// <summary>
        /// Appends one reference row to the given list and returns that same list. Text that does
        /// not parse as a double leaves RefValue null instead of failing, and ValidationAnalysis
        /// rejects such rows later.
        /// </summary>
        public virtual EntityList<LinearAnalysisBillValue> ReferenceValueFill(EntityList<LinearAnalysisBillValue> valueList, 
            double billId, int sampleIndex, int inspectIndex, KeyValuePair<string, JToken> pro)
        {
            var value = new LinearAnalysisBillValue();
            value.LinearAnalysisBillId = billId;
            value.SampleIndex = sampleIndex;
            value.InspectIndex = inspectIndex - 1; //参考值的时候 测量现场实施为0次
            if (double.TryParse(pro.Value.ToString(), out double val))
            {
                value.RefValue = val;
            }
            else
            {
                value.RefValue = default(double?);
            }

            valueList.Add(value);
            return valueList;
        }

        /// <summary>
        /// Same as ReferenceValueFill except that the parsed number goes into Value; RefValue is
        /// left unset. An unparseable entry gives a null Value, which validation later reports as
        /// incomplete input.
        /// </summary>
        public virtual EntityList<LinearAnalysisBillValue> ObservedValueFill(EntityList<LinearAnalysisBillValue> valueList, 
            double billId, int sampleIndex, int inspectIndex, KeyValuePair<string, JToken> pro)
        {
            var value = new LinearAnalysisBillValue();
            value.LinearAnalysisBillId = billId;
            value.SampleIndex = sampleIndex;
            value.InspectIndex = inspectIndex - 1;
            if (double.TryParse(pro.Value.ToString(), out double val))
            {
                value.Value = val;
            }
            else
            {
                value.Value = default(double?);
            }

            valueList.Add(value);
            return valueList;
        }


        /// <summary>
        /// 保存线性分析的观测值并分析
        /// </summary>
        /// <param name="jsonStr"></param>
        public virtual LinearViewChartModel SaveLinearObservedValueAndAnalysis(string jsonStr)
        {
            var jObject = JObject.Parse(jsonStr);
            // The id is parsed here so that a bad BillId fails before any transaction is opened;
            // SaveLinearObservedValue parses it again.
            if (!double.TryParse(jObject["BillId"].ToString(), out var billId))
            {
                throw new ValidationException("单据Id格式错误".L10N());
            }

            LinearViewChartModel result;
            // Saving and analysis run inside one outer scope, and it is completed only if both
            // return without an exception.
            using (var txn = DbAccesserFactory.TransactionScope("QMS", IsolationLevel.Unspecified))
            {
                SaveLinearObservedValue(jsonStr);
                // Analysis reloads the bill by id and so works on the rows written just above.
                result = AnalysisControlChart(billId);
                txn.Complete();
            }

            return result;
        }

        /// <summary>
        /// Copies the plan's settings onto the bill, so the calculation uses the plan's current
        /// values; it needs bill.MsaPlan to be loaded. The caller saves the bill, which persists
        /// these copies.
        /// </summary>
        private LinearAnalysisBill SyncBill(LinearAnalysisBill bill)
        {
            var plan = bill.MsaPlan;
            bill.SampleName = plan.SampleName;
            bill.SampleQty = plan.SampleQty;
            bill.MeasureQty = plan.MeasureQty;
            bill.ProcessVariation = plan.ProcessVariation;
            bill.ConfidenceDegree = plan.ConfidenceDegree;
            // A plan without a TV calculation method stops the analysis here, after the earlier
            // fields have already been copied onto the in-memory bill.
            bill.TvCalMethod = plan.TvCalMethod ?? throw new ValidationException("TV计算方法不能为空".L10N());
            bill.MsaPlanId = plan.Id;
            bill.PersonOnDutyId = plan.PersonOnDutyId;
            bill.MsaConstId = plan.MsaConstId;
            bill.MsaJudgeRuleId = plan.MsaJudgeRuleId;
            //设备账号
            bill.EquipAccountId = plan.EquipAccountId;
            //单位
            bill.UnitId = plan.UnitId;
            //精度
            bill.Precision = plan.Precision;
            return bill;
        }

        /// <summary>
        /// 分析
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual LinearViewChartModel AnalysisControlChart(double billId)
        {
            var viewChaitModel = new LinearViewChartModel();
            var bill = _linearAnalysisBillDao.GetById(billId);

            bill = SyncBill(bill);

            // Loads the bill's value rows into ValueList; validation and calculation both read
            // that list.
            bill.GetAllChildData<LinearAnalysisBill, LinearAnalysisBillValue>(false);

            // Throws on the first row that is missing its value. An empty list passes this check.
            ValidationAnalysis(bill);
            viewChaitModel.DataLinear = GetLinearChartCalculate(bill);
            // The value rows are kept as a JSON string inside the model so GetHistoryValues can
            // rebuild them later from the saved result.
            viewChaitModel.ValueData = JsonConvert.SerializeObject(bill.ValueList);

            // The full model, including DataLinear, is what gets stored as the result's chart
            // JSON.
            var jsonResult = JsonHelper.ToJsonString(viewChaitModel);
            // The result row, status, analysis result and update time are saved together, so a
            // failure leaves the bill's earlier state unchanged.
            using (var txn = DbAccesserFactory.TransactionScope("QMS", IsolationLevel.Unspecified))
            {
                //保存计算结果
                AddOrUpdateBillResult(bill, jsonResult);
                bill.AnalysisStatus = AnalysisStatus.Done; //分析完成
                bill.AnalysisResult = viewChaitModel.DataLinear.AnalysisResult; //分析结果
                bill.UpdateDate = DateTime.Now.ToLocalTime();
                _linearAnalysisBillDao.Save(bill);
                txn.Complete();
            }

            return viewChaitModel;
        }

        /// <summary>
        /// Rows with InspectIndex 0 must have RefValue and rows above 0 must have Value; the first
        /// row that breaks this throws.
        /// </summary>
        protected virtual void ValidationAnalysis(LinearAnalysisBill bill)
        {
            var valueList = bill.ValueList;
            foreach (var item in valueList)
            {
                if (item.InspectIndex == 0 && !item.RefValue.HasValue)
                {
                    throw new ValidationException("参考值不能为空。".L10N());
                }
                else if (item.InspectIndex > 0 && !item.Value.HasValue)
                {
                    throw new ValidationException("观测值未录入完整".L10N());
                }
            }
        }

        /// <summary>
        /// 分析
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual string ValidationAnalysis2(double billId)
        {
            // Runs the same checks as ValidationAnalysis but returns the message instead of
            // throwing, and also reports an empty value list. The success text "通过" is returned
            // without L10N.
            var bill = _linearAnalysisBillDao.GetById(billId);
            bill = SyncBill(bill);
            bill.GetAllChildData<LinearAnalysisBill, LinearAnalysisBillValue>(false);

            var valueList = bill.ValueList;
            foreach (var item in valueList)
            {
                if (item.InspectIndex == 0 && !item.RefValue.HasValue)
                {
                    return "参考值不能为空。".L10N();
                }
                else if (item.InspectIndex > 0 && !item.Value.HasValue)
                {
                    return "观测值未录入完整".L10N();
                }
            }

            if (valueList.Count < 1)
            {
                return "请先录入观测值后进行分析".L10N();
            }

            return "通过";
        }


        /// <summary>
        /// 保存绘制的控制图 图表信息保存至Result，ValueData保存至本身
        /// </summary>
        /// <param name="bill">计划</param>
        /// <param name="jsonResult"></param>
        private void AddOrUpdateBillResult(LinearAnalysisBill bill, string jsonResult)
        {
            // On the first analysis a result row is created and its id is placed on the bill,
            // where the caller's later bill save persists it. On each later analysis the existing
            // result row is overwritten.
            if (!bill.ResultId.HasValue)
            {
                //保存单据分析结果
                var linearAnalysisResult = _linearAnalysisResultDao.AddLinearAnalysisResult(jsonResult);
                bill.ResultId = linearAnalysisResult.Id;
                //单据信息已经绑定对象 此处不对bill单据保存数据
            }
            else
            {
                //重新分析
                _linearAnalysisResultDao.UpdateLinearAnalysisResult(bill.ResultId.Value, jsonResult);
            }
        }

        /// <summary>
        /// 获取单据的分析结果
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual LinearViewChartModel GetBillResult(double billId)
        {
            // Returns null when the DAO finds no result.
            LinearViewChartModel viewChaitModel = null;
            var result = _linearAnalysisResultDao.GetLinearAnalysisResult(billId);
            if (result != null)
            {
                viewChaitModel = JsonHelper.ToJsonObjectCore<LinearViewChartModel>(result.ChartInfo);
            }

            return viewChaitModel;
        }

        /// <summary>
        /// 执行分析
        /// </summary>
        /// <returns></returns>
        private DataLinear GetLinearChartCalculate(LinearAnalysisBill bill)
        {
            // Checks that the plan and constants exist, then converts the constant tables and
            // rules into algorithm inputs. K2 and K3 entries without a value are dropped; all T
            // entries are kept.
            if (bill.MsaPlan == null)
            {
                throw new ValidationException("MSA执行计划不存在".L10N());
            }

            if (bill.MsaConst == null)
            {
                throw new ValidationException("MSA常用参数不存在".L10N());
            }

            var constK2List = bill.MsaConst.ListK2.Where(p => p.Value.HasValue).Select(p => new ConstDataK2
            {
                PersonQty = p.EvaluateQty,
                Value = p.Value.Value
            }).ToList();
            var constK3List = bill.MsaConst.ListK3.Where(p => p.Value.HasValue).Select(p => new ConstDataK3
            {
                SampleQty = p.SampleQty,
                Value = p.Value.Value
            }).ToList();
            var constTList = bill.MsaConst.ListT.Select(c => new ConstTData
            {
                Df = c.SampleQty,
                Alpha = c.Alpha,
                Value = c.Value
            }).ToList();

            var ruleRepeatabilityList = bill.MsaJudgeRule.ListRepeatability.Select(p => new RuleRepeatabilityModel
            {
                ScopeCompareType = p.ScopeCompareType,
                JudgeResult = p.JudgeResult,
                Value1 = p.Value1,
                Value2 = p.Value2
            }).ToList();

            //参考值列表 样本列表
            List<SampleData> sampleDatas = new List<SampleData>();
            List<SampleData> refValueDatas = new List<SampleData>();
            // The first InspectIndex 0 row seen for a sample becomes that sample's reference
            // value; every other row goes into the measured data. With the rows from the earlier
            // example, the references are (s1, 10) and (s2, 20), and the measured data is (m1, s1,
            // 10.1) and (m1, s2, 19.9).
            bill.ValueList.ForEach(c =>
            {
                if (c.InspectIndex == 0 && refValueDatas.All(p => p.SampleIndex != c.SampleIndex))
                {
                    //参考值第一次添加  MeasureIndex=0
                    refValueDatas.Add(new SampleData()
                    {
                        MeasureIndex = 0,
                        SampleIndex = c.SampleIndex,
                        Value = c.RefValue.Value
                    });
                }
                else
                {
                    sampleDatas.Add(new SampleData()
                    {
                        MeasureIndex = c.InspectIndex,
                        SampleIndex = c.SampleIndex,
                        Value = c.Value.Value
                    });
                }
            });

            //分析计算
            var result = new DataLinear(refValueDatas, sampleDatas, bill.ProcessVariation, bill.TvCalMethod,
                bill.ConfidenceDegree, bill.MeasureQty, bill.SampleQty, 1, constK2List, constK3List,
                constTList, ruleRepeatabilityList);
            // Calculate must run before the result is returned, because AnalysisControlChart reads
            // AnalysisResult from it.
            result.Calculate();
            return result;
        }

        /// <summary>
        /// 返回历史数据
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual EntityList<LinearAnalysisBillValue> GetHistoryValues(double billId)
        {
            // Rebuilds the values from the chart JSON saved at the last analysis, not from the
            // value table, so the result reflects the data as it was then.
            LinearViewChartModel viewChaitModel = null;
            var bill = _linearAnalysisBillDao.GetById(billId);
            // A bill that was never analysed gives an empty list, not null.
            if (bill.Result == null) return new EntityList<LinearAnalysisBillValue>();
            viewChaitModel = JsonConvert.DeserializeObject<LinearViewChartModel>(bill.Result.ChartInfo);
            var valueList = JsonConvert.DeserializeObject<EntityList<LinearAnalysisBillValue>>(viewChaitModel.ValueData);
            return valueList;
        }
    }
}
