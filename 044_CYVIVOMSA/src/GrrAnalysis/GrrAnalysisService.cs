/*
 * Stores and reads the measured values of GRR analysis bills. Both save methods take a JSON string
 * from the grid, find the bill by BillId, and set it to the in-progress status. They then turn
 * each grid cell into a GrrAnalysisBillValue and, inside one QMS transaction scope, delete the
 * bill's old values, save the new list and save the bill. SaveValues reads a layout with one row
 * per sample and one column per judge person. SaveXbaRValues reads the average-and-range layout,
 * with one row per judge person trial and one column per sample, and builds each value through
 * AnalysisBillValueFill.
 */
namespace CYVIVO.MSA.GrrAnalysis
{
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json.Linq;
    using CYVIVO.Core.Common.Service;
    using CYVIVO.Data;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.MSA.Common;

    public class GrrAnalysisService : DomainService
    {
        private readonly GrrAnalysisBillDao _grrAnalysisBillDao;
        private readonly GrrAnalysisBillValueDao _grrAnalysisBillValueDao;
        /// <summary>
        /// Prefix of the grid column dataIndex that holds a judge person's value; the matching name
        /// column adds the suffix _Name.
        /// </summary>
        private const string JudgePersonPrefix = "JudgePerson_";

        private const string SampleIndexDataIndex = "SampleIndex"; //方差分析的表头（件序）的dataIndex

        public GrrAnalysisService(GrrAnalysisBillDao grrAnalysisBillBillDao,
        GrrAnalysisBillValueDao grrAnalysisBillValueDao)
        {
            this._grrAnalysisBillDao = grrAnalysisBillBillDao;
            this._grrAnalysisBillValueDao = grrAnalysisBillValueDao;
        }

        /// <summary>
        /// 获取分析单基本信息列表
        /// </summary>
        public virtual EntityList<MsaAnalysisBillBase> GetBaseList(double msaPlanId)
        {
            return _grrAnalysisBillDao.GetBaseList(msaPlanId, null);
        }

        public virtual void SaveValues(string jsonStr)
        {
            using (var scope = DbAccesserFactory.TransactionScope("QMS"))
            {
                var bill = JObject.Parse(jsonStr);
                var billId = bill.Value<double>("BillId");
                var values = JArray.Parse(bill["Values"].ToString());

                var grrAnalysisBill = _grrAnalysisBillDao.GetById(billId);
                if (grrAnalysisBill == null)
                {
                    throw new ValidationException("单据不存在".L10N());
                }
                // 录入数据后变为进行中状态
                grrAnalysisBill.AnalysisStatus = Common.AnalysisStatus.Doing;

                var dbValues = new EntityList<GrrAnalysisBillValue>();
                foreach (var value in values)
                {
                    var item = value as JObject;
                    var index = item.Value<int>(SampleIndexDataIndex);

                    // Only value columns are kept: a column such as JudgePerson_2 passes, while
                    // JudgePerson_2_Name is dropped because it contains Name.
                    var judgerPropList = item.Properties()
                        .Where(c => c.Name.Contains(JudgePersonPrefix) && !c.Name.Contains("Name")).ToList();//评价人序号属性

                    // Each kept column gives one value row for this sample, always with
                    // InspectIndex 1; for example, {SampleIndex: 3, JudgePerson_1: 10.2,
                    // JudgePerson_2: 10.4} gives two rows for sample 3, one for judge person 1 and
                    // one for judge person 2.
                    foreach (var pro in judgerPropList.Select(c => c.Name))
                    {
                        var judgeValue = new GrrAnalysisBillValue();
                        judgeValue.GrrAnalysisBillId = billId;
                        judgeValue.SampleIndex = index;
                        judgeValue.InspectIndex = 1;
                        judgeValue.Value = item.Value<double?>(pro);
                        var nameStr = pro.Split('_');  //评价人测量值列的dataIndex 的格式为：JudgePerson_评价人序号
                        if (nameStr.Length < 2)
                            throw new ValidationException("格式错误".L10N());
                        // For JudgePerson_2 the split gives [JudgePerson, 2], so the judge person
                        // index is 2; a non-numeric suffix makes int.Parse throw.
                        var sampleIndex = int.Parse(nameStr[1]);  //评价人序号
                        judgeValue.JudgePersonIndex = sampleIndex;
                        judgeValue.JudgePersonName = item.Value<string>(pro + "_Name");//评价人姓名
                        dbValues.Add(judgeValue);
                    }
                }

                // Old values are deleted before the new list is saved, so the posted rows replace
                // the bill's whole set; Complete is reached only if no earlier step throws.
                _grrAnalysisBillValueDao.DeleteValues(billId);
                _grrAnalysisBillValueDao.Save(dbValues);
                _grrAnalysisBillDao.Save(grrAnalysisBill);

                scope.Complete();
            }
        }


