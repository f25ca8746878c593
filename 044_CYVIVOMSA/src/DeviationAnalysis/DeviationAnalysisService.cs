/*
 * Saves and reads the measured values of a deviation analysis bill. Both save methods parse a JSON
 * payload holding a BillId and a Values array, load the bill, set its AnalysisStatus to Doing, and
 * turn the payload into value rows. Each row records the element's position in the array
 * (InspectIndex) and the property's position in the object (SampleIndex). The bill's stored values
 * are then deleted and replaced, and the bill is saved, all inside one "QMS" transaction scope.
 * SaveValues keeps only ObservedValue properties, while SaveXbarRObservedValue keeps every
 * property. The read methods fetch the base list, the stored values and the bill.
 */
using Newtonsoft.Json.Linq;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.MSA.Common;

namespace CYVIVO.MSA.DeviationAnalysis
{
    /// <summary>
    /// 偏移分析
    /// </summary>
    public class DeviationAnalysisService : Core.Common.Service.DomainService
    {
        private readonly DeviationAnalysisBillDao _deviationAnalysisBillDao;
        private readonly DeviationAnalysisBillValueDao _deviationAnalysisBillValueDao;

        public DeviationAnalysisService(DeviationAnalysisBillDao deviationAnalysisBillBillDao, DeviationAnalysisBillValueDao deviationAnalysisBillValueDao)
        {
            this._deviationAnalysisBillDao = deviationAnalysisBillBillDao;
            this._deviationAnalysisBillValueDao = deviationAnalysisBillValueDao;
        }

        /// <summary>
        /// 获取偏移表集合
        /// </summary>
        public virtual Domain.EntityList<MsaAnalysisBillBase> GetBaseList(double msaPlanId)
        {
            // Only the plan id is given; the two other arguments are passed as null.
            return _deviationAnalysisBillDao.GetBaseList(msaPlanId, null, null); ;
        }
        /// <summary>
        /// 保存值
        /// </summary>
        public virtual void SaveValues(string jsonStr)
        {
            using (CYVIVO.Data.Transaction.SingleTransactionScope tx = CYVIVO.Data.DbAccesserFactory.TransactionScope("QMS"))
            {
                var json = JObject.Parse(jsonStr);
                double billId;
                // BillId is turned into text before parsing, so both "12" and 12 are accepted. Any
                // other value throws a ValidationException before anything is written.
                if (!double.TryParse(json["BillId"].ToString(), out billId))
                {
                    throw new ValidationException("单据Id格式错误".L10N());
                }
                var bill = _deviationAnalysisBillDao.GetById(billId);
                if (bill == null)
                    throw new ValidationException("单据不存在".L10N());
                // The status change is only kept if the bill is saved at the end of this method.
                bill.AnalysisStatus = AnalysisStatus.Doing;
                var array = JArray.Parse(json["Values"].ToString());
                var billValues = new Domain.EntityList<DeviationAnalysisBillValue>();
                // Counts array elements from 1, so the second element's values get InspectIndex 2.
                var inspectIndex = 1;
                foreach (var item in array)
                {
                    JObject obj = item as JObject;
                    // SampleIndex starts again at 1 for each element and only goes up when a value
                    // is added.
                    var sampleIndex = 1;
                    foreach (var p in obj)
                    {
                        // Property names in a JObject are unique, so each element adds at most one
                        // value here, and its SampleIndex is always 1.
                        if (p.Key != "ObservedValue")
                        {
                            continue;
                        }
                        DeviationAnalysisBillValue val = new DeviationAnalysisBillValue();
                        val.DeviationAnalysisBillId = billId;
                        val.SampleIndex = sampleIndex;
                        val.InspectIndex = inspectIndex;
                        double result;
                        // Text that does not parse, such as "" or "abc", is stored as a null Value
                        // instead of being rejected.
                        if (double.TryParse(p.Value.ToString(), out result))
                        {
                            val.Value = result;
                        }
                        else
                        {
                            val.Value = null;
                        }
                        billValues.Add(val);
                        sampleIndex++;
                    }
                    inspectIndex++;
                }
                // The bill's old values are removed first, so the saved set is exactly the new
                // payload and not a mix of old and new rows. For example, three stored rows and
                // two sent rows leave two rows.
                _deviationAnalysisBillValueDao.DeleteValues(billId);
                _deviationAnalysisBillValueDao.Save(billValues);
                _deviationAnalysisBillDao.Save(bill);
                // Reached only when parsing, the lookup and all three saves have succeeded.
                tx.Complete();
            }
        }
        /// <summary>
        /// 保存观测值
        /// XbarR方法使用
        /// </summary>
        public virtual void SaveXbarRObservedValue(string jsonStr)
        {
            using (CYVIVO.Data.Transaction.SingleTransactionScope tx = CYVIVO.Data.DbAccesserFactory.TransactionScope("QMS"))
            {
                var json = JObject.Parse(jsonStr);
                double billId;
                if (!double.TryParse(json["BillId"].ToString(), out billId))
                {
                    throw new ValidationException("单据Id格式错误".L10N());
                }
                var bill = _deviationAnalysisBillDao.GetById(billId);
                if (bill == null)
                    throw new ValidationException("单据不存在".L10N());
                bill.AnalysisStatus = AnalysisStatus.Doing;
                var array = JArray.Parse(json["Values"].ToString());
                var billValues = new Domain.EntityList<DeviationAnalysisBillValue>();
                var inspectIndex = 1;
                foreach (var item in array)
                {
                    JObject obj = item as JObject;
                    var sampleIndex = 1;
                    // Every property becomes a sample, in object order. For example,
                    // {"X1":1.2,"X2":1.4} in the first element gives rows (InspectIndex 1,
                    // SampleIndex 1, 1.2) and (InspectIndex 1, SampleIndex 2, 1.4).
                    foreach (var p in obj)
                    {
                        DeviationAnalysisBillValue val = new DeviationAnalysisBillValue();
                        val.DeviationAnalysisBillId = billId;
                        val.SampleIndex = sampleIndex;
                        val.InspectIndex = inspectIndex;
                        double result;
                        // As in SaveValues, text that does not parse is stored as a null Value.
                        if (double.TryParse(p.Value.ToString(), out result))
                        {
                            val.Value = result;
                        }
                        else
                        {
                            val.Value = null;
                        }
                        billValues.Add(val);
                        sampleIndex++;
                    }
                    inspectIndex++;
                }
                // Replaces the whole value set, so sending a shorter payload removes the rows that
                // are no longer included.
                _deviationAnalysisBillValueDao.DeleteValues(billId);
                _deviationAnalysisBillValueDao.Save(billValues);
                _deviationAnalysisBillDao.Save(bill);
                tx.Complete();
            }
        }
        /// <summary>
        /// 获取计算的值
        /// </summary>
        public virtual Domain.EntityList<DeviationAnalysisBillValue> GetValues(double billId)
        {
            // Returns every row stored for the bill, whichever save method wrote it.
            return _deviationAnalysisBillValueDao.FindMany(c => c.DeviationAnalysisBillId == billId);
        }
        /// <summary>
        /// 根据Id查询单据
        /// </summary>
        public virtual DeviationAnalysisBill GetBill(double billId)
        {
            return _deviationAnalysisBillDao.GetById(billId);
        }
    }
}
