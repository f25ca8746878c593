/*
 * Imports spreadsheet rows that define item inspection standards and their detail items, then
 * saves them. CreaetColumnValid registers one rule per column, and several of those rules fill
 * lookup dictionaries that map cell text to ids or enum values as they check each cell.
 * ProcessBusinessDataHandle later reads those same dictionaries with direct indexers, so the
 * validators must have seen the rows before it runs. Rows are grouped into standards by their
 * header columns, and each group is matched to a stored standard or becomes a new one. Its detail
 * rows are built and checked by ValidInspDetail, and each standard that keeps at least one detail
 * is saved in its own transaction. Failures are written into the rows' message column instead of
 * stopping the import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Common.Models;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Utils;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.ImportInspection;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.Standards.Imports;

namespace CYVIVO.QMS.Standards.ImportItemInspection
{
    /// <summary>
    /// 物料检验标准配置导入业务逻辑处理类
    /// </summary>
    [Service(FallbackType = typeof(ImportItemInspectionHandle), ServiceLifeStyle = ServiceLifeStyle.PerScope)]
    public class ImportItemInspectionHandle : IDisposable, IBusinessImport
    {
        //存储已导入检验类型的字典
        private Dictionary<string, Enum> dicInspectionTypeRange;
        //存储已导入物料的字典
        private Dictionary<string, double> dicItemCode;
        //存储已导入检验类别的字典
        private Dictionary<string, string> dicCategoryRange;
        //存储已导入检验标识的字典
        private Dictionary<string, Enum> dicCheckTagRange;
        //存储已导入检验方式的字典
        private Dictionary<string, Dictionary<string, double>> dicInspectionModeRange;
        //存储已导入抽样过程的字典
        private Dictionary<string, double> dicSamplingStepCode;
        //存储已导入缺陷等级的字典
        private Dictionary<string, double> dicDefectGradeRange;
        //存储已导入单位的字典
        private Dictionary<string, double> dicUnit;
        //存储已导入规格下限符号的字典
        private Dictionary<string, Enum> dicLimitLowComare;
        //存储已导入规格上限符号的字典
        private Dictionary<string, Enum> dicLimitMaxCompare;
        //存储已导入项目类别的字典
        private Dictionary<string, Enum> dicInspectionCategoryRange;
        //存储已导入周期类型的字典
        private Dictionary<string, Enum> dicPeriodTypeRange;

        //需要导入的Excel列名称
        public List<string> ColumnNameList { get; set; } = new List<string> { "检验类型", "物料编码",
            "产品型号", "检验标准名称", "检验标准版本", "草丝系列", "标称克重", "根数", "检验类别", "检验项目", "检验工具", "检验标识",
            "检验方式", "是否必检", "检测依据", "缺陷等级", "技术要求", "抽样过程", "规格下限", "规格上限", "标准值", "标准范围", "内控值", "内控范围",
            "单位名称", "生效日期", "失效日期", "项目类别", "周期类型", "间隔周期", "工序", "客户", "是否美加", "是否澳", "备注"};
        //验证列是否可以为空字典
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Rebuilds ColumnValidList from scratch, keyed by the same names as ColumnNameList, and
        /// returns this so the call can be chained. The custom validators that take a DataRow read
        /// neighbouring cells of the same row through ColIndex. Because of that, their results
        /// depend on both the cell being checked and the other columns, such as the check tag, the
        /// inspection type or the upper limit.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            // A new dictionary is made on every call, so calling this twice does not trip
            // Dictionary.Add on duplicate keys.
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add("检验类型", new ValidColumn(ImportDataType.String, true, ValidInspectionType));
            ColumnValidList.Add("物料编码", new ValidColumn(ImportDataType.Object, false, ValidItem));
            ColumnValidList.Add("产品型号", new ValidColumn(ImportDataType.NoEmptyString, false, length: 100));
            ColumnValidList.Add("检验标准名称", new ValidColumn(ImportDataType.NoEmptyString, true, length: 100));
            ColumnValidList.Add("检验标准版本", new ValidColumn(ImportDataType.Decimal, true));
            ColumnValidList.Add("草丝系列", new ValidColumn(ImportDataType.NoEmptyString, false, length: 100));
            ColumnValidList.Add("标称克重", new ValidColumn(ImportDataType.NoEmptyString, false, length: 40));
            ColumnValidList.Add("根数", new ValidColumn(ImportDataType.NoEmptyString, false, length: 40));
            ColumnValidList.Add("检验类别", new ValidColumn(ImportDataType.Object, true, ValidCategory));
            ColumnValidList.Add("检验项目", new ValidColumn(ImportDataType.NoEmptyString, true, length: 40));
            ColumnValidList.Add("检验工具", new ValidColumn(ImportDataType.NoEmptyString, true, length: 40));
            ColumnValidList.Add("检验标识", new ValidColumn(ImportDataType.String, true, ValidCheckTag));
            ColumnValidList.Add("检验方式", new ValidColumn(ImportDataType.String, true, ValidInspectionMode));
            ColumnValidList.Add("是否必检", new ValidColumn(ImportDataType.Bool, true));
            ColumnValidList.Add("检测依据", new ValidColumn(ImportDataType.NoEmptyString, true, length: 1000));
            ColumnValidList.Add("缺陷等级", new ValidColumn(ImportDataType.String, true, ValidDefectGrade));
            ColumnValidList.Add("技术要求", new ValidColumn(ImportDataType.NoEmptyString, true, length: 1000));
            ColumnValidList.Add("抽样过程", new ValidColumn(ImportDataType.Object, true, ValidSamplingStepCode));
            // The lower limit, upper limit and unit columns carry only a validator and no data
            // type. Whether these cells may be empty is decided inside ValidLIMIT_LOW,
            // ValidLIMIT_MAX and ValidUnit from the row's check tag.
            ColumnValidList.Add("规格下限", new ValidColumn(valFunc: ValidLIMIT_LOW));
            ColumnValidList.Add("规格上限", new ValidColumn(valFunc: ValidLIMIT_MAX));
            ColumnValidList.Add("标准值", new ValidColumn(ImportDataType.Decimal, false));
            ColumnValidList.Add("标准范围", new ValidColumn(ImportDataType.Decimal, false));
            ColumnValidList.Add("内控值", new ValidColumn(ImportDataType.Decimal, false));
            ColumnValidList.Add("内控范围", new ValidColumn(ImportDataType.Decimal, false));
            ColumnValidList.Add("单位名称", new ValidColumn(valFunc: ValidUnit));
            ColumnValidList.Add("生效日期", new ValidColumn(ImportDataType.DateTime, true));
            ColumnValidList.Add("失效日期", new ValidColumn(ImportDataType.DateTime, false));
            ColumnValidList.Add("项目类别", new ValidColumn(ImportDataType.String, true, ValidInspectionCategory));
            ColumnValidList.Add("周期类型", new ValidColumn(ImportDataType.String, false, ValidPeriodType));
            ColumnValidList.Add("间隔周期", new ValidColumn(ImportDataType.NullableInt, false));
            ColumnValidList.Add("工序", new ValidColumn(ImportDataType.Object, false, ValidProcess));
            ColumnValidList.Add("客户", new ValidColumn(ImportDataType.Object, false, ValidCustomer));
            ColumnValidList.Add("是否美加", new ValidColumn(ImportDataType.Bool, false));
            ColumnValidList.Add("是否澳", new ValidColumn(ImportDataType.Bool, false));
            ColumnValidList.Add("备注", new ValidColumn(ImportDataType.NoEmptyString, false, length: 200));
            return this;
        }

        /// <summary>
        /// Standard dispose pattern: releases the cached lookups and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each listed cache that is non-null is cleared and then set to null, whatever the value
        /// of the disposing flag. ValidProcess, ValidCustomer, ValidUnit and the limit validators
        /// recreate their caches when they find null.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (dicInspectionTypeRange != null)
            {
                dicInspectionTypeRange.Clear();
                dicInspectionTypeRange = null;
            }
            if (dicItemCode != null)
            {
                dicItemCode.Clear();
                dicItemCode = null;
            }
            if (dicCategoryRange != null)
            {
                dicCategoryRange.Clear();
                dicCategoryRange = null;
            }
            if (dicCheckTagRange != null)
            {
                dicCheckTagRange.Clear();
                dicCheckTagRange = null;
            }
            if (dicInspectionModeRange != null)
            {
                dicInspectionModeRange.Clear();
                dicInspectionModeRange = null;
            }
            if (dicSamplingStepCode != null)
            {
                dicSamplingStepCode.Clear();
                dicSamplingStepCode = null;
            }
            if (dicDefectGradeRange != null)
            {
                dicDefectGradeRange.Clear();
                dicDefectGradeRange = null;
            }
            if (dicUnit != null)
            {
                dicUnit.Clear();
                dicUnit = null;
            }
            if (dicLimitLowComare != null)
            {
                dicLimitLowComare.Clear();
                dicLimitLowComare = null;
            }
            if (dicLimitMaxCompare != null)
            {
                dicLimitMaxCompare.Clear();
                dicLimitMaxCompare = null;
            }
            // The process and customer caches are cleared here just like the lazily created ones.
            if (dicProcess != null)
            {
                dicProcess.Clear();
                dicProcess = null;
            }
            if (dicCustomerName != null)
            {
                dicCustomerName.Clear();
                dicCustomerName = null;
            }
        }

        /// <summary>
        /// Unlike the other caches, these two start as empty dictionaries. They map a process code
        /// and a customer name to the database id, and are filled by ValidProcess and
        /// ValidCustomer.
        /// </summary>
        Dictionary<string, double> dicProcess = new Dictionary<string, double>();
        Dictionary<string, double> dicCustomerName = new Dictionary<string, double>();


        /// <summary>
        /// 数据整理->业务数据的整理与验证
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Rows that agree on all seven header cells form one standard, and every cell in a
            // group becomes one of its detail items. Remark is part of the key, so two rows that
            // differ only in remark become two separate standards. For example, three rows sharing
            // type, item, model, name, customer, version and remark give one group whose
            // DetailInfo holds those three rows. StandardId is a fresh GUID for each group, used
            // only to find that group's stored standard in the lookup result.
            var mainDataGroupRow = drs.GroupBy(g => new
            {
                InspectionType = g.Field<string>(ColIndex("检验类型")),
                ItemCode = g.Field<string>(ColIndex("物料编码")),
                Model = g.Field<string>(ColIndex("产品型号")),
                Name = g.Field<string>(ColIndex("检验标准名称")),
                CustomerName = g.Field<string>(ColIndex("客户")),
                Version = g.Field<string>(ColIndex("检验标准版本")),
                Remark = g.Field<string>(ColIndex("备注"))
            }).Select(proInspStandard =>
                  new
                  {
                      InspectionType = proInspStandard.Key.InspectionType,
                      ItemCode = proInspStandard.Key.ItemCode,
                      Model = proInspStandard.Key.Model,
                      Name = proInspStandard.Key.Name,
                      CustomerName = proInspStandard.Key.CustomerName,
                      Version = proInspStandard.Key.Version,
                      Remark = proInspStandard.Key.Remark,
                      DetailInfo = proInspStandard,
                      StandardId = Guid.NewGuid().ToString("N")
                  }).ToList();

            // Created here if no validator has built it yet, so the GetValue lookups below have a
            // dictionary to read.
            if (dicItemCode == null) dicItemCode = new Dictionary<string, double>();
            StandardsController standardsController = AppRuntime.Service.Resolve<StandardsController>();
            //物料检验获取已存在的配置
            //1:查询 物料代码, 检验类型,物料ID，标准编号，版本号作为key
            var proInspStandardCriList = mainDataGroupRow.Select(p =>
            new ImportInspStandardModel()
            {
                InspectionType = (Core.Inspections.InspectionType)dicInspectionTypeRange[p.InspectionType],
                ItemId = dicItemCode.GetValue<double?>(p.ItemCode),
                Model = p.Model,
                Name = p.Name,
                CustomerId = dicCustomerName.GetValue<double?>(p.CustomerName),
                Version = p.Version,
                StandardId= p.StandardId
            }).ToList();
            //2:查询符合主表条件的物料检验
            var proInspStandardDic = standardsController.GetItemInspStandardDic(proInspStandardCriList);

            // Collects only the standards that end up with at least one accepted detail, and only
            // these are saved below.
            EntityList<ItemInspectionStandard> mainData = new EntityList<ItemInspectionStandard>();

            //批量创建Id
            var mainIdList = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<ItemInspectionStandard>(mainDataGroupRow.Count);
            // Ids are reserved in bulk: one per group for new standards and one per row for
            // details. A group matched to a stored standard keeps its own id and does not take one
            // from mainIdGetter.
            EntityIdGetter mainIdGetter = new EntityIdGetter(mainIdList);
            var detailIdList = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<ItemInspectionStandardDetail>(drs.Length);
            EntityIdGetter detailIdGetter = new EntityIdGetter(detailIdList);

            //检验标准迭代
            for (int i = 0; i < mainDataGroupRow.Count; i++)
            {
                // The item id is looked up only for a non-empty code, using the indexer. A
                // non-empty code therefore must already be cached by ValidItem.
                var g = mainDataGroupRow[i];
                //物料ID
                double? itemId = null;
                if (g.ItemCode.IsNotEmpty()) itemId = dicItemCode[g.ItemCode];
                var InspectionType = (Core.Inspections.InspectionType)dicInspectionTypeRange[g.InspectionType];

                ItemInspectionStandard mainRow;
                //通过关键字查找对应的数据库物料检验，如果存在
                proInspStandardDic.TryGetValue(g.StandardId, out mainRow);//获取数据库中同版本号的物料检验标准
                // With no stored match, a new standard is filled from the group's header values.
                // With a match, only its remark is updated, because the remark is not part of the
                // lookup criteria.
                if (mainRow == null)
                {
                    mainRow = new ItemInspectionStandard();
                    mainRow.InspectionType = InspectionType;
                    mainRow.ItemId = itemId;
                    mainRow.Model = g.Model;
                    mainRow.Name = g.Name;
                    mainRow.CustomerId = dicCustomerName.GetValue<double?>(g.CustomerName);
                    mainRow.Version = g.Version;
                    mainRow.Remark = g.Remark;
                    mainRow.Id = mainIdGetter.GetNextId();
                }
                else
                {
                    if (mainRow.Remark != g.Remark) mainRow.Remark = g.Remark;
                }

                // An exception here covers the whole group. It is appended to the message cell of
                // every row in the group, and the standard is not queued for saving. This includes
                // KeyNotFoundException from the dictionary lookups inside ProcessDetailData, which
                // sit outside that method's own try block.
                try
                {
                    // flg is true when at least one detail row passed ValidInspDetail, and only
                    // then is the standard kept.
                    var flg = ProcessDetailData(mainRow, g.DetailInfo.ToList(), detailIdGetter);
                    if (flg)
                        mainData.Add(mainRow);
                }
                catch (Exception ex)
                {
                    //记录错误信息
                    string msg = ex.GetBaseException()?.Message;
                    g.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, msg);
                }
            }

            // Each standard is saved and completed in its own transaction scope, and exceptions
            // here are not caught. A failure on one standard therefore ends the loop, while
            // standards completed earlier in the loop stay saved.
            foreach (var e in mainData)
            {
                using (var transactionScope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName))
                {
                    RepositoryFactory.SaveIngoreValidations(e);
                    transactionScope.Complete();
                }
            }
        }

        /// <summary>
        /// Builds one ItemInspectionStandardDetail per row and validates it against the standard. A
        /// detail that passes is added to mainData.ItemDetailList. The method returns true as soon
        /// as any row has passed, and false when every row failed or detailRows is empty.
        /// </summary>
        private bool ProcessDetailData(ItemInspectionStandard mainData, List<DataRow> detailRows, EntityIdGetter detailIdGetter)
        {
            //物料检验标准项目是否可以导入的标志，默认false
            bool mainDataFlag = false;
            foreach (var row in detailRows)
            {
                #region 1：解析详细数据行的格式

                // The raw inspection-type text is kept because dicInspectionModeRange is keyed
                // first by that text.
                string inspectionName = row[ColIndex("检验项目")].ToString();
                string inspectionType = row[ColIndex("检验类型")].ToString();

                #region（1）首次添加处理
                var inspectionItem = new ItemInspectionStandardDetail();
                // The detail id is taken before validation, so rows that later fail still use up
                // one of the reserved ids.
                inspectionItem.Id = detailIdGetter.GetNextId();
                inspectionItem.ItemInspectionId = mainData.Id;
                // The lookups below use indexers. A value that no validator cached throws
                // KeyNotFoundException, which is not caught in this method and fails the whole
                // group in ProcessBusinessDataHandle.
                inspectionItem.Category = dicCategoryRange[row[ColIndex("检验类别")].ToString()];
                inspectionItem.Name = inspectionName;
                inspectionItem.TestTool = row[ColIndex("检验工具")].ToString();
                inspectionItem.CheckTag = (CheckTag)dicCheckTagRange[row[ColIndex("检验标识")].ToString()];
                // Two-level lookup: the inspection-type text selects the mode table, and the mode
                // name selects the mode id.
                inspectionItem.InspectionModeId = dicInspectionModeRange[inspectionType][row[ColIndex("检验方式")].ToString()];
                // Only the exact text 是 counts as true. Any other text, including empty, gives
                // false, and the same rule applies to the two customer-region flags below.
                inspectionItem.IsSuitable = row[ColIndex("是否必检")].ToString() == "是";
                inspectionItem.InspectionBasis = row[ColIndex("检测依据")].ToString();
                inspectionItem.GrassSilkSeries = row[ColIndex("草丝系列")].ToString();
                inspectionItem.StandardWeight = row[ColIndex("标称克重")].ToString();
                inspectionItem.RootQty = row[ColIndex("根数")].ToNullDecimal();
                inspectionItem.StandardVal = row[ColIndex("标准值")].ToNullDecimal();
                inspectionItem.StandardRange = row[ColIndex("标准范围")].ToNullDecimal();
                inspectionItem.InternalControlVal = row[ColIndex("内控值")].ToNullDecimal();
                inspectionItem.InternalControlRange = row[ColIndex("内控范围")].ToNullDecimal();
                inspectionItem.UacCustomer = row[ColIndex("是否美加")].ToString() == "是";
                inspectionItem.IsAustralia = row[ColIndex("是否澳")].ToString() == "是";
                string process = row[ColIndex("工序")].ToString();
                // The process is optional. When it is given, it must already be in dicProcess,
                // which ValidProcess fills.
                if (!string.IsNullOrEmpty(process))
                {
                    inspectionItem.ProcessId = dicProcess[process];
                }
                string defectGradeCode = row[ColIndex("缺陷等级")].ToString();
                // The defect grade and sampling step have no empty check here, so their codes must
                // have been cached by their validators.
                inspectionItem.DefectGradeId = dicDefectGradeRange[defectGradeCode];
                inspectionItem.TechnicalRequirements = row[ColIndex("技术要求")].ToString();
                inspectionItem.SamplingStepId = dicSamplingStepCode[row[ColIndex("抽样过程")].ToString()];
                //规格下限字段转换为规格值跟规格下限符号
                string limitLowStr = row[ColIndex("规格下限")].ToString();
                // The lower limit cell holds a comparison symbol followed by a number. The first
                // character is looked up in dicLimitLowComare, and the rest is parsed as a
                // decimal. For example, a valid symbol followed by 12.5 gives LimitLow 12.5. The
                // value and the symbol are always set together.
                if (!string.IsNullOrEmpty(limitLowStr))
                {
                    inspectionItem.LimitLow = decimal.Parse(limitLowStr.Substring(1));
                    inspectionItem.LimitLowCompare = (CompareType)dicLimitLowComare[limitLowStr[0].ToString()];
                }
                //规格上限字段转换为规格值跟规格上限符号
                string limitMaxStr = row[ColIndex("规格上限")].ToString();
                // The upper limit follows the same symbol-plus-number layout, using
                // dicLimitMaxCompare for the symbol.
                if (!string.IsNullOrEmpty(limitMaxStr))
                {
                    inspectionItem.LimitMax = decimal.Parse(limitMaxStr.Substring(1));
                    inspectionItem.LimitMaxCompare = (CompareType)dicLimitMaxCompare[limitMaxStr[0].ToString()];
                }
                string unitStr = row[ColIndex("单位名称")].ToString();
                // The unit is resolved only when given. ValidUnit has cached the name whenever the
                // check tag required a unit.
                if (!string.IsNullOrEmpty(unitStr))
                {
                    inspectionItem.UnitId = dicUnit[unitStr];
                }
                // Dates are set only when TransferDate succeeds, so an empty or unconvertible end
                // date leaves EffectiveEndTime unset.
                if (ValidColumn.TransferDate(row[ColIndex("生效日期")], out var EffectiveStartTime))
                {
                    inspectionItem.EffectiveStartTime = EffectiveStartTime;
                }

                if (ValidColumn.TransferDate(row[ColIndex("失效日期")], out var EffectiveEndTime))
                {
                    inspectionItem.EffectiveEndTime = EffectiveEndTime;
                }

                var inspectionCategory = row[ColIndex("项目类别")].ToString();
                // The item category must be cached by ValidInspectionCategory. It decides below
                // whether the period columns are read at all.
                inspectionItem.InspectionCategory = (InspectionCategory)dicInspectionCategoryRange[inspectionCategory];
                //类别是周期检，则存在周期检验类型和间隔周期
                if (inspectionItem.InspectionCategory == InspectionCategory.RecurInsp)
                {
                    string periodTypeStr = row[ColIndex("周期类型")].ToString();
                    if (!string.IsNullOrEmpty(periodTypeStr))
                        inspectionItem.PeriodType = (PeriodType)dicPeriodTypeRange[periodTypeStr];
                    // An empty interval leaves Period null so row validation reports it.
                    string periodStr = row[ColIndex("间隔周期")].ToString();
                    if (!string.IsNullOrEmpty(periodStr))
                        inspectionItem.Period = Convert.ToInt32(periodStr);
                }
                #endregion

                #endregion

                #region 2：验证 明细数据行

                // A failure in this block rejects only this row. Its message is written to the
                // row, and the remaining rows of the group are still processed.
                try
                {
                    ValidInspDetail(inspectionItem, mainData, row);
                    // Reaching this point means the detail passed, so the standard has at least
                    // one item worth saving.
                    mainDataFlag = true;

                    mainData.ItemDetailList.Add(inspectionItem);
                }
                catch (Exception ex)
                {
                    //记下异常信息
                    string msg = ex.GetBaseException()?.Message;
                    // Appends to any message the row already carries. A null message becomes an
                    // empty string before concatenation.
                    row[ImportDataHandle.MessageColumnName] = row[ImportDataHandle.MessageColumnName]?.ToString() + msg;
                }
                #endregion
            }
            // True if any detail row was accepted, otherwise false.
            return mainDataFlag;
        }

        /// <summary>
        /// 根据列名获取索引下标
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            // The column's position in ColumnNameList is used as the DataRow column index, so the
            // table's columns must follow this list's order. An unknown name returns -1, and
            // indexing a DataRow with -1 throws IndexOutOfRangeException.
            return ColumnNameList.IndexOf(columnName);
        }

        #region 业务数据自定义验证

        /// <summary>
        /// 检验类型验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dr"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidInspectionType(object obj, out string messageTip, DataRow dr)
        {
            // A shared check validates the type text and caches it in dicInspectionTypeRange,
            // which is passed by ref. The extra rule below applies only after that check succeeds.
            bool valid = true;
            string code = obj.ToString();
            valid = BussinessDataValid.ValidInspectionType(ref dicInspectionTypeRange, CYVIVO.Core.Inspections.InspectionType.IQC.ToString(), code, out messageTip);

            if (valid)
            {
                CYVIVO.Core.Inspections.InspectionType inspectionType = (CYVIVO.Core.Inspections.InspectionType)dicInspectionTypeRange[code];
                string process = dr[ColIndex("工序")].ToString();
                // First-sample, patrol and sampling in-process inspections need a non-blank
                // process cell. Every other type passes without one.
                switch (inspectionType)
                {
                    case CYVIVO.Core.Inspections.InspectionType.IPQC_FIRSTSAMPLE:
                    case CYVIVO.Core.Inspections.InspectionType.IPQC_PATROL:
                    case CYVIVO.Core.Inspections.InspectionType.IPQC_SAMPLING:
                        if (process.IsNullOrWhiteSpace())
                        {
                            messageTip = "[首检、巡检、抽检],工序必填!".L10N();
                            valid = false;
                        }
                        break;
                    default:
                        break;
                }
            }
            return valid;
        }

        /// <summary>
        /// 物料编码验证（不能为空，且必须存在于系统）
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dr"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidItem(object obj, out string messageTip, DataRow dr)
        {
            // Delegates to the shared item check, which fills dicItemCode by ref. That cache is
            // later read with the indexer for every non-empty item code.
            return BussinessDataValid.ValidItem(ref dicItemCode, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 检验类别验证（根据检验类型的数据字典判断）
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dr"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidCategory(object obj, out string messageTip, DataRow dr)
        {
            // Delegates to the shared category check against the named dictionary and fills
            // dicCategoryRange by ref.
            return BussinessDataValid.ValidCategory(ref dicCategoryRange, obj.ToString(), out messageTip, "QMS_CATEGORY");
        }

        /// <summary>
        /// 检验标识验证（导入为中文，对应枚举字段英文）
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dr"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidCheckTag(object obj, out string messageTip, DataRow dr)
        {
            // Delegates to the shared check-tag check and fills dicCheckTagRange. The limit and
            // unit validators read this cache to decide their rules.
            return BussinessDataValid.ValidCheckTag(ref dicCheckTagRange, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 检验方式验证（根据检验类型，到下拉列表中验证）
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dr"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidInspectionMode(object obj, out string messageTip, DataRow dr)
        {
            // If the row's inspection type is not in dicInspectionTypeRange, this check passes
            // silently, because the type column reports its own error. A row's mode is only
            // checked when its type text has already been cached.
            var inspectionType = dr[ColIndex("检验类型")].ToString();
            bool result = true;
            messageTip = string.Empty;
            if (dicInspectionTypeRange.ContainsKey(inspectionType))
            {
                if (dicInspectionModeRange == null)
                {
                    dicInspectionModeRange = new Dictionary<string, Dictionary<string, double>>();
                }
                // The mode query takes no inspection type. Each distinct type text therefore gets
                // its own entry holding the same full mode list, loaded once per type text and
                // keyed by mode name.
                if (!dicInspectionModeRange.ContainsKey(inspectionType))
                {
                    Dictionary<string, double> dictemp = new Dictionary<string, double>();
                    EntityList<InspectionMode> inspectionModes = AppRuntime.Service.Resolve<InspectionItemController>().GetInspectionModes(null, string.Empty);
                    foreach (InspectionMode inspectionMode in inspectionModes)
                    {
                        dictemp.Add(inspectionMode.Name, inspectionMode.Id);
                    }
                    dicInspectionModeRange.Add(inspectionType, dictemp);
                }
                if (!dicInspectionModeRange[inspectionType].ContainsKey(obj.ToString()))
                {
                    // The message lists every accepted mode name for this type, joined with 、.
                    messageTip = "只能选择".L10N() + string.Join("、", dicInspectionModeRange[inspectionType].Keys);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 缺陷等级验证（检验类型为进料检验验证 ，不能为空，且必须存在于系统）
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dr"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidDefectGrade(object obj, out string messageTip, DataRow dr)
        {
            // Delegates to the shared defect-grade check and fills dicDefectGradeRange, which
            // ProcessDetailData reads with an indexer.
            return BussinessDataValid.ValidDefectGrade(ref dicDefectGradeRange, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 抽样过程验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dr"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidSamplingStepCode(object obj, out string messageTip, DataRow dr)
        {
            // Delegates to the shared sampling-step check and fills dicSamplingStepCode, mapping
            // the code to the step id.
            return BussinessDataValid.ValidSamplingStepCode(ref dicSamplingStepCode, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 规格下限验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dr"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidLIMIT_LOW(object obj, out string messageTip, DataRow dr)
        {
            // Reads the row's check tag and raw upper limit, because the rule for this cell
            // depends on both.
            string CheckTagVal = dr[ColIndex("检验标识")].ToString();
            string LIMIT_MAXVal = dr[ColIndex("规格上限")].ToString();
            bool valid = true;
            messageTip = string.Empty;
            // The symbol table is built once from the CompareType labels and reused for later
            // rows. Its keys are the single characters accepted as the first character of the
            // cell.
            if (dicLimitLowComare == null)
            {
                dicLimitLowComare = ImportExtension.GetEnumLabel(typeof(CompareType), "Greater");
            }
            // An empty check tag fails this cell with an empty message. The check-tag column
            // itself reports why.
            if (CheckTagVal.IsNullOrEmpty())
            {
                return false;
            }

            string itStr = obj.ToString().Trim();
            // An unknown check tag skips this check. The check-tag column reports its own error.
            if (dicCheckTagRange.ContainsKey(CheckTagVal) && (CheckTag)dicCheckTagRange[CheckTagVal] == CheckTag.Var && string.IsNullOrEmpty(itStr) && string.IsNullOrEmpty(LIMIT_MAXVal))
            {
                messageTip = "和规格上限不能同时为空".L10N();
                valid = false;
                return valid;
            }

            // For a qualitative (Whether) tag the lower limit must be empty. For any other known
            // tag, a non-empty value needs at least two characters: a known symbol first, then
            // text that parses as a double. A lone number such as 5 fails the length test, while a
            // known symbol followed by 12.5 passes.
            if (dicCheckTagRange.ContainsKey(CheckTagVal))
            {
                if ((CheckTag)dicCheckTagRange[CheckTagVal] == CheckTag.Whether)
                {
                    if (!string.IsNullOrEmpty(itStr))
                    {
                        messageTip = "检测标识选择【定性】，规格下限必须为空".L10N();
                        valid = false;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(itStr))
                    {
                        if (itStr.Length < 2 || !dicLimitLowComare.ContainsKey(itStr[0].ToString()) || !double.TryParse(itStr.Substring(1), out double num))
                        {
                            messageTip = string.Format("输入的格式：({0})+数字".L10N(), string.Join("、", dicLimitLowComare.Keys));
                            valid = false;
                        }
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// 规格上限验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dr"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidLIMIT_MAX(object obj, out string messageTip, DataRow dr)
        {
            // Same rules as the lower limit, but with the less-than symbol set. The both-empty
            // rule and the empty-tag rule live only in ValidLIMIT_LOW, so this method does not
            // repeat them.
            string CheckTagVal = dr[ColIndex("检验标识")].ToString();
            bool valid = true;
            messageTip = string.Empty;
            if (dicLimitMaxCompare == null)
            {
                dicLimitMaxCompare = ImportExtension.GetEnumLabel(typeof(CompareType), "Less");
            }

            string itStr = obj.ToString().Trim();
            // An unknown or empty check tag skips every rule here, so the cell passes.
            if (dicCheckTagRange.ContainsKey(CheckTagVal))
            {
                if ((CheckTag)dicCheckTagRange[CheckTagVal] == CheckTag.Whether)
                {
                    if (!string.IsNullOrEmpty(itStr))
                    {
                        messageTip = "检测标识选择【定性】，规格上限必须为空".L10N();
                        valid = false;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(itStr))
                    {
                        if (itStr.Length < 2 || !dicLimitMaxCompare.ContainsKey(itStr[0].ToString()) || !double.TryParse(itStr.Substring(1), out double num))
                        {
                            messageTip = string.Format("输入的格式：({0})+数字".L10N(), string.Join("、", dicLimitMaxCompare.Keys));
                            valid = false;
                        }
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// 单位名称验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dr"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidUnit(object obj, out string messageTip, DataRow dr)
        {
            // The unit rule depends on the check tag. A qualitative tag requires an empty unit,
            // and any other known tag requires a unit name that exists in the system. An unknown
            // tag skips the check.
            string CheckTagVal = dr[ColIndex("检验标识")].ToString();
            bool valid = true;
            messageTip = string.Empty;
            if (dicUnit == null)
            {
                dicUnit = new Dictionary<string, double>();
            }
            string str = obj.ToString();

            if (dicCheckTagRange.ContainsKey(CheckTagVal))
            {
                if ((CheckTag)dicCheckTagRange[CheckTagVal] == CheckTag.Whether)
                {
                    if (!string.IsNullOrEmpty(str))
                    {
                        messageTip = "检测标识选择【定性】，单位名称必须为空".L10N();
                        valid = false;
                    }
                }
                else if (string.IsNullOrEmpty(str))
                {
                    messageTip = "检测标识选择【定量】，单位名称不能为空".L10N();
                    valid = false;
                }
                else if (!dicUnit.ContainsKey(str))
                {
                    var unit = AppRuntime.Service.Resolve<Items.Units.UnitsController>().GetUnitFromName(str);
                    if (unit != null)
                    {
                        dicUnit.Add(str, unit.Id);
                    }
                    else
                    {
                        messageTip = "不存在于系统".L10N();
                        valid = false;
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// 项目类别验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dr"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidInspectionCategory(object obj, out string messageTip, DataRow dr)
        {
            // Delegates to the shared item-category check and fills dicInspectionCategoryRange
            // with the enum value for each label.
            return BussinessDataValid.ValidInspectionCategory(ref dicInspectionCategoryRange, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 周期类型验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dr"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidPeriodType(object obj, out string messageTip, DataRow dr)
        {
            // Delegates to the shared period-type check and fills dicPeriodTypeRange. That cache
            // is read only for periodic items with a non-empty period type.
            return BussinessDataValid.ValidPeriodType(ref dicPeriodTypeRange, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 工序验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dr"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidProcess(object obj, out string messageTip, DataRow dr)
        {
            // Caches process code to id after a successful lookup. Codes that are not found are
            // not cached, so each occurrence queries again and reports 不存在于系统.
            bool valid = true;
            messageTip = string.Empty;
            if (dicProcess == null)
            {
                dicProcess = new Dictionary<string, double>();
            }
            string str = obj.ToString();

            if (!dicProcess.ContainsKey(str))
            {
                var process = AppRuntime.Service.Resolve<Tech.Processs.ProcessController>().GetProcess(str);
                if (process != null)
                {
                    dicProcess.Add(str, process.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// 客户验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dr"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidCustomer(object obj, out string messageTip, DataRow dr)
        {
            // Same caching pattern as ValidProcess, keyed by customer name. The cache is read both
            // when grouping standards and when matching stored ones.
            bool valid = true;
            messageTip = string.Empty;
            if (dicCustomerName == null)
            {
                dicCustomerName = new Dictionary<string, double>();
            }
            string str = obj.ToString();

            if (!dicCustomerName.ContainsKey(str))
            {
                var customer = AppRuntime.Service.Resolve<CSM.Customers.CustomerController>().GetCustomerFromName(str);
                if (customer != null)
                {
                    dicCustomerName.Add(str, customer.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// 物料检验明细数据行
        /// </summary>
        /// <param name="inspDetail">物料检验标准明细行</param>
        /// <param name="mainData">物料检验标准主数据</param>
        /// <param name="dr">当前数据行</param>
        private void ValidInspDetail(ItemInspectionStandardDetail inspDetail, ItemInspectionStandard mainData, DataRow dr)
        {
            //重复项判断
            if (mainData.ItemDetailList.Any(p => p.Name == inspDetail.Name && p.ProcessId == inspDetail.ProcessId && p != inspDetail
                && p.IsAustralia == inspDetail.IsAustralia && p.UacCustomer == inspDetail.UacCustomer //项目区分澳洲，美加客户
                && p.InspectionModeId == inspDetail.InspectionModeId))
            {
                throw new ValidationException("检验类型 {0} 物料 {1} 版本号 {2} 的检验标准在同一检验方式下已经存在检验项目 {3}"
                    .L10nFormat(EnumViewModel.EnumToLabel(mainData.InspectionType), dr["物料编码"], mainData.Version, inspDetail.Name));
            }
            //如果项目是周期检,则检验类型必须为工序检验或成品抽检
            if (inspDetail.InspectionCategory == CYVIVO.QMS.Common.InspectionCategory.RecurInsp &&
                mainData.InspectionType != CYVIVO.Core.Inspections.InspectionType.IPQC &&
                mainData.InspectionType != CYVIVO.Core.Inspections.InspectionType.FQC_SAMPLING)
            {
                throw new ValidationException("{0}不可以维护周期检项目。".L10nFormat(mainData.InspectionType.ToLabel()));
            }

            //如果项目是周期检验
            if (inspDetail.InspectionCategory == CYVIVO.QMS.Common.InspectionCategory.RecurInsp)
            {
                // A periodic item needs a period type, an interval and the must-inspect flag. The
                // first two stay null when their cells are empty.
                if (inspDetail.PeriodType == null)
                    throw new ValidationException("项目周期检的周期类型不能为空。".L10N());
                if (inspDetail.Period == null)
                    throw new ValidationException("项目周期检的间隔周期不能为空。".L10N());
                if (!inspDetail.IsSuitable)
                    throw new ValidationException("项目周期检要为必检。".L10N());
            }
            //如果主表为首检而从表抽样过程不是固定抽样，则验证不通过
            if (mainData.InspectionType == CYVIVO.Core.Inspections.InspectionType.IPQC_FIRSTSAMPLE && inspDetail.SamplingStep?.SamplingMethod != SamplingMethod.Fixed)
            {
                throw new ValidationException("首检的抽样过程只能是固定抽样".L10nFormat());
            }
            //如果主表为巡检而从表抽样过程为抽样方案，则验证不通过
            if (mainData.InspectionType == CYVIVO.Core.Inspections.InspectionType.IPQC_PATROL && inspDetail.SamplingStep?.SamplingMethod == SamplingMethod.Plan)
            {
                throw new ValidationException("巡检的抽样过程不能是抽样方案".L10nFormat());
            }
            // The end date must be strictly after the start date. When either date is missing, the
            // lifted comparison is false and the rule does not fire.
            if (inspDetail.EffectiveEndTime != null && inspDetail.EffectiveEndTime <= inspDetail.EffectiveStartTime)
                throw new ValidationException("失效日期不能小于或等于生效日期".L10nFormat());
            //如果规格下限和规格上限都有值且符号组合不包含等于时，规格值相等则无法导入
            if (inspDetail.LimitLowCompare != null && inspDetail.LimitLow != null && inspDetail.LimitMaxCompare != null && inspDetail.LimitMax != null
                && ((inspDetail.LimitLowCompare == CompareType.Less && inspDetail.LimitMaxCompare == CompareType.Greater)
                || (inspDetail.LimitLowCompare == CompareType.Less && inspDetail.LimitMaxCompare == CompareType.GreaterEqual)
                || (inspDetail.LimitLowCompare == CompareType.LessEqual && inspDetail.LimitMaxCompare == CompareType.Greater))
                && inspDetail.LimitLow == inspDetail.LimitMax)
            {
                throw new ValidationException("规格下限不能等于规格上限".L10N());
            }

            // Lifted decimal comparison: if either limit is null, this is false, so a single limit
            // never trips it.
            if (inspDetail.LimitLow > inspDetail.LimitMax)
            {
                throw new ValidationException("规格下限不能大于规格上限".L10N());
            }
            // Quantitative items need at least one limit, each given limit paired with its symbol,
            // and a unit. Parsing in ProcessDetailData always sets a limit and its symbol
            // together.
            if (inspDetail.CheckTag == CheckTag.Var)
            {
                if (inspDetail.LimitMax == null && inspDetail.LimitLow == null)
                {
                    throw new ValidationException("当检验标识为定量时，规格上限和规格下限不能同时为空".L10N());
                }
                if (inspDetail.LimitLowCompare == null && inspDetail.LimitLow != null)
                {
                    throw new ValidationException("当规格下限有值时，必须选择规格下限符号".L10N());
                }
                if (inspDetail.LimitLowCompare != null && inspDetail.LimitLow == null)
                {
                    throw new ValidationException("当规格下限符号不为空时，规格下限必须有值".L10N());
                }
                if (inspDetail.LimitMaxCompare == null && inspDetail.LimitMax != null)
                {
                    throw new ValidationException("当规格上限有值时，必须选择规格上限符号".L10N());
                }
                if (inspDetail.LimitMaxCompare != null && inspDetail.LimitMax == null)
                {
                    throw new ValidationException("当规格上限符号不为空时，规格上限必须有值".L10N());
                }

                // Checks the Unit property, while ProcessDetailData sets UnitId.
                if (inspDetail.Unit == null)
                {
                    throw new ValidationException("当检验标识为定量时，单位不能为空".L10N());
                }
            }
        }
        #endregion
    }
}