        /// <summary>
        /// 保存均值极差法测值
        /// </summary>
        public virtual void SaveXbaRValues(string jsonStr)
        {
            using (var scope = DbAccesserFactory.TransactionScope("QMS"))
            {
                var bill = JObject.Parse(jsonStr);
                // Unlike SaveValues, this method checks BillId and MeasureQty with TryParse and
                // reports bad input as validation errors.
                if (!double.TryParse(bill["BillId"].ToString(), out double billId))
                {
                    throw new ValidationException("单据Id格式错误".L10N());
                }
                var values = JArray.Parse(bill["Values"].ToString());
                if (!int.TryParse(bill["MeasureQty"].ToString(), out int measureQty))
                {
                    throw new ValidationException("错误".L10N());
                }
                var dbValues = new EntityList<GrrAnalysisBillValue>();
                var grrAnalysisBill = GetBill(billId);
                if (grrAnalysisBill == null)
                {
                    throw new ValidationException("单据不存在".L10N());
                }
                grrAnalysisBill.AnalysisStatus = Common.AnalysisStatus.Doing;
                // Judge persons are looked up by position in the plan's verifier list, so the
                // Index_0 values sent by the grid are zero-based positions in that list.
                var verifiersList = grrAnalysisBill.MsaPlan.VerifierList;

                var inspectIndex = 1;  // 密集行下的测量序号
                int judgePersonIndex = 0;
                foreach (var value in values)
                {
                    // InspectIndex counts trials and restarts after MeasureQty rows; with
                    // MeasureQty 3, rows 1 to 6 get 1, 2, 3, 1, 2, 3, since at the fourth row (4 -
                    // 1) % 3 == 0.
                    if ((inspectIndex - 1) % measureQty == 0 && inspectIndex != 1)
                    //  一件检测完了  开始准备下一件
                    {
                        inspectIndex = 1;
                    }
                    var item = value as JObject;
                    var sampleIndex = 1;
                    var judgePersonName = "";
                    // Columns are walked in JSON order. Index_0 sets the judge person, Index_1 is
                    // skipped, and each other column is taken as the next sample, numbered from 1
                    // within the row.
                    foreach (var pro in item)
                    {
                        if (pro.Key == "Index_0")
                        {
                            judgePersonName = verifiersList[int.Parse(pro.Value.ToString())].UserName;
                            judgePersonIndex = int.Parse(pro.Value.ToString());
                        }
                        else if (pro.Key == "Index_1")
                        {
                            continue;
                        }
                        else
                        {
                            dbValues.Add(AnalysisBillValueFill(billId, sampleIndex, inspectIndex, judgePersonName, judgePersonIndex, pro));
                            sampleIndex++;
                        }
                    }
                    inspectIndex = inspectIndex + 1;
                }
                _grrAnalysisBillValueDao.DeleteValues(billId);
                _grrAnalysisBillValueDao.Save(dbValues);
                _grrAnalysisBillDao.Save(grrAnalysisBill);
                scope.Complete();
            }
        }



        /// <summary>
        /// 将测量的值装配到GrrAnalysisBillValue实体里
        /// </summary>
        public virtual GrrAnalysisBillValue AnalysisBillValueFill(double billId, int? sampleIndex, int inspectIndex, string judgePersonName,
            int judgePersonIndex, KeyValuePair<string, JToken> pro)
        {
            var grrAnalysisBillValue = new GrrAnalysisBillValue();
            grrAnalysisBillValue.GrrAnalysisBillId = billId;
            grrAnalysisBillValue.SampleIndex = sampleIndex;
            grrAnalysisBillValue.InspectIndex = inspectIndex;
            grrAnalysisBillValue.JudgePersonName = judgePersonName;
            grrAnalysisBillValue.JudgePersonIndex = judgePersonIndex;
            // A cell that does not parse as a double, such as an empty one, is stored with a null
            // Value instead of being rejected.
            if (double.TryParse(pro.Value.ToString(), out double value))
            {
                grrAnalysisBillValue.Value = value;
            }
            else
            {
                grrAnalysisBillValue.Value = null;
            }
            return grrAnalysisBillValue;
        }


        /// <summary>
        /// Returns all value rows saved for the bill by either save method.
        /// </summary>
        public virtual EntityList<GrrAnalysisBillValue> GetValues(double billId)
        {
            return _grrAnalysisBillValueDao.FindMany(c => c.GrrAnalysisBillId == billId);
        }

        public virtual GrrAnalysisBill GetBill(double billId)
        {
            return _grrAnalysisBillDao.GetById(billId);
        }
    }
}
