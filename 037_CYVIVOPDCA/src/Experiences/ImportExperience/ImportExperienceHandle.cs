/*
 * Imports experience records from spreadsheet rows. CreaetColumnValid builds the per-column rules;
 * its validators pass lookup dictionaries by ref to ExperienceDataValid. ProcessBusinessDataHandle
 * later indexes those same dictionaries by cell text, so validation must run before processing.
 * Rows are grouped by classification and reason chain. For each group the code finds or creates
 * one Experience, saves it, clears that experience's old measures the first time it appears in
 * this run, and adds one Measures row for each non-empty countermeasure cell. The saved ids and
 * each row's subcategory are collected in exparray and exqctable, and SaveMeasures then links the
 * categories and writes their names back. Dispose empties the lookup dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;

using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Services;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Common;
using CYVIVO.PDCA.Common;

namespace CYVIVO.PDCA.Experiences.ImportExperience
{
    [Service(FallbackType = typeof(ImportExperienceHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportExperienceHandle: IDisposable, IBusinessImport
    {
        /// <summary>
        /// Name of the exqctable column that holds each processed row's quality subcategory text.
        /// </summary>
        private const string QcNameStr = "QcName";

        #region 属性及构造
        /// <summary>
        /// Built by CreaetColumnValid and keyed by header text; each ValidColumn pairs an
        /// ImportDataType with either a number or a validator method of this class.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Order matters: ColIndex returns a position in this list, and that position is used as
        /// the DataRow column index, so the sheet's columns must appear in exactly this order.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() {
            "问题类型", "缺陷代码描述",
            "问题等级", "质量小类",
            "原因分类","主因",
            "一级子因", "二级子因",
            "三级子因", "四级子因",
            "五级子因", "对策1",
            "对策2", "对策3",
            "对策4", "对策5",
            "对策6", "对策7",
            "对策8", "对策9",
            "对策10"
        };

        /// <summary>
        /// 创建配置表校验
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            // A new dictionary replaces any earlier one on each call, and the method returns this
            // so the call can be chained.
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // The validators for type, defect and reason category fill the dictionaries that
            // ProcessBusinessDataHandle indexes by cell text.
            ColumnValidList.Add("问题类型", new ValidColumn(ImportDataType.Enum, true, new Validation(ValidQualityType), true));
            ColumnValidList.Add("缺陷代码描述", new ValidColumn(ImportDataType.Text, true,
                new Validation(ValidDefect), true));
            ColumnValidList.Add("问题等级", new ValidColumn(ImportDataType.String, true, 40, true));
            ColumnValidList.Add("质量小类", new ValidColumn(ImportDataType.Text, false,
                new Validation(ValidQualityCategory), true));
            ColumnValidList.Add("原因分类", new ValidColumn(ImportDataType.Enum, true,
                new Validation(ValidReasonCategory), true));
            ColumnValidList.Add("主因", new ValidColumn(ImportDataType.String, true, 256, true));
            ColumnValidList.Add("一级子因", new ValidColumn(ImportDataType.String, false, 256, true));
            ColumnValidList.Add("二级子因", new ValidColumn(ImportDataType.String, false, 256, true));
            ColumnValidList.Add("三级子因", new ValidColumn(ImportDataType.String, false, 256, true));
            ColumnValidList.Add("四级子因", new ValidColumn(ImportDataType.String, false, 256, true));
            ColumnValidList.Add("五级子因", new ValidColumn(ImportDataType.String, false, 256, true));
            ColumnValidList.Add("对策1", new ValidColumn(ImportDataType.String, false, 256, true));
            ColumnValidList.Add("对策2", new ValidColumn(ImportDataType.String, false, 256, true));
            ColumnValidList.Add("对策3", new ValidColumn(ImportDataType.String, false, 256, true));
            ColumnValidList.Add("对策4", new ValidColumn(ImportDataType.String, false, 256, true));
            ColumnValidList.Add("对策5", new ValidColumn(ImportDataType.String, false, 256, true));
            ColumnValidList.Add("对策6", new ValidColumn(ImportDataType.String, false, 256, true));
            ColumnValidList.Add("对策7", new ValidColumn(ImportDataType.String, false, 256, true));
            ColumnValidList.Add("对策8", new ValidColumn(ImportDataType.String, false, 256, true));
            ColumnValidList.Add("对策9", new ValidColumn(ImportDataType.String, false, 256, true));
            ColumnValidList.Add("对策10", new ValidColumn(ImportDataType.String, false, 256, true));
            return this;
        }
        #endregion



        #region Dispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This only drops the lookup caches and does not check the disposing flag. Each dictionary
        /// is set to null after it is cleared, so a second call finds nothing to do.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (dicQualityTypeRange != null)
            {
                dicQualityTypeRange.Clear();
                dicQualityTypeRange = null;
            }

            if (dicDefectCode != null)
            {
                dicDefectCode.Clear();
                dicDefectCode = null;
            }

            if (dicDefectLevel != null)
            {
                dicDefectLevel.Clear();
                dicDefectLevel = null;
            }

            if (dicQualityCategory != null)
            {
                dicQualityCategory.Clear();
                dicQualityCategory = null;
            }

            if (dicReasonCategoryRange != null)
            {
                dicReasonCategoryRange.Clear();
                dicReasonCategoryRange = null;
            }
        }
        #endregion



        #region 实现接口函数

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            #region 分组处理数据
            // Rows with the same type, defect, level, subcategory, reason category and reason
            // chain form one group. For example, two rows that differ only in 对策1 share a group
            // and both add measures, while rows that differ only in subcategory form separate
            // groups.
            var results = drs.GroupBy(g => new
            {
                QualityType = g.Field<string>(ColIndex("问题类型")),
                DefectCode = g.Field<string>(ColIndex("缺陷代码描述")),
                DefectLevel = g.Field<string>(ColIndex("问题等级")),
                QualityCategory = g.Field<string>(ColIndex("质量小类")),
                ReasonCategory = g.Field<string>(ColIndex("原因分类")),
                MainReason = g.Field<string>(ColIndex("主因")),
                FirstReason = g.Field<string>(ColIndex("一级子因")),
                SecondReason = g.Field<string>(ColIndex("二级子因")),
                ThirdReason = g.Field<string>(ColIndex("三级子因")),
                FourthReason = g.Field<string>(ColIndex("四级子因")),
                FifthReason = g.Field<string>(ColIndex("五级子因"))
            })
            .Select(proExperience => new
            {
                proExperience.Key.QualityType,
                proExperience.Key.DefectCode,
                proExperience.Key.DefectLevel,
                proExperience.Key.QualityCategory,
                proExperience.Key.ReasonCategory,
                proExperience.Key.MainReason,
                proExperience.Key.FirstReason,
                proExperience.Key.SecondReason,
                proExperience.Key.ThirdReason,
                proExperience.Key.FourthReason,
                proExperience.Key.FifthReason,
                DetailInfo = proExperience
            });
            #endregion


            // exparray is sized to the row count, which is an upper bound on the number of groups.
            // Slots are filled only for experiences seen for the first time, so the entries left
            // over stay 0.
            ExperienceController expController = AppRuntime.Service.Resolve<ExperienceController>();
            var count = 0;
            var allcount = drs.Count();
            exparray = new double[allcount];
            // exqctable gathers (experience id, subcategory text) pairs from every processed row
            // for SaveMeasures to use.
            exqctable = new System.Data.DataTable();
            exqctable.Columns.Add("Id", Type.GetType("System.Double"));
            exqctable.Columns.Add(QcNameStr, Type.GetType("System.String"));
            foreach (var proExperience in results)
            {
                // Direct indexing throws if the validators did not record this cell text, or if
                // the dictionary was never filled.
                var defectCodeId = dicDefectCode[proExperience.DefectCode];
                var qType = (QualityType)dicQualityTypeRange[proExperience.QualityType];
                var reasonCategory = (ReasonCategory)dicReasonCategoryRange[proExperience.ReasonCategory];



                // Matches an existing experience on the defect and the full reason chain only.
                // Quality type, subcategory and reason category are not part of the match and are
                // set only on a new Experience.
                Experience newExperience = expController.GetExperienceAll(defectCodeId, proExperience.MainReason,
                    proExperience.FirstReason, proExperience.SecondReason,
                    proExperience.ThirdReason, proExperience.FourthReason, proExperience.FifthReason);

                if (newExperience == null)
                {
                    newExperience = new Experience();
                    newExperience.QualityType = qType;
                    newExperience.DefectId = defectCodeId;
                    newExperience.QualityCategory = proExperience.QualityCategory;
                    newExperience.ReasonCategory = reasonCategory;
                    newExperience.MainReason = proExperience.MainReason;
                    newExperience.FirstReason = proExperience.FirstReason;
                    newExperience.SecondReason = proExperience.SecondReason;
                    newExperience.ThirdReason = proExperience.ThirdReason;
                    newExperience.FourthReason = proExperience.FourthReason;
                    newExperience.FifthReason = proExperience.FifthReason;
                }
                else
                {
                    // An existing experience reached for the first time in this import has its
                    // ExpCategoryList emptied before it is saved; later groups that resolve to the
                    // same id keep the list as it stands.
                    if (newExperience.Id > 0 && Array.IndexOf(exparray, newExperience.Id) == -1)
                    {
                        newExperience.ExpCategoryList.Clear();
                    }
                }
                try
                {
                    RepositoryFactory.Save(newExperience);
                }
                catch (Exception ex)
                {
                    // A failed save writes the innermost exception message onto every row of the
                    // group and skips the group: its measures are untouched, count does not
                    // advance, and its rows never reach exqctable.
                    var message = ex.GetBaseException()?.Message;
                    proExperience.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, message);
                    continue;
                }



                #region 项目级定制需求

                // On the first sighting, the id is recorded and the experience's existing Measures
                // are deleted in one transaction on the PDCA connection, so the file's
                // countermeasures replace the old ones. A repeated id skips this step, so a second
                // group for the same experience adds to the first group's measures.
                if (newExperience.Id > 0 && Array.IndexOf(exparray, newExperience.Id) == -1)
                {
                    exparray[count] = newExperience.Id;
                    using (SingleTransactionScope ts =
                          DbAccesserFactory.TransactionScope(PdcaEntityDataProvider.ConnectionStringName,
                                                      System.Data.IsolationLevel.Unspecified))
                    {
                        EntityList<Measures> mList = expController.GetMeasures(newExperience.Id);
                        foreach (var b in mList)
                        {
                            if (b != null)
                            {
                                b.PersistenceStatus = PersistenceStatus.Remove;
                                RepositoryFactory.Save(b);
                            }
                        }
                        ts.Complete();
                    }
                }
                #endregion


                // count advances for every saved group, repeats included; since groups never
                // outnumber rows, it stays below allcount when used as the next exparray slot.
                count += 1;
                ProcessDetailData(newExperience, proExperience.DetailInfo.ToList());
            }
            // Runs once after all groups, so each experience's categories reflect every row that
            // mapped to it.
            SaveMeasures();
        }
        #endregion

        /// <summary>
        /// For each recorded id, links each non-empty subcategory name from exqctable through an
        /// ExpQualityCategory when no link exists yet, then stores the names joined by commas in
        /// QualityCategory. For example, rows with "A" and "B" give "A,B", and a name repeats if
        /// several rows carry it.
        /// </summary>
        private void SaveMeasures()
        {
            if (exparray != null)
            {
                string qctype = string.Empty;
                StringBuilder strBuilder = new StringBuilder();
                foreach (var lastarr in exparray)
                {
                    var expController = AppRuntime.Service.Resolve<ExperienceController>();
                    DataRow[] result = exqctable.Select("Id = " + lastarr.ToString() + " ");
                    foreach (var t in result)
                    {
                        if (t != null && !string.IsNullOrEmpty(t[QcNameStr].ToString()))
                        {
                            strBuilder.Append(t[QcNameStr]?.ToString() + ",");
                            // The category is resolved by name here, and resolved again below to
                            // set QualityCategoryId on the new link.
                            var qc = expController.GetExpQualityCategorys(lastarr, expController.GetItemCategorys(t[QcNameStr].ToString()).Id);
                            if (qc == null)
                            {
                                var tmp = new ExpQualityCategory();
                                tmp.ExperienceId = lastarr;
                                tmp.QualityCategoryId = expController.GetItemCategorys(t[QcNameStr].ToString()).Id;
                                RepositoryFactory.Save(tmp);
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(strBuilder.ToString()) && strBuilder.ToString() != string.Empty)
                    {
                        qctype = strBuilder.ToString().TrimEnd(',');
                        var exp = expController.GetExperienceById(lastarr);
                        exp.QualityCategory = qctype;
                        RepositoryFactory.Save(exp);
                        // A fresh builder for each experience keeps one id's names out of the next
                        // id's list.
                        strBuilder = new StringBuilder();
                    }
                }
            }
        }



        #region 业务函数
        // 存储处理已经保存的row
        double[] exparray;
        System.Data.DataTable exqctable;

        /// <summary>
        /// 处理具体行数据
        /// </summary>
        private void ProcessDetailData(Experience mainData, List<DataRow> detailRows)
        {
            int i = 0;
            if (mainData != null)
            {
                foreach (var drow in detailRows)
                {

                    // Every detail row adds its subcategory text to exqctable, even when empty;
                    // SaveMeasures ignores empty names.
                    var dr = exqctable.NewRow();
                    dr["Id"] = mainData.Id;
                    dr[QcNameStr] = drow[ColIndex("质量小类")].ToString();
                    exqctable.Rows.Add(dr);
                    i += 1;

                    // Scans 对策1 to 对策10. Each non-empty cell becomes one trimmed Measures row,
                    // saved straight away and outside the deletion transaction. A cell holding
                    // only spaces passes the emptiness check and is saved as an empty measure.
                    for (var col = 0; col < 10; col++)
                    {
                        string tmp = drow[ColIndex(String.Format("对策{0}", (col + 1).ToString()))].ToString();
                        if (!string.IsNullOrEmpty(tmp))
                        {
                            var msEntityRow = new Measures();
                            msEntityRow.ExperienceId = mainData.Id;
                            msEntityRow.Measure = drow[ColIndex(String.Format("对策{0}", (col + 1).ToString()))].ToString().Trim();
                            RepositoryFactory.Save(msEntityRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 返回列索引
        /// </summary>
        private int ColIndex(string columnName)
        {
            // Returns -1 for a name that is not in ColumnNameList, and the DataRow accessors then
            // throw for that index.
            return ColumnNameList.IndexOf(columnName);
        }

        #region 数据校验函数
        /// <summary>
        /// 质量小类
        /// </summary>
        private Dictionary<string, Enum> dicQualityTypeRange;
        /// <summary>
        /// Fills dicQualityCategory by ref; processing uses the raw subcategory text instead of
        /// this dictionary.
        /// </summary>
        private bool ValidQualityCategory(object obj, out string messageTip, DataRow dr)
        {
            return(ExperienceDataValid.ValidQualityCategory(ref dicQualityCategory, obj.ToString(), out messageTip));
        }

        /// <summary>
        /// 问题类型
        /// </summary>
        private bool ValidQualityType(object obj, out string messageTip, DataRow dr)
        {
            // Fills dicQualityTypeRange, whose Enum values ProcessBusinessDataHandle casts to
            // QualityType.
            return ExperienceDataValid.ValidQualityType(ref dicQualityTypeRange, obj.ToString(), out messageTip);
        }


        private Dictionary<string, double> dicDefectCode;
        /// <summary>
        /// 缺陷代码
        /// </summary>
        private bool ValidDefect(object obj, out string messageTip, DataRow dr)
        {
            var def = obj.ToString();
            return ExperienceDataValid.ValidDefect(ref dicDefectCode, def, out messageTip);
        }
        private Dictionary<string, double> dicDefectLevel;


        private Dictionary<string, double> dicQualityCategory;

        private Dictionary<string, Enum> dicReasonCategoryRange;
        /// <summary>
        /// 原因分类
        /// </summary>
        private bool ValidReasonCategory(object obj, out string messageTip, DataRow dr)
        {
            // Fills dicReasonCategoryRange, whose Enum values ProcessBusinessDataHandle casts to
            // ReasonCategory.
            return ExperienceDataValid.ValidReasonCategory(ref dicReasonCategoryRange, obj.ToString(), out messageTip);
        }
        #endregion
        #endregion
    }
}
