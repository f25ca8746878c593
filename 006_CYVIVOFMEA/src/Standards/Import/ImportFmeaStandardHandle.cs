/*
 * Imports FMEA risk assessment standards from a spreadsheet with one master sheet and four
 * subordinate sheets keyed S, O, D and AP. Each subordinate row is linked to its master row
 * through the standard-name column. The column validators do two jobs: they check cells, and they
 * fill lookup dictionaries on this instance. ProcessBusinessDataHandle later reads those
 * dictionaries to turn labels into enum values, so validation has to run before processing. For
 * each master row it builds a FmeaStandard and attaches child rows to the Design, Process or MSR
 * lists chosen by its FMEA type. The batch is saved in one transaction only after the AP check and
 * the S, O and D coverage checks pass.
 */
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.Import;
using CYVIVO.FMEA.Standards;
using CYVIVO.FMEA.Standards.ApStandards;
using CYVIVO.FMEA.Standards.DetectionStandards;
using CYVIVO.FMEA.Standards.OccurStandards;
using CYVIVO.FMEA.Standards.SeverityStandards;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.FMEA.Standards.Import
{
    /// <summary>
    /// Marked transient. The caches further down hold state for a single import run, and Dispose
    /// releases them.
    /// </summary>
    [Service(typeof(ImportFmeaStandardHandle), ServiceLifeStyle.Transient)]
    public class ImportFmeaStandardHandle : IDisposable, IMasterSubordinateBusinessImport
    {
        /// <summary>
        /// The name column appears in the master sheet and as the first header of every subordinate
        /// sheet. That shared column is how child rows are tied back to their standard.
        /// </summary>
        const string nameColumn = "评估标准名称";
        const string exampleColumn = "企业或产品示例";
        /// <summary>
        /// Listed on both the O sheet and the AP sheet. The Design and Process occurrence and AP
        /// builders read it into Forecast.
        /// </summary>
        const string occurLevelColumn = "对失效起因发生的预测"; 
        /// <summary>
        /// Listed on the D sheet. The Design and Process detection builders read it into
        /// DetectAbility.
        /// </summary>
        const string detectLevelColumn = "探测能力级别";

        /// <summary>
        /// Headers expected on the master sheet: the standard name and the FMEA type label, which
        /// ValidFmeaType checks.
        /// </summary>
        public List<string> MasterColumnNameList { get; set; }=new List<string>() { nameColumn,"FMEA类别" };
       
        /// <summary>
        /// A subordinate row is attached to a standard only when this column's value equals
        /// FmeaStandard.Name. Every builder below filters on it.
        /// </summary>
        public string AssociationColumnName { get; set; }=nameColumn;

        /// <summary>
        /// Only the subordinate header lists are built here. The validator dictionaries stay null
        /// until CreateColumnValid is called.
        /// </summary>
        public ImportFmeaStandardHandle()
        {
            CreateSubordinateColumnName();
        }

        #region 属性
        /// <summary>
        /// Maps each master-sheet column to its validator. It is null until CreateColumnValid runs.
        /// </summary>
        public Dictionary<string, ValidColumn> MasterColumnValidList { get; set; }
        /// <summary>
        /// Maps each sheet key (S, O, D, AP) to the ordered headers expected on that sheet. The
        /// constructor fills it.
        /// </summary>
        public Dictionary<string,List<string>> SubordinateColumnNameDic { get; set; }
        /// <summary>
        /// Maps each sheet key to a column-to-validator map. Only the index columns and the AP
        /// label are listed; the text columns carry no validator.
        /// </summary>
        public Dictionary<string, Dictionary<string, ValidColumn>> SubordinateColumnValidDic { get; set; }  
        #endregion
       
        #region 创建列验证方法
        /// <summary>
        /// 创建列验证方法
        /// </summary>
        public IMasterSubordinateBusinessImport CreateColumnValid()
        {
            // New dictionaries are created on every call, so a second call replaces the earlier
            // maps instead of failing on duplicate Add keys.
            MasterColumnValidList = new Dictionary<string, ValidColumn>();
            // ValidName flags names repeated within the file and names that already exist in the
            // system. It also records every name it sees in nameDic.
            MasterColumnValidList.Add(nameColumn, new ValidColumn(ImportDataType.String, vialRepeat: true, new Validation(ValidName)));
            // ValidFmeaType fills fmeaTypeDic on first use. ProcessBusinessDataHandle indexes that
            // dictionary, so this validator must have run before the data is processed.
            MasterColumnValidList.Add("FMEA类别", new ValidColumn(ImportDataType.Enum, vialRepeat: true, new Validation(ValidFmeaType))); 

            SubordinateColumnValidDic = new Dictionary<string, Dictionary<string, ValidColumn>>();
            Dictionary<string, ValidColumn> severitylist = new Dictionary<string, ValidColumn>();
            // The S, O and D sheets each validate only their index column, through ValidIndex,
            // which accepts whole numbers from 1 to 10.
            severitylist.Add("S", new ValidColumn(ImportDataType.Int, vialRepeat: true, new Validation(ValidIndex)));
            Dictionary<string, ValidColumn> occurList = new Dictionary<string, ValidColumn>();
            occurList.Add("O", new ValidColumn(ImportDataType.Int, vialRepeat: true, new Validation(ValidIndex)));
            Dictionary<string, ValidColumn> detectlist = new Dictionary<string, ValidColumn>();
            detectlist.Add("D", new ValidColumn(ImportDataType.Int, vialRepeat: true, new Validation(ValidIndex)));
            Dictionary<string, ValidColumn> aplist = new Dictionary<string, ValidColumn>();
            // ValidAPLevel fills apLevelDic. The three action-priority builders index it to turn
            // the AP label into an ApLevel.
            aplist.Add("AP", new ValidColumn(ImportDataType.Enum, vialRepeat: true, new Validation(ValidAPLevel)));
            // The six integer columns S1 to D2 go through the same 1-to-10 check as the single
            // index columns.
            aplist.Add("S1", new ValidColumn(ImportDataType.Int , vialRepeat: true, new Validation(ValidIndex)));
            aplist.Add("S2", new ValidColumn(ImportDataType.Int, vialRepeat: true, new Validation(ValidIndex)));
            aplist.Add("O1", new ValidColumn(ImportDataType.Int, vialRepeat: true, new Validation(ValidIndex)));
            aplist.Add("O2", new ValidColumn(ImportDataType.Int, vialRepeat: true, new Validation(ValidIndex)));
            aplist.Add("D1", new ValidColumn(ImportDataType.Int, vialRepeat: true, new Validation(ValidIndex)));
            aplist.Add("D2", new ValidColumn(ImportDataType.Int, vialRepeat: true, new Validation(ValidIndex)));

            // These keys match the keys of SubordinateColumnNameDic and the sheet keys that
            // ProcessBusinessDataHandle reads from correctDataRowDic.
            SubordinateColumnValidDic.Add("S", severitylist);
            SubordinateColumnValidDic.Add("O", occurList);
            SubordinateColumnValidDic.Add("D", detectlist);
            SubordinateColumnValidDic.Add("AP", aplist);

            // Returns the same instance so further interface calls can be chained on it.
            return this;
        }

        /// <summary>
        /// Builds the expected headers for each subordinate sheet. The name column leads every list
        /// so that rows can be matched back to their standard.
        /// </summary>
        private void CreateSubordinateColumnName()
        {
            /// 根据 工作组-工作框架库-导入-模版及示例数据-04数据导入-12FMEA风险评估标准导入模板1.0 创建
            SubordinateColumnNameDic = new Dictionary<string, List<string>>();
            // The severity sheet holds columns for all types: Design and MSR read 严重度标准, while
            // Process reads the three per-party effect columns. Each builder reads only the
            // columns for its own FMEA type.
            SubordinateColumnNameDic["S"] = new List<string>() { nameColumn, "S", "影响级别", "对您的工厂的影响","对发运至工厂的影响","对最终用户的影响",exampleColumn, "严重度标准" };
            // The occurrence sheet mixes columns for all three types: Design reads 发生度标准, Process
            // reads 控制类型 and 预防控制, and MSR reads 估计频率 and 频度标准.
            SubordinateColumnNameDic["O"] = new List<string>() { nameColumn, "O", "发生度标准", exampleColumn, "控制类型", "预防控制", "估计频率", "频度标准", occurLevelColumn };
            // Design and Process read 探测方法成熟度, 探测机会 and the detection-level column. MSR reads the
            // three monitoring and response columns instead.
            SubordinateColumnNameDic["D"] = new List<string>() { nameColumn, "D", "探测方法成熟度", "探测机会", exampleColumn, "监视通知及系统响应的有效性", "诊断监视/感知标准", "系统响应/人体反应标准", detectLevelColumn };
            // MSR reads 使用寿命内发生失效起因的预测 and 监视有效性. Design and Process read the occurrence-level
            // column and 探测能力 in those places.
            SubordinateColumnNameDic["AP"] = new List<string>() { nameColumn, "S1", "S2","O1","O2","D1","D2", "备注", "影响", occurLevelColumn, "探测能力" ,"使用寿命内发生失效起因的预测","监视有效性","AP"};
        }
        #endregion

        #region 业务数据处理
        /// <summary>
        /// 业务数据处理
        /// </summary>
        public void ProcessBusinessDataHandle(Dictionary<string, DataRow[]> correctDataRowDic)
        {
            // Holds every standard built from the master sheet. Nothing is saved until the whole
            // list has passed the checks below, so one failing standard rejects the entire batch.
            EntityList<FmeaStandard> standardList = new EntityList<FmeaStandard>();
            
            // The master rows are stored under their sheet name. If that key is missing, the
            // indexer throws KeyNotFoundException before any standard is built.
            foreach (DataRow dr in correctDataRowDic[ "FMEA风险评估标准"])
            {
                FmeaStandard fmeaStandard = new FmeaStandard();
                // The Id is generated up front because every child builder copies it into
                // FmeaStandardId while the entities are still in memory.
                fmeaStandard.GenerateId();
                fmeaStandard.Name = dr.Field<string>(nameColumn);
                 
                // fmeaTypeDic maps a display label to its enum value. It is null unless
                // ValidFmeaType has run, and a label missing from it throws here instead of being
                // skipped.
                fmeaStandard.FmeaType = (FmeaType)fmeaTypeDic[dr.Field<string>("FMEA类别")]; 
                // The three type checks are separate ifs on one value, so at most one branch runs.
                // A standard of any other type gets no child rows and later fails ValidS at index
                // 1.
                if (fmeaStandard.FmeaType==FmeaType.DFMEA)
                {
                    // Each builder receives the whole subordinate sheet and keeps only the rows
                    // carrying this standard's name. With N master rows, each subordinate sheet is
                    // scanned N times.
                    fmeaStandard.DesignSeverityList.AddRange(CreateSeverityStandardForDesign(correctDataRowDic["S"], fmeaStandard));
                    fmeaStandard.DesignOccurList.AddRange(CreateOccurrenceStandardForDesign(correctDataRowDic["O"], fmeaStandard));
                    fmeaStandard.DesignDetectionList.AddRange(CreateDetectionStandardForDesign(correctDataRowDic["D"], fmeaStandard));
                    fmeaStandard.DesignApList.AddRange(CreateActionPriorityStandardForDesign(correctDataRowDic["AP"], fmeaStandard));
                }
                if (fmeaStandard.FmeaType == FmeaType.PFMEA)
                {
                    fmeaStandard.ProcessSeverityList.AddRange(CreateSeverityStandardForProcess(correctDataRowDic["S"], fmeaStandard));
                    fmeaStandard.ProcessOccurList.AddRange(CreateOccurrenceStandardForProcess(correctDataRowDic["O"], fmeaStandard));
                    fmeaStandard.ProcessDetectionList.AddRange(CreateDetectionStandardForProcess(correctDataRowDic["D"], fmeaStandard));
                    fmeaStandard.ProcessApList.AddRange(CreateActionPriorityStandardForProcess(correctDataRowDic["AP"], fmeaStandard));
                }
                if (fmeaStandard.FmeaType == FmeaType.MSR)
                {
                    fmeaStandard.MsrSeverityList.AddRange(CreateSeverityStandardForMsr(correctDataRowDic["S"], fmeaStandard));
                    fmeaStandard.MsrOccurList.AddRange(CreateOccurrenceStandardForMsr(correctDataRowDic["O"], fmeaStandard));
                    fmeaStandard.MsrDetectionList.AddRange(CreateDetectionStandardForMsr(correctDataRowDic["D"], fmeaStandard));
                    fmeaStandard.MsrApList.AddRange(CreateActionPriorityStandardForMsr(correctDataRowDic["AP"], fmeaStandard));
                }
         
                standardList.Add(fmeaStandard);
            }

            #region 验证
            string errorMsg = string.Empty;
            // The AP entries of the whole list are checked by FmeaStandardService, and its message
            // is passed on unchanged in the exception.
            var validApResult = AppRuntime.Service.Resolve<FmeaStandardService>().ValidainAP(standardList, out errorMsg);
            if (!validApResult)
            {
                throw new ValidationException(errorMsg);
            }

            // S, O and D are checked in that order and the first failing check throws. A file with
            // gaps in both S and O therefore reports only the S problem.
            if (!ValidS(standardList, out errorMsg))
            {
                throw new ValidationException(errorMsg);
            }
            if (!ValidO(standardList, out errorMsg))
            {
                throw new ValidationException(errorMsg);
            }
            if (!ValidD(standardList, out errorMsg))
            {
                throw new ValidationException(errorMsg);
            }
            #endregion

            // Complete is reached only after Save returns. If Save throws, the scope is disposed
            // without Complete having been called.
            using (var transactionScope = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName))
            {
                // Only the standard list is passed to Save; the child entities built above are
                // reachable only through each standard's type-specific lists.
                RepositoryFactory.Save(standardList);
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// Builds Design severity entities for one standard: Index from S, plus Effect, Standard
        /// and Example. Null or empty input yields an empty list, which ValidS then reports as zero
        /// matches for S=1.
        /// </summary>
        private EntityList<DesignSeverityStandard> CreateSeverityStandardForDesign(DataRow[] drs, FmeaStandard fmeaStandard)
        {
            EntityList<DesignSeverityStandard> resultList = new EntityList<DesignSeverityStandard>();
            if (drs==null||drs.Length==0)
            {
                return resultList;
            }
            // Matching uses exact, case-sensitive string equality on the name column. A row whose
            // name differs only by a trailing space belongs to no standard.
            var listdrs = drs.ToList().FindAll(c => c.Field<string>(AssociationColumnName) == fmeaStandard.Name);
            if (listdrs.IsNotEmpty())
            {
                listdrs.ForEach(dr =>
                {
                    DesignSeverityStandard severityStandard = new DesignSeverityStandard();
                    severityStandard.GenerateId();
                    severityStandard.FmeaStandardId = fmeaStandard.Id;
                    // The S cell is read as a string and converted. Validation has limited it to
                    // 1-10, and Convert.ToInt32 returns 0 for a null string.
                    severityStandard.Index = Convert.ToInt32(dr.Field<string>("S"));
                    severityStandard.Effect = dr.Field<string>("影响级别");
                    severityStandard.Standard = dr.Field<string>("严重度标准");
                    severityStandard.Example = dr.Field<string>(exampleColumn);

                   resultList.Add(severityStandard);
                });
            }
            return resultList;
        }

        /// <summary>
        /// Process variant of the severity builder. Instead of a Standard text, it fills
        /// EffectForYourselfFactory, EffectForForwardingFactory and EffectForUser alongside Effect
        /// and Example.
        /// </summary>
        private EntityList<ProcessSeverityStandard> CreateSeverityStandardForProcess(DataRow[] drs, FmeaStandard fmeaStandard)
        {
            EntityList<ProcessSeverityStandard> resultList = new EntityList<ProcessSeverityStandard>();
            if (drs == null || drs.Length == 0)
            {
                return resultList;
            }

            var listdrs = drs.ToList().FindAll(c => c.Field<string>(AssociationColumnName) == fmeaStandard.Name);
            if (listdrs.IsNotEmpty())
            {
                listdrs.ForEach(dr =>
                {
                    ProcessSeverityStandard severityStandard = new ProcessSeverityStandard();
                    severityStandard.GenerateId();
                    severityStandard.FmeaStandardId = fmeaStandard.Id;
                    severityStandard.Index = Convert.ToInt32(dr.Field<string>("S"));
                    severityStandard.Effect = dr.Field<string>("影响级别");
                    severityStandard.EffectForYourselfFactory = dr.Field<string>("对您的工厂的影响");
                    severityStandard.EffectForForwardingFactory = dr.Field<string>("对发运至工厂的影响");
                    severityStandard.EffectForUser = dr.Field<string>("对最终用户的影响");
                    severityStandard.Example = dr.Field<string>(exampleColumn);

                    resultList.Add(severityStandard);
                });
            }
            return resultList;
        }

        /// <summary>
        /// Reads the same columns as the Design severity builder. Only the entity type and the
        /// target list differ.
        /// </summary>
        private EntityList<MsrSeverityStandard> CreateSeverityStandardForMsr(DataRow[] drs, FmeaStandard fmeaStandard)
        {
            EntityList<MsrSeverityStandard> resultList = new EntityList<MsrSeverityStandard>();
            if (drs == null || drs.Length == 0)
            {
                return resultList;
            }

            var listdrs = drs.ToList().FindAll(c => c.Field<string>(AssociationColumnName) == fmeaStandard.Name);
            if (listdrs.IsNotEmpty())
            {
                listdrs.ForEach(dr =>
                {
                    MsrSeverityStandard severityStandard = new MsrSeverityStandard();
                    severityStandard.GenerateId();
                    severityStandard.FmeaStandardId = fmeaStandard.Id;
                    severityStandard.Index = Convert.ToInt32(dr.Field<string>("S"));
                    severityStandard.Effect = dr.Field<string>("影响级别");
                    severityStandard.Standard = dr.Field<string>("严重度标准");
                    severityStandard.Example = dr.Field<string>(exampleColumn);

                    resultList.Add(severityStandard);
                });
            }
            return resultList;
        }

        /// <summary>
        /// Design occurrence entities take Forecast from the shared occurrence-level column and
        /// Standard from 发生度标准, plus Index and Example.
        /// </summary>
        private EntityList<DesignOccurrenceStandard> CreateOccurrenceStandardForDesign(DataRow[] drs, FmeaStandard fmeaStandard)
        {
            EntityList<DesignOccurrenceStandard> resultList = new EntityList<DesignOccurrenceStandard>();
            if (drs == null || drs.Length == 0)
            {
                return resultList;
            }

            var listdrs = drs.ToList().FindAll(c => c.Field<string>(AssociationColumnName) == fmeaStandard.Name);
            if (listdrs.IsNotEmpty())
            {
                listdrs.ForEach(dr =>
                {
                    DesignOccurrenceStandard OccurrenceStandard = new DesignOccurrenceStandard();
                    OccurrenceStandard.GenerateId();
                    OccurrenceStandard.FmeaStandardId = fmeaStandard.Id;
                    OccurrenceStandard.Index = Convert.ToInt32(dr.Field<string>("O"));
                    OccurrenceStandard.Forecast = dr.Field<string>(occurLevelColumn);
                    OccurrenceStandard.Standard = dr.Field<string>("发生度标准");
                    OccurrenceStandard.Example = dr.Field<string>(exampleColumn);
                    resultList.Add(OccurrenceStandard);
                });
            }

            return resultList;
        }

        /// <summary>
        /// The Process variant fills CategoriesOfControl and PreventionAndControl instead of a
        /// Standard text, and keeps Forecast and Example.
        /// </summary>
        private EntityList<ProcessOccurrenceStandard> CreateOccurrenceStandardForProcess(DataRow[] drs, FmeaStandard fmeaStandard)
        {
            EntityList<ProcessOccurrenceStandard> resultList = new EntityList<ProcessOccurrenceStandard>();
            if (drs == null || drs.Length == 0)
            {
                return resultList;
            }

            var listdrs = drs.ToList().FindAll(c => c.Field<string>(AssociationColumnName) == fmeaStandard.Name);
            if (listdrs.IsNotEmpty())
            {
                listdrs.ForEach(dr =>
                {
                    ProcessOccurrenceStandard OccurrenceStandard = new ProcessOccurrenceStandard();
                    OccurrenceStandard.GenerateId();
                    OccurrenceStandard.FmeaStandardId = fmeaStandard.Id;
                    OccurrenceStandard.Index = Convert.ToInt32(dr.Field<string>("O"));
                    OccurrenceStandard.Forecast = dr.Field<string>(occurLevelColumn);
                    OccurrenceStandard.Example = dr.Field<string>(exampleColumn);
                    OccurrenceStandard.CategoriesOfControl = dr.Field<string>("控制类型");
                    OccurrenceStandard.PreventionAndControl = dr.Field<string>("预防控制");

                    resultList.Add(OccurrenceStandard);
                });
            }

            return resultList;
        }

        /// <summary>
        /// The MSR variant sets no Forecast. It reads EstimatedFrequency and FrequencyStandard next
        /// to Index and Example.
        /// </summary>
        private EntityList<MsrOccurrenceStandard> CreateOccurrenceStandardForMsr(DataRow[] drs, FmeaStandard fmeaStandard)
        {
            EntityList<MsrOccurrenceStandard> resultList = new EntityList<MsrOccurrenceStandard>();
            if (drs == null || drs.Length == 0)
            {
                return resultList;
            }

            var listdrs = drs.ToList().FindAll(c => c.Field<string>(AssociationColumnName) == fmeaStandard.Name);
            if (listdrs.IsNotEmpty())
            {
                listdrs.ForEach(dr =>
                {
                    MsrOccurrenceStandard OccurrenceStandard = new MsrOccurrenceStandard();
                    OccurrenceStandard.GenerateId();
                    OccurrenceStandard.FmeaStandardId = fmeaStandard.Id;
                    OccurrenceStandard.Index = Convert.ToInt32(dr.Field<string>("O"));
                    OccurrenceStandard.Example = dr.Field<string>(exampleColumn);
                    OccurrenceStandard.EstimatedFrequency = dr.Field<string>("估计频率");
                    OccurrenceStandard.FrequencyStandard = dr.Field<string>("频度标准");
                  
                    resultList.Add(OccurrenceStandard);
                });
            }

            return resultList;
        }

        /// <summary>
        /// Design detection entities take DetectAbility from the detection-level column, plus
        /// Maturity, Chance and Example.
        /// </summary>
        private EntityList<DesignDetectionStandard> CreateDetectionStandardForDesign(DataRow[] drs, FmeaStandard fmeaStandard)
        {
            EntityList<DesignDetectionStandard> resultList = new EntityList<DesignDetectionStandard>();
            if (drs == null || drs.Length == 0)
            {
                return resultList;
            }

            var listdrs = drs.ToList().FindAll(c => c.Field<string>(AssociationColumnName) == fmeaStandard.Name);
            if (listdrs.IsNotEmpty())
            {
                listdrs.ForEach(dr =>
                {
                    DesignDetectionStandard detectionStandard = new DesignDetectionStandard();
                    detectionStandard.GenerateId();
                    detectionStandard.FmeaStandardId = fmeaStandard.Id;
                    detectionStandard.Index = Convert.ToInt32(dr.Field<string>("D"));
                    detectionStandard.DetectAbility = dr.Field<string>(detectLevelColumn);
                    detectionStandard.Maturity = dr.Field<string>("探测方法成熟度");
                    detectionStandard.Chance = dr.Field<string>("探测机会");
                    detectionStandard.Example = dr.Field<string>(exampleColumn);
                    resultList.Add(detectionStandard);
                });
            }

            return resultList;
        }

        /// <summary>
        /// Reads exactly the same columns as the Design detection builder, but produces
        /// ProcessDetectionStandard entities.
        /// </summary>
        private EntityList<ProcessDetectionStandard> CreateDetectionStandardForProcess(DataRow[] drs, FmeaStandard fmeaStandard)
        {
            EntityList<ProcessDetectionStandard> resultList = new EntityList<ProcessDetectionStandard>();
            if (drs == null || drs.Length == 0)
            {
                return resultList;
            }

            var listdrs = drs.ToList().FindAll(c => c.Field<string>(AssociationColumnName) == fmeaStandard.Name);
            if (listdrs.IsNotEmpty())
            {
                listdrs.ForEach(dr =>
                {
                    ProcessDetectionStandard detectionStandard = new ProcessDetectionStandard();
                    detectionStandard.GenerateId();
                    detectionStandard.FmeaStandardId = fmeaStandard.Id;
                    detectionStandard.Index = Convert.ToInt32(dr.Field<string>("D"));
                    detectionStandard.DetectAbility = dr.Field<string>(detectLevelColumn);
                    detectionStandard.Maturity = dr.Field<string>("探测方法成熟度");
                    detectionStandard.Chance = dr.Field<string>("探测机会");
                    detectionStandard.Example = dr.Field<string>(exampleColumn);
                    resultList.Add(detectionStandard);
                });
            }

            return resultList;
        }

        /// <summary>
        /// The MSR variant replaces DetectAbility, Maturity and Chance with
        /// MessageResponseEffectiveness, DiagnosePerceptionStandard and SystemHumanStandard.
        /// </summary>
        private EntityList<MsrDetectionStandard> CreateDetectionStandardForMsr(DataRow[] drs, FmeaStandard fmeaStandard)
        {
            EntityList<MsrDetectionStandard> resultList = new EntityList<MsrDetectionStandard>();
            if (drs == null || drs.Length == 0)
            {
                return resultList;
            }

            var listdrs = drs.ToList().FindAll(c => c.Field<string>(AssociationColumnName) == fmeaStandard.Name);
            if (listdrs.IsNotEmpty())
            {
                listdrs.ForEach(dr =>
                {
                    MsrDetectionStandard detectionStandard = new MsrDetectionStandard();
                    detectionStandard.GenerateId();
                    detectionStandard.FmeaStandardId = fmeaStandard.Id;
                    detectionStandard.Index = Convert.ToInt32(dr.Field<string>("D"));
                    detectionStandard.Example = dr.Field<string>(exampleColumn);
                    detectionStandard.MessageResponseEffectiveness = dr.Field<string>("监视通知及系统响应的有效性");
                    detectionStandard.DiagnosePerceptionStandard = dr.Field<string>("诊断监视/感知标准");
                    detectionStandard.SystemHumanStandard = dr.Field<string>("系统响应/人体反应标准");
                    resultList.Add(detectionStandard);
                });
            }

            return resultList;
        }

        /// <summary>
        /// Each action-priority row carries six integers, S1 to D2, converted from strings. It also
        /// carries an ApLevel looked up by its label, plus the Remark, Effect, Forecast and
        /// Detectivity texts.
        /// </summary>
        private EntityList<DesignActionPriorityStandard> CreateActionPriorityStandardForDesign(DataRow[] drs, FmeaStandard fmeaStandard)
        {
            EntityList<DesignActionPriorityStandard> resultList = new EntityList<DesignActionPriorityStandard>();
            if (drs == null || drs.Length == 0)
            {
                return resultList;
            }

            var listdrs = drs.ToList().FindAll(c => c.Field<string>(AssociationColumnName) == fmeaStandard.Name);
            if (listdrs.IsNotEmpty())
            {
                listdrs.ForEach(dr =>
                {
                    DesignActionPriorityStandard priorityStandard = new DesignActionPriorityStandard();
                    priorityStandard.GenerateId();
                    priorityStandard.FmeaStandardId = fmeaStandard.Id;
                    priorityStandard.S1 =Convert.ToInt32(dr.Field<string>("S1"));
                    priorityStandard.S2 = Convert.ToInt32(dr.Field<string>("S2"));
                    priorityStandard.O1 = Convert.ToInt32(dr.Field<string>("O1"));
                    priorityStandard.O2 = Convert.ToInt32(dr.Field<string>("O2"));
                    priorityStandard.D1 = Convert.ToInt32(dr.Field<string>("D1"));
                    priorityStandard.D2 = Convert.ToInt32(dr.Field<string>("D2"));
                    priorityStandard.Remark = dr.Field<string>("备注");
                    priorityStandard.Effect = dr.Field<string>("影响");
                    priorityStandard.Forecast = dr.Field<string>(occurLevelColumn);
                    priorityStandard.Detectivity = dr.Field<string>("探测能力");
                    // apLevelDic is filled by ValidAPLevel. If that validator has not run, the
                    // dictionary is null and this line throws, and so does a label it does not
                    // contain.
                    priorityStandard.ApLevel = (ApLevel)apLevelDic[dr.Field<string>("AP")];
                    resultList.Add(priorityStandard);
                });
            }

            return resultList;
        }

        /// <summary>
        /// Reads the same columns as the Design action-priority builder, but produces
        /// ProcessActionPriorityStandard entities.
        /// </summary>
        private EntityList<ProcessActionPriorityStandard> CreateActionPriorityStandardForProcess(DataRow[] drs, FmeaStandard fmeaStandard)
        {
            EntityList<ProcessActionPriorityStandard> resultList = new EntityList<ProcessActionPriorityStandard>();
            if (drs == null || drs.Length == 0)
            {
                return resultList;
            }

            var listdrs = drs.ToList().FindAll(c => c.Field<string>(AssociationColumnName) == fmeaStandard.Name);
            if (listdrs.IsNotEmpty())
            {
                listdrs.ForEach(dr =>
                {
                    ProcessActionPriorityStandard priorityStandard = new ProcessActionPriorityStandard();
                    priorityStandard.GenerateId();
                    priorityStandard.FmeaStandardId = fmeaStandard.Id;
                    priorityStandard.S1 = Convert.ToInt32(dr.Field<string>("S1"));
                    priorityStandard.S2 = Convert.ToInt32(dr.Field<string>("S2"));
                    priorityStandard.O1 = Convert.ToInt32(dr.Field<string>("O1"));
                    priorityStandard.O2 = Convert.ToInt32(dr.Field<string>("O2"));
                    priorityStandard.D1 = Convert.ToInt32(dr.Field<string>("D1"));
                    priorityStandard.D2 = Convert.ToInt32(dr.Field<string>("D2"));
                    priorityStandard.Remark = dr.Field<string>("备注");
                    priorityStandard.Effect = dr.Field<string>("影响");
                    priorityStandard.Forecast = dr.Field<string>(occurLevelColumn);
                    priorityStandard.Detectivity = dr.Field<string>("探测能力");
                    priorityStandard.ApLevel = (ApLevel)apLevelDic[dr.Field<string>("AP")];
                    resultList.Add(priorityStandard);
                });
            }

            return resultList;
        }

        /// <summary>
        /// The MSR variant takes Forecast from 使用寿命内发生失效起因的预测 and fills MonitorEffectiveness in
        /// place of Detectivity. Everything else matches the Design builder.
        /// </summary>
        private EntityList<MsrActionPriorityStandard> CreateActionPriorityStandardForMsr(DataRow[] drs, FmeaStandard fmeaStandard)
        {
            EntityList<MsrActionPriorityStandard> resultList = new EntityList<MsrActionPriorityStandard>();
            if (drs == null || drs.Length == 0)
            {
                return resultList;
            }

            var listdrs = drs.ToList().FindAll(c => c.Field<string>(AssociationColumnName) == fmeaStandard.Name);
            if (listdrs.IsNotEmpty())
            {
                listdrs.ForEach(dr =>
                {
                    MsrActionPriorityStandard priorityStandard = new MsrActionPriorityStandard();
                    priorityStandard.GenerateId();
                    priorityStandard.FmeaStandardId = fmeaStandard.Id;
                    priorityStandard.S1 = Convert.ToInt32(dr.Field<string>("S1"));
                    priorityStandard.S2 = Convert.ToInt32(dr.Field<string>("S2"));
                    priorityStandard.O1 = Convert.ToInt32(dr.Field<string>("O1"));
                    priorityStandard.O2 = Convert.ToInt32(dr.Field<string>("O2"));
                    priorityStandard.D1 = Convert.ToInt32(dr.Field<string>("D1"));
                    priorityStandard.D2 = Convert.ToInt32(dr.Field<string>("D2"));
                    priorityStandard.Remark = dr.Field<string>("备注");
                    priorityStandard.Effect = dr.Field<string>("影响");
                    priorityStandard.Forecast = dr.Field<string>("使用寿命内发生失效起因的预测");
                    priorityStandard.MonitorEffectiveness = dr.Field<string>("监视有效性");
                    priorityStandard.ApLevel = (ApLevel)apLevelDic[dr.Field<string>("AP")];
                    resultList.Add(priorityStandard);
                });
            }

            return resultList;
        }
        #endregion
   
        #region 验证方法

        /// <summary>
        /// Caches every name ValidName has seen in this run. The value is the Id of an existing
        /// standard with that name, or -1 when none exists. A key already present is what makes a
        /// later row count as a duplicate.
        /// </summary>
        private Dictionary<string, double> nameDic { get; set; }
      
        /// <summary>
        /// Label-to-enum maps built lazily from ImportExtension.GetEnumLabel. fmeaTypeDic and
        /// apLevelDic are read again when the entities are built.
        /// </summary>
        private Dictionary<string, Enum> fmeaTypeDic { get; set; }
        private Dictionary<string, Enum> effectLevelDic { get; set; }
        private Dictionary<string, Enum> occurLevelDic { get; set; }
        private Dictionary<string, Enum> detectLevelDic { get; set; }
        private Dictionary<string, Enum> apLevelDic { get; set; }
      

        /// <summary>
        /// On the first sighting of a name, it queries FmeaStandardService once and caches the
        /// result. A name already in the system fails on that first sighting. Any later sighting
        /// fails as a duplicate without another query. Example: a new name A listed twice passes on
        /// its first row and fails on its second.
        /// </summary>
        private bool ValidName(object obj, out string messageTip, DataRow dr)
        {
            string content = obj.ToString(); 
            messageTip = string.Empty;
            if (nameDic == null)
            {
                nameDic = new Dictionary<string, double>();
            }
            if (!nameDic.ContainsKey(content))
            {
                var referStandard = AppRuntime.Service.Resolve<FmeaStandardService>().GetFmeaStandardByName(content);
                if (referStandard!=null)
                {
                    nameDic.Add(content, referStandard.Id);
                    messageTip = "已存在于系统".L10N();
                }
                else
                {
                    nameDic.Add(content, -1);
                }             
            }
            else
            {
                messageTip = "重复".L10N();
            }
            
            // Validity is derived from whether a message was set, so any message means failure.
            return messageTip == string.Empty;
        }
       
        private bool ValidFmeaType(object obj, out string messageTip, DataRow dr)
        {
            bool isValid = true;
            string content = obj.ToString();
           
            messageTip = string.Empty;
            if (fmeaTypeDic == null)
            {
                // Built on the first call and reused for every later row of the run.
                fmeaTypeDic = ImportExtension.GetEnumLabel(typeof(FmeaType));
            }
            if (!fmeaTypeDic.ContainsKey(content))
            {
                // The message lists the accepted labels, comma-joined, taken from the dictionary
                // keys.
                messageTip = "只能选择".L10N()+ string.Join(",", fmeaTypeDic.Keys);
                isValid = false;
            } 
            return isValid;
        }

        private bool ValidAPLevel(object obj, out string messageTip, DataRow dr)
        {
            bool isValid = true;
            string content = obj.ToString();

            messageTip = string.Empty;
            if (apLevelDic == null)
            {
                apLevelDic = ImportExtension.GetEnumLabel(typeof(ApLevel));
            }
            if (!apLevelDic.ContainsKey(content))
            {
                messageTip = "只能选择".L10N() + string.Join(",", apLevelDic.Keys);
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Accepts whole numbers from 1 to 10. Int32.TryParse also accepts surrounding whitespace
        /// and a leading sign, so " 7" and "+7" pass. "0" and "11" parse but fail the range check,
        /// and "7.0" fails to parse; all of them get the same message.
        /// </summary>
        private bool ValidIndex(object obj, out string messageTip, DataRow dr)
        {
            string content = obj.ToString();
            messageTip = string.Empty;
            int value = 0;
            if (!Int32.TryParse(content,out value))
            {
                messageTip = "要求1-10的整数".L10N();
                return false;
            }
            // Equivalent to requiring 1 <= value <= 10.
            if (value!=1 && value != 2 && value != 3 && value != 4 && value != 5 && value != 6 && value != 7 && value != 8 && value != 9 && value != 10)
            {
                messageTip = "要求1-10的整数".L10N();
            }
            return messageTip == string.Empty;
        }

        /// <summary>
        /// Clears and nulls nameDic and the effect, occurrence, detection and AP dictionaries. The
        /// null checks make a second call a no-op for these fields, and the disposing flag is not
        /// read.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (nameDic!=null)
            {
                nameDic.Clear();
                nameDic = null;
            }
         
            if (effectLevelDic != null)
            {
                effectLevelDic.Clear();
                effectLevelDic = null;
            }
            if (occurLevelDic != null)
            {
                occurLevelDic.Clear();
                occurLevelDic = null;
            }
            if (detectLevelDic != null)
            {
                detectLevelDic.Clear();
                detectLevelDic = null;
            }
            if (apLevelDic != null)
            {
                apLevelDic.Clear();
                apLevelDic = null;
            }
        }

        /// <summary>
        /// For each standard, counts how many severity entities hold each index from 1 to 10; a
        /// count of zero or more than one fails. Example: indexes 1-9 plus a second 9 pass indexes
        /// 1-8, then S=9 counts 2 and gets the two-match message.
        /// </summary>
        private bool ValidS(EntityList<FmeaStandard> standardList, out string errorMsg)
        {
            errorMsg = string.Empty;
            List<int> baseList = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            foreach (var standard in standardList)
            {
                var severityList = GetSeverityStandardList(standard);
                for (int i = 0; i < baseList.Count; i++)
                {
                    int indexValue = baseList[i];
                    int count = 0;
                    foreach (var severity in severityList)
                    {
                        if (severity.Index == indexValue)
                        {
                            count++;
                        }
                    }
                    if (count==0)
                    {
                        errorMsg=string.Format("评估标准[{0}]中的S列表数据无法覆盖S(1-10),数据S={1}在数据中匹配到0条", standard.Name, indexValue);
                        // break leaves only the index loop, so the next standard is still checked
                        // and its failure overwrites errorMsg. The message returned belongs to the
                        // last failing standard, at its first bad index.
                        break;
                    }
                    if (count>1)
                    {
                        errorMsg = string.Format("评估标准[{0}]的S列表数据无法覆盖S(1-10),数据S={1}在数据中匹配到{2}条", standard.Name, indexValue,count);
                        break;
                    }
                }
            }
            return errorMsg == string.Empty;
        }

        /// <summary>
        /// Copies the type-specific list into a list of the common SeverityStandard type so one
        /// coverage check serves all three FMEA types. Any other type yields an empty list.
        /// </summary>
        private EntityList<SeverityStandard> GetSeverityStandardList(FmeaStandard fmeaStandard)
        {
            EntityList<SeverityStandard> severityList = new EntityList<SeverityStandard>();
            if (fmeaStandard.FmeaType==FmeaType.DFMEA)
            {
                severityList.AddRange(fmeaStandard.DesignSeverityList);
            }
            if (fmeaStandard.FmeaType == FmeaType.PFMEA)
            {
                severityList.AddRange(fmeaStandard.ProcessSeverityList);
            }
            if (fmeaStandard.FmeaType == FmeaType.MSR)
            {
                severityList.AddRange(fmeaStandard.MsrSeverityList);
            }
            return severityList;
        }

        /// <summary>
        /// Applies the same exactly-once coverage check over 1-10 as ValidS to the occurrence
        /// entities, with the same overwrite behaviour across standards.
        /// </summary>
        private bool ValidO(EntityList<FmeaStandard> standardList, out string errorMsg)
        {
            errorMsg = string.Empty;
            List<int> baseList = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            foreach (var standard in standardList)
            {
                var occurList = GetOccurrenceStandardList(standard);
                for (int i = 0; i < baseList.Count; i++)
                {
                    int indexValue = baseList[i];
                    int count = 0;
                    foreach (var occur in occurList)
                    {
                        if (occur.Index == indexValue)
                        {
                            count++;
                        }
                    }
                    if (count == 0)
                    {
                        errorMsg = string.Format("评估标准[{0}]中的O列表数据无法覆盖O(1-10),数据O={1}在数据中匹配到0条", standard.Name, indexValue);
                        break;
                    }
                    if (count > 1)
                    {
                        errorMsg = string.Format("评估标准[{0}]的O列表数据无法覆盖O(1-10),数据O={1}在数据中匹配到{2}条", standard.Name, indexValue, count);
                        break;
                    }
                }
            }
            return errorMsg == string.Empty;
        }

        /// <summary>
        /// Selects the occurrence list by FMEA type, the same way GetSeverityStandardList selects
        /// severity lists.
        /// </summary>
        private EntityList<OccurrenceStandard> GetOccurrenceStandardList(FmeaStandard fmeaStandard)
        {
            EntityList<OccurrenceStandard> occurrenceList = new EntityList<OccurrenceStandard>();
            if (fmeaStandard.FmeaType == FmeaType.DFMEA)
            {
                occurrenceList.AddRange(fmeaStandard.DesignOccurList);
            }
            if (fmeaStandard.FmeaType == FmeaType.PFMEA)
            {
                occurrenceList.AddRange(fmeaStandard.ProcessOccurList);
            }
            if (fmeaStandard.FmeaType == FmeaType.MSR)
            {
                occurrenceList.AddRange(fmeaStandard.MsrOccurList);
            }
            return occurrenceList;
        }

        /// <summary>
        /// Applies the same exactly-once coverage check over 1-10 as ValidS to the detection
        /// entities.
        /// </summary>
        private bool ValidD(EntityList<FmeaStandard> standardList, out string errorMsg)
        {
            errorMsg = string.Empty;
            List<int> baseList = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            foreach (var standard in standardList)
            {
                var detectList = GetDetectionStandardList(standard);
                for (int i = 0; i < baseList.Count; i++)
                {
                    int indexValue = baseList[i];
                    int count = 0;
                    foreach (var detect in detectList)
                    {
                        if (detect.Index == indexValue)
                        {
                            count++;
                        }
                    }
                    if (count == 0)
                    {
                        errorMsg = string.Format("评估标准[{0}]中的D列表数据无法覆盖D(1-10),数据D={1}在数据中匹配到0条", standard.Name, indexValue);
                        break;
                    }
                    if (count > 1)
                    {
                        errorMsg = string.Format("评估标准[{0}]的D列表数据无法覆盖D(1-10),数据D={1}在数据中匹配到{2}条", standard.Name, indexValue, count);
                        break;
                    }
                }
            }
            return errorMsg == string.Empty;
        }

        /// <summary>
        /// Selects the detection list by FMEA type. An unlisted type returns an empty list, which
        /// ValidD reports as missing D=1.
        /// </summary>
        private EntityList<DetectionStandard> GetDetectionStandardList(FmeaStandard fmeaStandard)
        {
            EntityList<DetectionStandard> detectionList = new EntityList<DetectionStandard>();
            if (fmeaStandard.FmeaType == FmeaType.DFMEA)
            {
                detectionList.AddRange(fmeaStandard.DesignDetectionList);
            }
            if (fmeaStandard.FmeaType == FmeaType.PFMEA)
            {
                detectionList.AddRange(fmeaStandard.ProcessDetectionList);
            }
            if (fmeaStandard.FmeaType == FmeaType.MSR)
            {
                detectionList.AddRange(fmeaStandard.MsrDetectionList);
            }
            return detectionList;
        }
        #endregion
        #region 释放
        /// <summary>
        /// Releases the validation caches through Dispose(true). GC.SuppressFinalize then skips
        /// finalization for this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }


}
