/*
 * Imports category inspection standards from a table whose columns follow ColumnNameList.
 * CreaetColumnValid registers one rule per column, and the custom validators fill the lookup
 * dictionaries as a side effect, mapping cell text to ids or enum values.
 * ProcessBusinessDataHandle then groups the accepted rows into standard headers and matches them
 * against stored standards. It builds one detail per row through ProcessDetailData and checks each
 * detail with ValidInspDetail, then saves each surviving standard in its own transaction.
 * Validation has to run before processing, because processing reads those dictionaries with
 * indexers that throw KeyNotFoundException for text that was never cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Services;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.CSM.Customers;
using CYVIVO.Core.Inspections;
using CYVIVO.Tech.Processs;
using CYVIVO.Items.Units;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.QMS.ImportInspection;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Common.Models;
using CYVIVO.Utils;


namespace CYVIVO.QMS.Standards.Imports
{
    /// <summary>
    /// 导入类别检验标准处理类
    /// </summary>
    [Service(FallbackType = typeof(ImportCategoryInspHandle), ServiceLifeStyle = ServiceLifeStyle.PerLifetimeScope)]
    public class ImportCategoryInspHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// 检验类型私有变量
        /// </summary>
        private Dictionary<string, System.Enum> dicInspectionTypeRange;
        /// <summary>
        /// 质量分类私有变量
        /// </summary>
        private Dictionary<string, double> dicQualityCategory;
        /// <summary>
        /// 类别私有变量
        /// </summary>
        private Dictionary<string, string> dicCategoryRange;
        /// <summary>
        /// 检验标识私有变量
        /// </summary>
        private Dictionary<string, System.Enum> dicCheckTagRange;
        /// <summary>
        /// 检验方式私有变量
        /// </summary>
        private Dictionary<string, Dictionary<string, double>> dicInspectionModeRange;
        /// <summary>
        /// 缺陷等级私有变量
        /// </summary>
        private Dictionary<string, double> dicDefectGradeRange;
        /// <summary>
        /// 抽样过程私有变量
        /// </summary>
        private Dictionary<string, double> dicSamplingStepCode;
        /// <summary>
        /// 工序私有变量
        /// </summary>
        private Dictionary<string, double> dicProcess = new Dictionary<string, double>();
        /// <summary> 
        /// 单位私有变量
        /// </summary>
        private Dictionary<string, double> dicUnit;
        /// <summary>
        /// 客户私有变量
        /// </summary>
        private Dictionary<string, double> dicCustomerName = new Dictionary<string, double>();
        /// <summary>
        /// 规格下限关系符私有变量
        /// </summary>
        private Dictionary<string, System.Enum> dicLimitLowComare;
        /// <summary>
        /// 规格上限关系符私有变量
        /// </summary>
        private Dictionary<string, System.Enum> dicLimitMaxCompare;
        /// <summary>
        /// 项目类别私有变量
        /// </summary>
        private Dictionary<string, System.Enum> dicInspectionCategoryRange;
        /// <summary>
        /// 周期类型私有变量
        /// </summary>
        private Dictionary<string, System.Enum> dicPeriodTypeRange;

        /// <summary>
        /// 质量分类编码列名
        /// </summary>
        private const string categoryCodeColumnName = "质量分类编码";

        /// <summary>
        /// Gets or sets the column valid list.
        /// </summary>
        /// <value>The column valid list.</value>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        /// <summary>
        /// Gets or sets the column name list.
        /// </summary>
        /// <value>The column name list.</value>
        public List<string> ColumnNameList { get; set; } = new List<string>
        {
            "检验类型", "质量分类编码", "检验标准名称", "检验标准版本", "备注","检验类别","检验项目","检验工具",
            "检验标识","检验方式","是否必检","检测依据","缺陷等级","技术要求",
            "抽样过程","规格下限","规格上限","单位名称","生效日期","失效日期","项目类别","周期类型","间隔周期","工序","客户"
        };


        /// <summary>
        /// 创建各列的验证规则
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            // Replaces any earlier rule set. The keys are added in the same order as
            // ColumnNameList. Several validators read caches that earlier columns fill: inspection
            // mode reads the inspection types, and the limits and unit read the check tags. That
            // order matters if cells are checked in sequence.
            this.ColumnValidList = new Dictionary<string, ValidColumn>();
            // Besides the enum lookup, this validator also makes the process column required for
            // some inspection types.
            this.ColumnValidList.Add("检验类型", new ValidColumn(ImportDataType.Enum, true, ValidInspectionType));
            // Uses the shared constant so that this key, the ColumnNameList entry and the row
            // lookup in ValidInspDetail stay in step.
            this.ColumnValidList.Add(categoryCodeColumnName, new ValidColumn(ImportDataType.Custom, true, ValidQualityCategory));
            this.ColumnValidList.Add("检验标准名称", new ValidColumn(ImportDataType.String, true, 40));
            this.ColumnValidList.Add("检验标准版本", new ValidColumn(ImportDataType.Int, true));
            this.ColumnValidList.Add("备注", new ValidColumn(ImportDataType.String, false, 40));
            this.ColumnValidList.Add("检验类别", new ValidColumn(ImportDataType.Custom, true, ValidCategory));
            this.ColumnValidList.Add("检验项目", new ValidColumn(ImportDataType.String, true, 40));
            this.ColumnValidList.Add("检验工具", new ValidColumn(ImportDataType.String, true, 40));
            this.ColumnValidList.Add("检验标识", new ValidColumn(ImportDataType.Enum, true, ValidCheckTag));
            this.ColumnValidList.Add("检验方式", new ValidColumn(ImportDataType.Enum, true, ValidInspectionMode));
            this.ColumnValidList.Add("是否必检", new ValidColumn(ImportDataType.Bool, true));
            this.ColumnValidList.Add("检测依据", new ValidColumn(ImportDataType.String, true, 1000));
            this.ColumnValidList.Add("缺陷等级", new ValidColumn(ImportDataType.Enum, true, ValidDefectGrade));
            this.ColumnValidList.Add("技术要求", new ValidColumn(ImportDataType.String, true, 1000));
            this.ColumnValidList.Add("抽样过程", new ValidColumn(ImportDataType.Custom, true, ValidSamplingStepCode));
            // The required flag is null for both limits and the unit. Whether a value must be
            // present depends on the check tag, and the validator decides that.
            this.ColumnValidList.Add("规格下限", new ValidColumn(ImportDataType.Custom, null, ValidLIMIT_LOW));
            this.ColumnValidList.Add("规格上限", new ValidColumn(ImportDataType.Custom, null, ValidLIMIT_MAX));
            this.ColumnValidList.Add("单位名称", new ValidColumn(ImportDataType.Custom, null, ValidUnit));
            this.ColumnValidList.Add("生效日期", new ValidColumn(ImportDataType.Date, true));
            this.ColumnValidList.Add("失效日期", new ValidColumn(ImportDataType.Date, false));
            this.ColumnValidList.Add("项目类别", new ValidColumn(ImportDataType.Enum, true, ValidInspectionCategory));
            this.ColumnValidList.Add("周期类型", new ValidColumn(ImportDataType.Enum, false, ValidPeriodType));
            // The period cell is converted with Convert.ToInt32 in ProcessDetailData, but only for
            // recurring items.
            this.ColumnValidList.Add("间隔周期", new ValidColumn(ImportDataType.PositiveInt, false));
            // Process is optional at column level, yet ValidInspectionType requires it for first,
            // patrol and draw inspection.
            this.ColumnValidList.Add("工序", new ValidColumn(ImportDataType.Custom, false, ValidProcess));
            this.ColumnValidList.Add("客户", new ValidColumn(ImportDataType.Custom, false, ValidCustomer));

            // Returns the same instance so the caller can chain into the import run.
            return this;
        }

        /// <summary>
        /// Standard dispose pattern: the cleanup runs once here, and the finalizer call is
        /// suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not consulted, so the same cache cleanup runs whichever way this
        /// is reached. Each field it checks is cleared and then set to null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.dicInspectionTypeRange != null)
            {
                this.dicInspectionTypeRange.Clear();
                this.dicInspectionTypeRange = null;
            }
            if (this.dicQualityCategory != null)
            {
                this.dicQualityCategory.Clear();
                this.dicQualityCategory = null;
            }
            if (this.dicCategoryRange != null)
            {
                this.dicCategoryRange.Clear();
                this.dicCategoryRange = null;
            }
            if (this.dicCheckTagRange != null)
            {
                this.dicCheckTagRange.Clear();
                this.dicCheckTagRange = null;
            }
            if (this.dicInspectionModeRange != null)
            {
                this.dicInspectionModeRange.Clear();
                this.dicInspectionModeRange = null;
            }
            if (this.dicDefectGradeRange != null)
            {
                this.dicDefectGradeRange.Clear();
                this.dicDefectGradeRange = null;
            }
            if (this.dicSamplingStepCode != null)
            {
                this.dicSamplingStepCode.Clear();
                this.dicSamplingStepCode = null;
            }
            if (this.dicUnit != null)
            {
                this.dicUnit.Clear();
                this.dicUnit = null;
            }
            if (this.dicLimitLowComare != null)
            {
                this.dicLimitLowComare.Clear();
                this.dicLimitLowComare = null;
            }
            if (this.dicLimitMaxCompare != null)
            {
                this.dicLimitMaxCompare.Clear();
                this.dicLimitMaxCompare = null;
            }
            // ValidProcess and ValidCustomer recreate these two dictionaries when they are null,
            // so those validators still work after this cleanup.
            if (this.dicProcess != null)
            {
                this.dicProcess.Clear();
                this.dicProcess = null;
            }
            if (this.dicCustomerName != null)
            {
                this.dicCustomerName.Clear();
                this.dicCustomerName = null;
            }
        }
        
        /// <summary>
        /// 业务逻辑处理,主要用于生成相应的业务数据
        /// </summary>
        /// <param name="drs">有效的数据行</param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Rows whose six header cells are all equal form one standard, because anonymous-type
            // keys compare by value. For example, two rows that differ only in the remark become
            // two separate groups. The customer is part of the key, so the same name and version
            // for two customers also gives two groups.
            var mainGroupItems = drs.GroupBy(g => new
            {
                inspectionType = g.Field<string>(ColIndex("检验类型")),//检验类型
                qualityCategory = g.Field<string>(ColIndex(categoryCodeColumnName)),//质量分类编码
                Name = g.Field<string>(ColIndex("检验标准名称")),//检验标准名称
                customerName = g.Field<string>(ColIndex("客户")),//客户
                version = g.Field<string>(ColIndex("检验标准版本")),//检验标准版本
                Remark = g.Field<string>(ColIndex("备注"))//备注
            }).Select(proInspStandard => new
            {
                InspectionType = proInspStandard.Key.inspectionType,//检验类型
                QualityCategory = proInspStandard.Key.qualityCategory,//质量分类编码
                Name = proInspStandard.Key.Name,//检验标准名称
                CustomerName = proInspStandard.Key.customerName,//客户
                Version = proInspStandard.Key.version,//检验标准版本
                Remark = proInspStandard.Key.Remark,//备注
                DetailInfo = proInspStandard,//此类别检验标准子项集合
                StandardId = Guid.NewGuid().ToString("N")//标准ID
            }).ToList();

            // Resolves the stored-standard lookup from the same service container that provides
            // the other controllers.
            var standardController = AppRuntime.Service.Resolve<StandardsController>();
            // Converts the cached text to ids for the lookup. CustomerId passes null as the
            // fallback when the customer cell has no cached id.
            var standardKeys = mainGroupItems.Select(p => new ImportCategoryInspStandardModel
            {
                InspectionType = (InspectionType)dicInspectionTypeRange[p.InspectionType],
                CategoryId = dicQualityCategory[p.QualityCategory],
                Name = p.Name,
                CustomerId = dicCustomerName.GetValue<double?>(p.CustomerName, null),
                Version = p.Version,
                StandardId = p.StandardId
            }).ToList();

            // The result is read by StandardId below, so a stored standard that matches a group's
            // key comes back under that group's GUID.
            var dicCategoryInspectionStandard = standardController.GetCategoryInspStandardDic(standardKeys);
            var categoryInspectionStandards = new EntityList<CategoryInspectionStandard>();
            // Reserves one header id per group and one detail id per input row. That is enough
            // even when every row succeeds. Ids reserved for groups or rows that later fail are
            // simply not taken.
            var mainIdsGetter = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<CategoryInspectionStandard>(mainGroupItems.Count);
            var mainIdGetter = new EntityIdGetter(mainIdsGetter);
            var detailIdsGetter = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<CategoryInspectionDetail>(drs.Length);
            var detailIdGetter = new EntityIdGetter(detailIdsGetter);

            // Groups are handled in order. The name-conflict check below therefore compares a
            // group only against groups earlier in the list.
            for (int i = 0; i < mainGroupItems.Count; i++)
            {
                var mainDataItem = mainGroupItems[i];
                var qualityCategoryId = dicQualityCategory[mainDataItem.QualityCategory];
                var inspectionType = (InspectionType)dicInspectionTypeRange[mainDataItem.InspectionType];
                

                //查询字典中是否存在
                dicCategoryInspectionStandard.TryGetValue(mainDataItem.StandardId, out var mainData);

                // A new header takes the next reserved id. Details created later point to it
                // through CategoryInspectionId.
                if (mainData == null)
                {
                    mainData = new CategoryInspectionStandard
                    {
                        InspectionType = inspectionType,
                        QualityCategoryId = qualityCategoryId,
                        CustomerId = dicCustomerName.GetValue<double?>(mainDataItem.CustomerName, null),
                        Name = mainDataItem.Name,
                        Version = mainDataItem.Version,
                        Remark = mainDataItem.Remark,
                        Id = mainIdGetter.GetNextId()
                    };
                }
                else
                {
                    // For a stored standard, the header fields in the key already match, so only
                    // the remark can differ and be copied over.
                    if (mainData.Remark != mainDataItem.Remark)
                        mainData.Remark = mainDataItem.Remark;
                }

                //校验当前批次数据
                try
                {
                    // Rejects a group when an earlier accepted standard in this batch has the same
                    // inspection type, quality category and version but a different name. Only groups already added
                    // to categoryInspectionStandards are compared, so a group that failed detail
                    // validation is never used as a reference.
                    var exitData = categoryInspectionStandards.Any(p => p.InspectionType == inspectionType && p.QualityCategoryId == qualityCategoryId && p.Version == mainDataItem.Version && p.Name != mainDataItem.Name);
                    if (exitData)
                    {
                        // Every row of the rejected group gets the same message, and continue
                        // skips detail building for that group.
                        mainDataItem.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, "表中存在质量分类编码、检验标准版本一致但检验标准名称不一致数据");
                        continue;
                    }

                    // The new details go into mainData.DetailList, next to whatever that list
                    // already holds.
                    var valid = ProcessDetailData(mainData, mainDataItem.DetailInfo.ToList(), detailIdGetter);
                    // A standard is kept when at least one of its rows produced a valid detail.
                    // Rows that failed stay out of DetailList and carry their own message.
                    if (valid)
                        categoryInspectionStandards.Add(mainData);
                }
                catch (Exception e)
                {
                    // GetBaseException gives the innermost exception. Its message is added to
                    // every row of the group, because the failing row is not known here.
                    var errmsg = e.GetBaseException()?.Message;
                    mainDataItem.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, errmsg);
                }
            }

            // Each standard has its own transaction scope. A failure while saving one does not
            // undo the standards whose scopes already completed.
            foreach (var categoryInspectionStandard in categoryInspectionStandards)
            {
                using (var scope = Data.DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName))
                {
                    // The validations are skipped here because ValidInspDetail and the column
                    // validators have already applied the import rules.
                    RepositoryFactory.SaveIngoreValidations(categoryInspectionStandard);
                    scope.Complete();
                }
            }


        }

        /// <summary>
        /// 处理子项数据
        /// </summary>
        /// <param name="detailRows">此业务的子项数据</param>
        /// <param name="detailIdGetter">数据库ID服务</param>
        /// <param name="mainData">主项数据</param>
        private bool ProcessDetailData(CategoryInspectionStandard mainData, List<DataRow> detailRows, EntityIdGetter detailIdGetter)
        {
            // Turns true as soon as any row passes ValidInspDetail and stays true after later rows
            // fail.
            var isValid = false;

            foreach (var dr in detailRows)
            {
                // Every cell is read by position through ColIndex, so the table's columns must
                // follow ColumnNameList.
                var name = dr[ColIndex("检验项目")].ToString();
                var InspectionType = dr[ColIndex("检验类型")].ToString();
                var inspDetail = new CategoryInspectionDetail();
                // Takes an id before validation, so a row that fails still uses one reserved id.
                inspDetail.Id = detailIdGetter.GetNextId();
                inspDetail.CategoryInspectionId = mainData.Id;
                inspDetail.Category = dicCategoryRange[dr[ColIndex("检验类别")].ToString()];
                inspDetail.Name = name;
                inspDetail.TestTool = dr[ColIndex("检验工具")].ToString();
                inspDetail.CheckTag = (CheckTag)dicCheckTagRange[dr[ColIndex("检验标识")].ToString()];
                // Inspection modes are cached per inspection-type text, so the lookup needs both
                // the row's type and its mode text.
                inspDetail.InspectionModeId = dicInspectionModeRange[InspectionType][dr[ColIndex("检验方式")].ToString()];
                // Only the exact text 是 counts as mandatory. Any other text, including a blank,
                // gives false.
                inspDetail.IsSuitable = dr[ColIndex("是否必检")].ToString() == "是";
                inspDetail.InspectionBasis = dr[ColIndex("检测依据")].ToString();
                var defectValue = dr[ColIndex("缺陷等级")].ToString();
                inspDetail.DefectGradeId = dicDefectGradeRange[defectValue];
                inspDetail.TechnicalRequirements = dr[ColIndex("技术要求")].ToString();
                inspDetail.SamplingStepId = dicSamplingStepCode[dr[ColIndex("抽样过程")].ToString()];
                var process = dr[ColIndex("工序")].ToString();
                // A blank process leaves ProcessId unset rather than failing the dictionary
                // lookup.
                if (!string.IsNullOrEmpty(process))
                {
                    inspDetail.ProcessId = dicProcess[process];
                }
                // The first character is the comparison symbol and the rest is the number. A cell
                // made of symbol s followed by 10.5 gives LimitLow 10.5 and LimitLowCompare from
                // dicLimitLowComare[s]. A blank cell leaves both values null.
                var limitLow = dr[ColIndex("规格下限")].ToString();
                if (!string.IsNullOrEmpty(limitLow))
                {
                    inspDetail.LimitLow = decimal.Parse(limitLow.Substring(1));
                    inspDetail.LimitLowCompare = (CompareType)dicLimitLowComare[limitLow[0].ToString()];
                }
                // Parsed the same way as the lower limit, but looked up in the upper-limit symbol
                // table.
                var limitMax = dr[ColIndex("规格上限")].ToString();
                if (!string.IsNullOrEmpty(limitMax))
                {
                    inspDetail.LimitMax = decimal.Parse(limitMax.Substring(1));
                    inspDetail.LimitMaxCompare = (CompareType)dicLimitMaxCompare[limitMax[0].ToString()];
                }
                // A blank unit leaves UnitId unset. ValidUnit requires a unit unless the check tag
                // is qualitative.
                var unit = dr[ColIndex("单位名称")].ToString();
                if (!string.IsNullOrEmpty(unit))
                {
                    inspDetail.UnitId = dicUnit[unit];
                }
                // If TransferDate fails, the start time stays unset. The same local variable is
                // reused for the end date.
                DateTime effStart;
                if (ValidColumn.TransferDate(dr[ColIndex("生效日期")], out effStart))
                {
                    inspDetail.EffectiveStartTime = effStart;
                }
                if (ValidColumn.TransferDate(dr[ColIndex("失效日期")], out effStart))
                {
                    inspDetail.EffectiveEndTime = effStart;
                }
                // Only recurring items read the period-type and interval cells. For other item
                // kinds those cells are ignored even when filled.
                var inspCategory = dr[ColIndex("项目类别")].ToString();
                inspDetail.InspectionCategory = (InspectionCategory)dicInspectionCategoryRange[inspCategory];
                if (inspDetail.InspectionCategory == InspectionCategory.RecurInsp)
                {
                    var periodType = dr[ColIndex("周期类型")].ToString();
                    if (!string.IsNullOrEmpty(periodType))
                        inspDetail.PeriodType = (PeriodType)dicPeriodTypeRange[periodType];
                    var period = dr[ColIndex("间隔周期")].ToString();
                    if (!string.IsNullOrEmpty(period))
                        inspDetail.Period = Convert.ToInt32(period);
                }

                // ValidInspDetail runs before the Add, so its duplicate-name check sees only the
                // details accepted from earlier rows.
                try
                {
                    ValidInspDetail(inspDetail, mainData, dr);
                    isValid = true;
                    mainData.DetailList.Add(inspDetail);
                }
                catch (Exception ex)
                {
                    var errmsg = ex.GetBaseException()?.Message;
                    // The message is appended straight onto any existing row message, with no
                    // separator.
                    dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + errmsg;
                }
            }

            // False only when every row of the group failed. The caller then does not save the
            // standard.
            return isValid;
        }

        /// <summary>
        /// 获取当前列名的列索引
        /// </summary>
        private int ColIndex(string columnName)
        {
            // IndexOf returns -1 for a name that is not in ColumnNameList. Indexing a DataRow with
            // -1 throws.
            return this.ColumnNameList.IndexOf(columnName);
        }

        /// <summary>
        ///  验证检验类型
        /// </summary>
        private bool ValidInspectionType(object obj, out string messageTip, DataRow dr)
        {
            bool isValid = true;
            var inspType = obj.ToString();

            // The shared helper fills dicInspectionTypeRange by ref. It also receives the literal
            // IQC as an argument.
            isValid = BussinessDataValid.ValidInspectionType(ref this.dicInspectionTypeRange, "IQC", inspType, out messageTip);
            //当检验类型是首、巡、抽检时，要求工序必填
            if (isValid)
            {
                // At this point the cache holds the type, so the cast and the process check below
                // can use it.
                var inspectionType = (InspectionType)dicInspectionTypeRange[inspType];
                var process = dr[ColIndex("工序")].ToString();
                switch (inspectionType)
                {
                    case InspectionType.FirstInsp:
                    case InspectionType.PatrolInspect:
                    case InspectionType.DrawInsp:
                        // Whitespace-only process text counts as missing here.
                        if (process.IsNullOrWhiteSpace())
                        {
                            messageTip = "[首检、巡检、抽检],工序必填!".L10N();
                            isValid = false;
                        }
                        break;
                    default:
                        break;
                }
            }
            return isValid;

        }
        /// <summary>
        ///验证质量分类
        /// </summary>
        private bool ValidQualityCategory(object obj, out string messageTip, DataRow dr)
        {
            // Fills dicQualityCategory by ref. ProcessBusinessDataHandle later indexes that
            // dictionary with this same cell text.
            return BussinessDataValid.ValidQualityCategory(ref this.dicQualityCategory, obj.ToString(), out messageTip);
        }

        /// <summary>
        ///验证类别
        /// </summary>
        private bool ValidCategory(object obj, out string messageTip, DataRow dr)
        {
            // Fills dicCategoryRange by ref and passes a literal code that the helper uses for the
            // category lookup.
            return BussinessDataValid.ValidCategory(ref this.dicCategoryRange, obj.ToString(), out messageTip, "QMS_CATEGORY");
        }

        /// <summary>
        ///验证检验标识
        /// </summary>
        private bool ValidCheckTag(object obj, out string messageTip, DataRow dr)
        {
            // Fills dicCheckTagRange, which the limit and unit validators later read for the same
            // row.
            return BussinessDataValid.ValidCheckTag(ref this.dicCheckTagRange, obj.ToString(), out messageTip);
        }

        /// <summary>
        ///验证检验方式
        /// </summary>
        private bool ValidInspectionMode(object obj, out string messageTip, DataRow dr)
        {
            // The type is read from the same row. If that type is not cached, the mode passes
            // here, and the type column's own validator reports the problem.
            string inspType = dr[ColIndex("检验类型")].ToString();
            bool isRight = true;
            messageTip = string.Empty;
            // This needs dicInspectionTypeRange to exist already. If it is still null, ContainsKey
            // throws a NullReferenceException.
            if (this.dicInspectionTypeRange.ContainsKey(inspType))
            {
                if (dicInspectionModeRange == null)
                {
                    this.dicInspectionModeRange = new Dictionary<string, Dictionary<string, double>>();
                }
                // Each inspection type gets its own entry, but every entry is filled from the same
                // GetInspectionModes(null, empty) call. Dictionary.Add throws if two returned
                // modes share a name.
                if (!this.dicInspectionModeRange.ContainsKey(inspType))
                {
                    Dictionary<string, double> dicInspModeDetail = new Dictionary<string, double>();
                    var inspModelLists = AppRuntime.Service.Resolve<InspectionItemController>().GetInspectionModes(null, string.Empty);
                    foreach (var inspItem in inspModelLists)
                    {
                        dicInspModeDetail.Add(inspItem.Name, inspItem.Id);
                    }
                    this.dicInspectionModeRange.Add(inspType, dicInspModeDetail);
                }

                if (!this.dicInspectionModeRange[inspType].ContainsKey(obj.ToString()))
                {
                    // Lists the accepted mode names in the message, joined with 、.
                    messageTip = "只能选择".L10N() + string.Join("、", this.dicInspectionModeRange[inspType].Keys);
                    isRight = false;
                }
            }
            return isRight;
        }

        /// <summary>
        ///验证缺陷等级
        /// </summary>
        private bool ValidDefectGrade(object obj, out string messageTip, DataRow dr)
        {
            return BussinessDataValid.ValidDefectGrade(ref this.dicDefectGradeRange, obj.ToString(), out messageTip);
        }

        /// <summary>
        ///验证抽样过程
        /// </summary>
        private bool ValidSamplingStepCode(object obj, out string messageTip, DataRow dr)
        {
            return BussinessDataValid.ValidSamplingStepCode(ref this.dicSamplingStepCode, obj.ToString(), out messageTip);
        }

        /// <summary>
        ///验证规格下限
        /// </summary>
        private bool ValidLIMIT_LOW(object obj, out string messageTip, DataRow dr)
        {
            // The upper-limit cell is read here so that the rule needing at least one limit can be
            // checked from the lower-limit column alone.
            string checkTag = dr[ColIndex("检验标识")].ToString();
            string up = dr[ColIndex("规格上限")].ToString();
            bool isRight = true;
            messageTip = string.Empty;

            if (dicLimitLowComare == null)
            {
                // Built lazily on first use and then reused for every row, both here and in
                // ProcessDetailData.
                dicLimitLowComare = ImportExtension.GetEnumLabel(typeof(CompareType), CompareType.Greater.ToString());
            }
            if (checkTag.IsNullOrEmpty())
            {
                // A blank check tag returns false and leaves the message empty.
                return false;
            }
            string valStr = obj.ToString().Trim();
            // 检验标识选择【定量】,规格下限和规格上限不能同时为空
            if (dicCheckTagRange.ContainsKey(checkTag) && (CheckTag)dicCheckTagRange[checkTag] == CheckTag.Quantitative && string.IsNullOrEmpty(valStr))
            {
                if (string.IsNullOrEmpty(up))
                {
                    messageTip = "和规格上限不能同时为空".L10N();
                    isRight = false;
                    return isRight;
                }
            }
            else if (dicCheckTagRange.ContainsKey(checkTag))
            {
                // A qualitative tag forbids any lower limit. An unknown tag skips every check and
                // passes.
                if ((CheckTag)dicCheckTagRange[checkTag] == CheckTag.AttributiveInspect)
                {
                    if (!string.IsNullOrEmpty(valStr))
                    {
                        messageTip = "检测标识选择【定性】，规格下限必须为空".L10N();
                        isRight = false;
                    }
                }
                else if (!string.IsNullOrEmpty(valStr))
                {
                    Double num;

                    // The cell needs at least two characters, a known symbol first, and a number
                    // after it. For symbol s: s12 passes, s alone fails the length test, and sabc
                    // fails TryParse.
                    if (valStr.Length < 2 || !dicLimitLowComare.ContainsKey(valStr[0].ToString()) || !Double.TryParse(valStr.Substring(1), out num))
                    {
                        messageTip = string.Format("输入的格式：({0})+数字".L10N(), string.Join("、", dicLimitLowComare.Keys));
                        isRight = false;
                    }
                }
            }
            return isRight;
        }

        /// <summary>
        ///验证规格上限
        /// </summary>
        private bool ValidLIMIT_MAX(object obj, out string messageTip, DataRow dr)
        {
            // Unlike the lower-limit validator, a blank check tag does not fail here. The
            // both-blank rule is enforced only on the lower-limit side.
            string checkTag = dr[ColIndex("检验标识")].ToString();
            bool isRight = true;
            messageTip = string.Empty;

            if (dicLimitMaxCompare == null)
            {
                // Built lazily from CompareType labels and shared with ProcessDetailData for
                // parsing the upper limit.
                dicLimitMaxCompare = ImportExtension.GetEnumLabel(typeof(CompareType), CompareType.Less.ToString());
            }
            string valStr = obj.ToString().Trim();
            if (dicCheckTagRange.ContainsKey(checkTag))
            {
                if ((CheckTag)dicCheckTagRange[checkTag] == CheckTag.AttributiveInspect)
                {
                    if (!string.IsNullOrEmpty(valStr))
                    {
                        messageTip = "检测标识选择【定性】，规格上限必须为空".L10N();
                        isRight = false;
                    }
                }
                else if (!string.IsNullOrEmpty(valStr))
                {
                    Double num;

                    // Same format test as the lower limit, using the upper-limit symbol table.
                    if (valStr.Length < 2 || !dicLimitMaxCompare.ContainsKey(valStr[0].ToString()) || !Double.TryParse(valStr.Substring(1), out num))
                    {
                        messageTip = string.Format("输入的格式：({0})+数字".L10N(), string.Join("、", dicLimitMaxCompare.Keys));
                        isRight = false;
                    }
                }
            }
            return isRight;
        }

        /// <summary>
        ///验证单位名称
        /// </summary>
        private bool ValidUnit(object obj, out string messageTip, DataRow dr)
        {
            string checkTag = dr[ColIndex("检验标识")].ToString();
            bool isRight = true;
            messageTip = string.Empty;

            // Created lazily. It is filled only with names that UnitsController resolved.
            if (dicUnit == null)
            {
                dicUnit = new Dictionary<string, double>();
            }
            string valStr = obj.ToString();
            if (dicCheckTagRange.ContainsKey(checkTag))
            {
                // A qualitative tag forbids a unit. Any other known tag requires one that exists
                // in the system.
                if ((CheckTag)dicCheckTagRange[checkTag] == CheckTag.AttributiveInspect)
                {
                    if (!string.IsNullOrEmpty(valStr))
                    {
                        messageTip = "检测标识选择【定性】，单位名称必须为空".L10N();
                        isRight = false;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(valStr))
                    {
                        messageTip = "检测标识选择【定量】，单位名称不能为空".L10N();
                        isRight = false;
                    }
                    else
                    {
                        // A cached name skips the controller call, so each distinct unit name is
                        // looked up at most once per instance.
                        if (!dicUnit.ContainsKey(valStr))
                        {
                            var unit = AppRuntime.Service.Resolve<UnitsController>().GetUnitFromName(valStr);
                            if (unit != null)
                            {
                                dicUnit.Add(valStr, unit.Id);
                            }
                            else
                            {
                                messageTip = "不存在于系统".L10N();
                                isRight = false;
                            }
                        }
                    }
                }
            }
            return isRight;
        }
        /// <summary>
        ///验证项目类别
        /// </summary>
        private bool ValidInspectionCategory(object obj, out string messageTip, DataRow dr)
        {
            return BussinessDataValid.ValidInspectionCategory(ref this.dicInspectionCategoryRange, obj.ToString(), out messageTip);
        }

        /// <summary>
        ///验证周期类型
        /// </summary>
        private bool ValidPeriodType(object obj, out string messageTip, DataRow dr)
        {
            return BussinessDataValid.ValidPeriodType(ref this.dicPeriodTypeRange, obj.ToString(), out messageTip);
        }
        /// <summary>
        ///验证工序
        /// </summary>
        private bool ValidProcess(object obj, out string messageTip, DataRow dr)
        {
            bool isValid = true;
            string inspType = dr[ColIndex("检验类型")].ToString();
            messageTip = string.Empty;

            if (dicProcess == null)
            {
                dicProcess = new Dictionary<string, double>();
            }
            // Each distinct process text is looked up once and then served from the cache.
            // ProcessDetailData indexes this dictionary for non-blank process cells.
            string valStr = obj.ToString();
            if (!dicProcess.ContainsKey(valStr))
            {
                var process = AppRuntime.Service.Resolve<ProcessController>().GetProcess(valStr);
                if (process != null)
                {
                    dicProcess.Add(valStr, process.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    isValid = false;
                }
            }
            return isValid;
        }
        /// <summary>
        ///验证客户
        /// </summary>
        private bool ValidCustomer(object obj, out string messageTip, DataRow dr)
        {
            bool isValid = true;
            messageTip = string.Empty;

            if (dicCustomerName == null)
            {
                this.dicCustomerName = new Dictionary<string, double>();
            }
            var customerName = obj.ToString();
            // Cached by exact name. ProcessBusinessDataHandle reads this dictionary with the
            // fallback null for customer ids.
            if (!this.dicCustomerName.ContainsKey(customerName))
            {
                var customer = AppRuntime.Service.Resolve<CustomerController>().GetCustomerFromName(customerName);
                if (customer != null)
                {
                    this.dicCustomerName.Add(customerName, customer.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    isValid = false;
                }
            }
            return isValid;
        }

        /// <summary>
        ///验证子项Entity数据
        ///</summary>
        private void ValidInspDetail(CategoryInspectionDetail inspDetail, CategoryInspectionStandard mainData, DataRow dr)
        {
            // inspDetail is not yet in the list, so this finds any earlier accepted detail with
            // the same name. For two rows named X in one group, the first is kept and the second
            // throws.
            if (mainData.DetailList.Any(p => p.Name == inspDetail.Name && p != inspDetail))
            {
                // The quality-category code is read from the row by column name, not through
                // ColIndex.
                throw new ValidationException("检验类型 {0} 质量分类 {1} 版本号 {2} 的检验标准在同一检验方式下已经存在检验项目 {3}".L10nFormat(EnumViewModel.EnumToLabel(mainData.InspectionType), dr[categoryCodeColumnName], mainData.Version, inspDetail.Name));
            }

            // Recurring items are allowed only on IPQC and PeriodInsp standards.
            if (inspDetail.InspectionCategory == InspectionCategory.RecurInsp && (mainData.InspectionType != InspectionType.IPQC && mainData.InspectionType != InspectionType.PeriodInsp))
            {
                throw new ValidationException("{0}不可以维护周期检项目。".L10nFormat(mainData.InspectionType.ToLabel()));
            }
            // A recurring item needs both a period type and an interval, and it must be marked
            // mandatory.
            if (inspDetail.InspectionCategory == InspectionCategory.RecurInsp)
            {
                if (!inspDetail.PeriodType.HasValue)
                    throw new ValidationException("项目周期检的周期类型不能为空。".L10N());

                if (!inspDetail.Period.HasValue)
                    throw new ValidationException("项目周期检的间隔周期不能为空。".L10N());

                if (!inspDetail.IsSuitable)
                    throw new ValidationException("项目周期检要为必检。".L10N());
            }
            // Because of the null-conditional operator, a null SamplingStep compares unequal to
            // Fixed, so a first-inspection detail with no loaded step throws here.
            if (mainData.InspectionType == InspectionType.FirstInsp && inspDetail.SamplingStep?.SamplingMethod != SamplingMethod.Fixed)
            {
                throw new ValidationException("首检的抽样过程只能是固定抽样".L10nFormat());
            }
            // A null SamplingStep compares unequal to Plan, so this check passes it.
            if (mainData.InspectionType == InspectionType.PatrolInspect && inspDetail.SamplingStep?.SamplingMethod == SamplingMethod.Plan)
            {
                throw new ValidationException("巡检的抽样过程不能是抽样方案".L10nFormat());
            }
            // A null end date skips the check. An end date equal to the start date is rejected.
            if (inspDetail.EffectiveEndTime != null && inspDetail.EffectiveEndTime <= inspDetail.EffectiveStartTime)
                throw new ValidationException("失效日期不能小于或等于生效日期".L10nFormat());

            // Equal limits are rejected for three symbol pairs. For example, low 5 with
            // GreaterEqual and high 5 with LessEqual throws.
            if (inspDetail.LimitLowCompare != null && inspDetail.LimitLow != null && inspDetail.LimitMaxCompare != null && inspDetail.LimitMax != null && ((inspDetail.LimitLowCompare == CompareType.GreaterEqual && inspDetail.LimitMaxCompare == CompareType.LessEqual) || (inspDetail.LimitLowCompare == CompareType.GreaterEqual && inspDetail.LimitMaxCompare == CompareType.Less) || (inspDetail.LimitLowCompare == CompareType.Greater && inspDetail.LimitMaxCompare == CompareType.LessEqual)) && inspDetail.LimitLow == inspDetail.LimitMax)
            {
                throw new ValidationException("规格下限不能等于规格上限".L10N());
            }
            // The lifted comparison is false when either limit is null, so a single limit never
            // triggers this. Low 10 with high 5 throws.
            if (inspDetail.LimitLow > inspDetail.LimitMax)
            {
                throw new ValidationException("规格下限不能大于规格上限".L10N());
            }
            // The remaining rules apply to quantitative details only. They check that each limit
            // and its symbol appear together, and that a unit is present.
            if (inspDetail.CheckTag == CheckTag.Quantitative)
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
                // This tests the Unit property, not UnitId, which ProcessDetailData sets.
                if (inspDetail.Unit == null)
                {
                    throw new ValidationException("当检验标识为定量时，单位不能为空".L10N());
                }
            }
        }
    }
}
