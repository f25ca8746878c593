/*
 * Looks up numbering rules and their segment algorithms, and assembles codes from them. Each
 * detail of a rule names a segment whose plugin assembly and class are resolved by reflection into
 * an ICodeAlgorithm with a fresh config object. Callers then initialize that config from the
 * detail's stored config and set the detail id and data entity before use. GenerateSegment builds
 * qty values per detail, running key details first and handing their first values to the rest. It
 * then joins the values position by position in detail-list order and can append a check code
 * through a resolved ICheckAlgorithm. Validation walks the same details, advancing an offset
 * through the input, and the Find/Init methods scan loaded modules for algorithm types not yet
 * stored and save them in one transaction.
 */
namespace CYVIVO.Common.NumberRules
{
    using CYVIVO.Common.Algorithm;
    using CYVIVO.Common.CheckAlgorithms;
    using CYVIVO.Common.CheckAlgorithms.Configs;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Logging;
    using CYVIVO.Modules;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Newtonsoft.Json;
    using System.Reflection;

    /// <summary>
    /// 编码规则范围控制器
    /// </summary>
    public class NumberRuleController:DomainController
    {
        /// <summary>
        /// 根据规则名称获取编码规则
        /// </summary>
        /// <param name="ruleName">编码规则名称</param>
        /// <returns></returns>
        public virtual NumberRule GetNumberRule(string ruleName)
        {
            // Returns the first rule whose Name equals ruleName, or null when none matches;
            // nothing here enforces unique names, so duplicates resolve to whichever row the query
            // yields first.
            return this.Query<NumberRule>().Where(p => p.Name == ruleName).FirstOrDefault();
        }

        /// <summary>
        /// 获取指定类型的编码规则
        /// </summary>
        /// <param name="ruleType">规则类型</param>
        /// <param name="keyword">模糊匹配编码或名称</param>
        /// <param name="info">分页信息</param>
        /// <returns></returns>
        public virtual EntityList<NumberRule> GetNumberRule(RuleType ruleType, string keyword = "", PagingInfo info = null)
        {
            // Only rules of the given type are returned; the paging info, when supplied, is
            // applied by ToList.
            var rs = this.Query<NumberRule>().Where(p => p.Type == ruleType);
            if (keyword.IsNotEmpty())
            {
                rs.Where(p => (p.Code.Contains(keyword) || p.Name.Contains(keyword)));
            }
            return rs.ToList(info);
        }

        /// <summary>
        /// 获取指定类型的编码规则
        /// </summary>
        /// <param name="ruleTypes">规则类型</param>
        /// <param name="keyword">模糊匹配编码或名称</param>
        /// <param name="info">分页信息</param>
        /// <returns></returns>
        public virtual EntityList<NumberRule> GetNumberRules(List<int> ruleTypes, string keyword = "", PagingInfo info = null)
        {
            // ruleTypes holds RuleType values as integers, so each rule's Type is cast to int
            // before the membership test; an empty list matches no rules.
            var rs = this.Query<NumberRule>().Where(p => ruleTypes.Contains((int)p.Type));
            if (keyword.IsNotEmpty())
            {
                rs.Where(p => (p.Code.Contains(keyword) || p.Name.Contains(keyword)));
            }
            return rs.ToList(info);
        }

        /// <summary>
        /// 根据条码规则段信息返回编码算法类
        /// </summary>
        /// <param name="numberSegment">条码规则段</param>
        /// <returns></returns>
        [IgnoreProxy]
        public virtual ICodeAlgorithm GetBarcodeAlgorithm(NumberSegment numberSegment)
        {
            if (numberSegment == null)
            {
                throw new ArgumentNullException(nameof(numberSegment));
            }
            // The plugin is found by comparing each loaded module assembly's simple name with
            // DllName, and only the first match is used.
            ModuleAssembly moduleAssembly = AppRuntime.GetAllModules().FirstOrDefault(p => p.Assembly.GetName().Name == numberSegment.DllName);
            if (moduleAssembly == null)
            {
                throw new ValidationException("未找到插件：{0}".L10nFormat(numberSegment.DllName));
            }
            // AlgorithmClass must be a full type name in that assembly; CreateInstance returns
            // null when the type is missing, and the 'as' cast gives null when the type does not
            // implement ICodeAlgorithm, and both cases are reported by the next check.
            var instance = moduleAssembly.Assembly.CreateInstance(numberSegment.AlgorithmClass) as ICodeAlgorithm;
            if (instance == null)
            {
                throw new ValidationException("未找到实体类：{0} ,请检查插件：{1} 是否最新的".L10nFormat(numberSegment.AlgorithmClass, numberSegment.DllName));
            }
            // The AlgorithmAttribute on the concrete class supplies ConfigType, the config class
            // this algorithm reads its settings into.
            var attr = instance.GetType().GetCustomAttribute<AlgorithmAttribute>();
            if (attr == null)
            {
                throw new ValidationException("实体类：{0} ,未标记特性：AlgorithmAttribute ".L10nFormat(numberSegment.AlgorithmClass));
            }
            // Each call attaches a new, empty config, so callers must call Config.Initialize with
            // the detail's stored config before generating; every caller in this controller does
            // so.
            var config = System.Activator.CreateInstance(attr.ConfigType) as AlgorithmConfig;
            instance.Context.Config = config;
            return instance;
        }

        /// <summary>
        /// 根据编码规则实体生成编码
        /// </summary>
        /// <param name="ruleId">编码规则实体编号</param>
        /// <param name="qty">编码个数</param>
        /// <param name="data">要生成编码的数据实体</param>
        /// <returns></returns>
        public virtual IEnumerable<string> GenerateSegment(double ruleId, int qty, DataEntity data = null)
        {
            // A missing id raises EntityNotFoundException instead of returning an empty result.
            var numberRule = this.GetById<NumberRule>(ruleId);
            if (numberRule == null)
            {
                throw new EntityNotFoundException(typeof(NumberRule), ruleId);
            }
            return GenerateSegment(numberRule, qty, data);
        }

        /// <summary>
        /// 根据编码规则实体编号生成一个编码
        /// </summary>
        public virtual IEnumerable<string> GenerateSegment(double ruleId)
        {
            // Produces a single code with no data entity, so algorithms that read Context.Data see
            // null.
            return GenerateSegment(ruleId, 1);
        }

        /// <summary>
        /// 根据编码规则实体生成编码
        /// </summary>
        /// <param name="numberRule">编码规则</param>
        /// <param name="qty">编码个数</param>
        /// <param name="data">要生成编码的数据实体</param>
        /// <returns></returns>
        public virtual IEnumerable<string> GenerateSegment(NumberRule numberRule, int qty, DataEntity data = null)
        {
            // segmentCodes ends up with one list of qty strings per generated detail, in
            // DetailList order, while detailSegment keys those lists by detail id as they are
            // produced in generation order.
            var segmentCodes = new List<List<string>>();
            var detailSegment = new Dictionary<double, List<string>>();
            var ruleDetails = numberRule.DetailList;
            bool hasKey = ruleDetails.Any(p => p.IsKey);
            // Key details sort first, because true ranks above false when sorting descending, and
            // ties then go by Id, so the key values exist before any non-key detail needs them.
            // Example: A(Id 5), B(Id 2, key) and C(Id 3) run as B, C, A.
            var sortedDetails = ruleDetails.OrderByDescending(p => p.IsKey).ThenBy(p => p.Id).ToList();
            string keySegment = string.Empty;
            for (int index = 0; index < sortedDetails.Count;index++)
            {
                var detail = sortedDetails[index];
                // At the first non-key detail, keySegment is built once by concatenating the first
                // value of each list generated so far, all of which come from key details.
                // Example: key lists starting "AB" and "01" give "AB01".
                if (hasKey && !detail.IsKey && keySegment.IsNullOrEmpty() && detailSegment.IsNotEmpty())
                {
                    detailSegment.Values.ForEach(p => keySegment += p[0]);                    
                }

                // Each detail gets its own algorithm instance, whose context carries that detail's
                // config, id and the caller's data entity.
                var algo = this.GetBarcodeAlgorithm(detail.Segment);
                algo.Context.Config.Initialize(detail.Config);
                algo.Context.DetailId = detail.Id;
                algo.Context.Data = data;

                // Only non-key details receive keySegment; key details never have KeySegment set
                // here.
                if (hasKey && !detail.IsKey)
                {
                    algo.Context.KeySegment = keySegment;
                }
                var segments = algo.GenerateSegment(qty);
                // For a SequenceByDate whose raw config text contains "StartValue":1, a first
                // value parsing to 0 is logged along with the stored and resolved configs, and one
                // extra value is drawn. Only when the result is a List<string> is the 0 removed
                // and the extra value appended, which keeps the count at qty. Example: qty 3
                // giving 0,1,2 becomes 1,2,3 when the extra call returns 3.
                if (algo is SequenceByDate && detail.Config.Contains("\"StartValue\":1"))
                {
                    string value = segments.FirstOrDefault();
                    if (int.TryParse(value, out int valueNum) && valueNum == 0)
                    {
                        LogManager.Logger.Warn("GenerateSegment 错误 DbConfig:{0}  Config：{1} 生成序列值：{2}".FormatArgs(detail.Config,JsonConvert.SerializeObject(algo.Context.Config),value));
                        string lastValue = algo.GenerateSegment(1).FirstOrDefault();
                        if (segments is List<string> lists)
                        {
                            lists.RemoveAt(0);
                            lists.Add(lastValue);
                        }
                    }
                }

                // Every detail must yield exactly qty values, because codes are later assembled by
                // index j across all details.
                if (segments.Count() != qty)
                {
                    throw new ValidationException("产生的条码数量：{0} 与要求的数量：{1} 不一致".L10nFormat(segments.Count(), qty));
                }
                // Dictionary.Add throws if two details share the same Id.
                detailSegment.Add(detail.Id, segments.ToList());
            }

            // Puts the generated lists back into the rule's own DetailList order, so key-first
            // generation does not change the layout of the final code.
            if (ruleDetails.IsNotEmpty() && detailSegment.IsNotEmpty())
            {
                for (int i = 0; i < ruleDetails.Count; i++)
                {
                    if (detailSegment.ContainsKey(ruleDetails[i].Id))
                    {
                        segmentCodes.Add(detailSegment[ruleDetails[i].Id]);
                    }
                }
            }

            var listRes = new List<string>();
            ICheckAlgorithm checkAlgorithm = null;
            // The check algorithm is resolved and configured once and reused for all qty codes; if
            // NumberCheck does not load while NumberCheckId is set, GetCheckAlgorithm throws.
            if (numberRule.NumberCheckId.HasValue)
            {
                checkAlgorithm = GetCheckAlgorithm(numberRule.NumberCheck);
                checkAlgorithm.Context.Config.Initialize(numberRule.NumberCheckConfig);
            }
            for (int j = 0; j < qty; j++)
            {
                string result = string.Empty;

                // Code j is the concatenation of each detail's j-th value, so detail values "AB",
                // "2401" and "0007" give "AB24010007"; with no details, each code starts as an
                // empty string.
                segmentCodes.ForEach(p => result += p[j]);
                if (checkAlgorithm != null)
                {
                    // The stored code is whatever GenerateCheckBitCode returns for the assembled
                    // string.
                    result = checkAlgorithm.GenerateCheckBitCode(result);
                }
                listRes.Add(result);
            }
            return listRes;
        }

        /// <summary>
        /// 获取编码段前段编码
        /// </summary>
        /// <param name="ruleId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual string GetStartSegment(double ruleId, DataEntity data = null)
        {
            var numberRule = this.GetById<NumberRule>(ruleId);
            if (numberRule == null)
            {
                throw new EntityNotFoundException(typeof(NumberRule), ruleId);
            }
            string segment = string.Empty;
            // Joins each detail's start value in DetailList order, with no key-first ordering, no
            // KeySegment and no check code.
            foreach (var detail in numberRule.DetailList)
            {
                var algo = this.GetBarcodeAlgorithm(detail.Segment);
                algo.Context.Config.Initialize(detail.Config);
                algo.Context.DetailId = detail.Id;
                algo.Context.Data = data;

                segment += algo.GetStartSegment();
            }
            return segment;
        }

        /// <summary>
        /// 获取编码段后段编码
        /// </summary>
        /// <param name="ruleId"></param>
        /// <param name="qty"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual string GetEndSegment(double ruleId, int qty, DataEntity data = null)
        {
            var numberRule = this.GetById<NumberRule>(ruleId);
            if (numberRule == null)
            {
                throw new EntityNotFoundException(typeof(NumberRule), ruleId);
            }
            string segment = string.Empty;
            // Works like GetStartSegment but passes qty through to each algorithm's GetEndSegment.
            foreach (var detail in numberRule.DetailList)
            {
                var algo = this.GetBarcodeAlgorithm(detail.Segment);
                algo.Context.Config.Initialize(detail.Config);
                algo.Context.DetailId = detail.Id;
                algo.Context.Data = data;
                segment += algo.GetEndSegment(qty);
            }
            return segment;
        }

        #region 条码规则段维护

        /// <summary>
        /// 搜集系统中的所有编码算法
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<NumberSegment> FindNumberAlgorithm()
        {
            //所有类名
            List<Type> typeAll = AppRuntime.GetAllModules().SelectMany(p => p.Assembly.GetTypesSafely()).Where(p => p.GetInterfaces().Contains(typeof(ICodeAlgorithm)) && !p.IsAbstract).ToList();
            //已经新增的
            EntityList<NumberSegment> dbSegments = this.GetAll<NumberSegment>();
            //new
            EntityList<NumberSegment> newSegments = new EntityList<NumberSegment>();
            // Only concrete types that implement ICodeAlgorithm and come from the loaded module
            // assemblies are considered.
            foreach (Type type in typeAll)
            {
                IEnumerable<AlgorithmAttribute> attNames = type.GetCustomAttributes<AlgorithmAttribute>();
                // Types with no AlgorithmAttribute, or with more than one, are skipped. A type
                // counts as new when no stored segment has the same attribute Name, so renaming
                // only the class leaves the stored row's AlgorithmClass unchanged.
                if (attNames.Count() == 1)
                {
                    AlgorithmAttribute algAttr = attNames.FirstOrDefault();
                    if (!dbSegments.Any(p => p.Name == algAttr.Name))
                    {
                        NumberSegment item = new NumberSegment();
                        item.Name = algAttr.Name;
                        item.AlgorithmClass = type.FullName;
                        item.Type = algAttr.AlgorithmType;
                        // Stores the simple assembly name, which GetBarcodeAlgorithm later
                        // compares against loaded modules.
                        item.DllName = type.Assembly.GetName().Name;
                        newSegments.Add(item);
                    }
                }
            }
            // The returned segments are not saved; InitNumberSegment persists them.
            return newSegments;
        }

        /// <summary>
        /// 初始化编码算法
        /// </summary>
        public virtual void InitNumberSegment()
        {
            EntityList<NumberSegment> newNumberSegments = FindNumberAlgorithm();

            // All new segments are saved as enabled in one transaction on "master"; if a save
            // throws, Complete is skipped before the scope is disposed.
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("master", IsolationLevel.Unspecified))
            {
                foreach (NumberSegment seg in newNumberSegments)
                {
                    seg.Status = StatusType.Enable;
                    RepositoryFactory.Save(seg);
                }
                tran.Complete();
            }
        }

        /// <summary>
        /// 判断编码模板中是否已经存在编码规则
        /// </summary>
        /// <param name="nrit">待判断编码模板中的编码规则实体</param>
        /// <returns></returns>
        public virtual bool ExistsNumRuleInTem(NumberRuleInTemplate nrit)
        {
            // True when any row already links the same RuleId and TemplateId.
            EntityList<NumberRuleInTemplate> existsNrit = this.Query<NumberRuleInTemplate>().Where(p => p.RuleId == nrit.RuleId && p.TemplateId == nrit.TemplateId).ToList();
            return existsNrit.Count > 0;//大于0 表示已存在
        }

        /// <summary>
        /// 获取所有状态为指定的编码算法
        /// </summary>
        /// <param name="status">编码规则状态</param>
        /// <param name="keyword">匹配模式</param>
        /// <returns></returns>
        public virtual EntityList<NumberSegment> GetNumberSegment(StatusType status, string keyword)
        {
            // Matches keyword against Name only, unlike the paged overload, which also searches
            // DllName and AlgorithmClass.
            return this.Query<NumberSegment>().Where(p => p.Status == status && (p.Name.Contains(keyword))).ToList();
        }

        /// <summary>
        /// 更改编码规则状态
        /// </summary>
        /// <param name="ids">编码规则Id</param>
        /// <param name="status">编码规则状态</param>
        public virtual void SetNumberSegmentStatus(double[] ids, StatusType status)
        {
            // A single set-based update covering all ids; entities are not loaded, and ids with no
            // row change nothing.
            DB.Update<NumberSegment>().Where(p => ids.Contains(p.Id))
                .Set(p => p.Status, status)
                .Execute();
        }

        /// <summary>
        /// 校验编码
        /// </summary>
        /// <param name="ruleId">编码规则id</param>
        /// <param name="validateValue">校验值</param>
        /// <param name="data">数据实体</param>
        /// <returns>true 校验通过 false 校验失败</returns>
        public virtual bool ValidateSegment(double ruleId, string validateValue, DataEntity data = null)
        {
            // A missing id raises EntityNotFoundException instead of returning false.
            var numberRule = this.GetById<NumberRule>(ruleId);
            if (numberRule == null)
            {
                throw new EntityNotFoundException(typeof(NumberRule), ruleId);
            }
            return ValidateSegment(numberRule, validateValue, data);
        }

        /// <summary>
        /// 校验编码
        /// </summary>
        /// <param name="numberRule">编码规则</param>
        /// <param name="validateValue">校验值</param>
        /// <param name="data">数据实体</param>
        /// <returns>true 校验通过 false 校验失败</returns>
        public virtual bool ValidateSegment(NumberRule numberRule, string validateValue, DataEntity data = null)
        {
            bool validateResult = false;
            // A null input fails at once; otherwise validation starts as passed, and each detail
            // consumes a slice of the input starting at beginIndex.
            if (validateValue == null)
            {
                return validateResult;
            }
            validateResult = true;
            int beginIndex = 0;
            int subRegLen = 0;
            foreach (var detail in numberRule.DetailList)
            {
                var algo = this.GetBarcodeAlgorithm(detail.Segment);
                algo.Context.Config.Initialize(detail.Config);
                algo.Context.DetailId = detail.Id;
                algo.Context.Data = data;

                // Algorithms that do not implement ICodeAlgorithmValidate are not checked, and
                // subRegLen then keeps the previous detail's value, so the offset still advances
                // by that amount.
                if (algo is ICodeAlgorithmValidate)
                {
                    var validator = (ICodeAlgorithmValidate)algo;
                    validateResult = validator.ValidateSegment(validateValue, beginIndex, out subRegLen);
                }
                if (!validateResult)
                {
                    break;
                }
                // Example: for "AB0007", a detail consuming 2 and then one consuming 4 moves
                // beginIndex 0→2→6.
                beginIndex = beginIndex + subRegLen;
            }
            // The slices must cover the whole input exactly; consuming 6 characters of a
            // 7-character value fails.
            if (validateResult && beginIndex != validateValue.Length)
            {
                validateResult = false;
            }
            return validateResult;
        }


        /// <summary>
        /// 获取所有状态为指定的编码算法
        /// </summary>
        /// <param name="status">编码规则状态</param>
        /// <param name="keyword">匹配模式</param>
        /// <param name="pagingInfo">分页器</param>
        /// <returns></returns>
        public virtual EntityList<NumberSegment> GetNumberSegment(StatusType status, string keyword, PagingInfo pagingInfo)
        {
            // Matches keyword against Name, DllName or AlgorithmClass, and only among segments
            // with the given status.
            return this.Query<NumberSegment>().Where(p => p.Status == status && (p.Name.Contains(keyword) || p.DllName.Contains(keyword) || p.AlgorithmClass.Contains(keyword))).ToList(pagingInfo);
        }

        /// <summary>
        /// 根据编码算法Id获取编码算法
        /// </summary>
        /// <param name="segmentId">编码算法Id</param>
        /// <returns></returns>
        public virtual NumberSegment GetNumberSegment(double segmentId)
        {
            // Returns null for a disabled segment as well as for an unknown id.
            return this.Query<NumberSegment>().Where(p => p.Id == segmentId && p.Status == StatusType.Enable).FirstOrDefault();
        }

        /// <summary>
        /// 根据单据类型获取符合条件的编码规则
        /// </summary>
        /// <param name="type">编码规则类型</param>
        /// <param name="pagingInfo">分页器</param>
        /// <param name="name">编码规则</param>
        /// <returns></returns>
        public virtual EntityList<NumberSegment> GetNumberSegmentByType(RuleType type, PagingInfo pagingInfo, string name)
        {
            // RuleType is cast to AlgorithmType, so the two enums are compared by numeric value;
            // enabled Common segments are offered for every rule type.
            var rs = this.Query<NumberSegment>().Where(p => ((p.Type == (AlgorithmType)type) || (p.Type == AlgorithmType.Common)) && p.Status == StatusType.Enable);
            if (!name.IsNullOrEmpty())
            {
                rs.Where(p => name.Contains(p.Name));
            }
            return rs.ToList(pagingInfo);
        }

        /// <summary>
        /// 根据编码算法产生校验码
        /// </summary>
        /// <param name="numberCheck"></param>
        /// <returns></returns>
        [IgnoreProxy]
        public virtual ICheckAlgorithm GetCheckAlgorithm(NumberCheck numberCheck)
        {
            // Resolves the algorithm the same way as GetBarcodeAlgorithm, but for ICheckAlgorithm
            // with CheckAlgorithmAttribute and CheckAlgorithmConfig; a null NumberCheck is
            // reported as a validation error.
            if (numberCheck == null)
            {
                throw new ValidationException("选择的校验码不存在！");
            }            
            ModuleAssembly moduleAssembly = AppRuntime.GetAllModules().FirstOrDefault(p => p.Assembly.GetName().Name == numberCheck.DllName);
            if (moduleAssembly == null)
            {
                throw new ValidationException("未找到插件：{0}".L10nFormat(numberCheck.DllName));
            }
            var instance = moduleAssembly.Assembly.CreateInstance(numberCheck.AlgorithmClass) as ICheckAlgorithm;
            if (instance == null)
            {
                throw new ValidationException("未找到实体类：{0} ,请检查插件：{1} 是否最新的".L10nFormat(numberCheck.AlgorithmClass, numberCheck.DllName));
            }
            var attr = instance.GetType().GetCustomAttribute<CheckAlgorithmAttribute>();
            if (attr == null)
            {
                throw new ValidationException("实体类：{0} ,未标记特性：AlgorithmAttribute ".L10nFormat(numberCheck.AlgorithmClass));
            }
            // The fresh config must be initialized by the caller, as GenerateSegment does with
            // NumberCheckConfig.
            var config = System.Activator.CreateInstance(attr.ConfigType) as CheckAlgorithmConfig;
            instance.Context.Config = config;
            return instance;
        }

        /// <summary>
        /// 初始化校验码算法
        /// </summary>
        public virtual void InitNumberCheck()
        {
            EntityList<NumberCheck> newNumberSegments = FindNumberCheckAlgorithm();

            // New check algorithms are saved in one transaction; unlike InitNumberSegment, no
            // status is set.
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("master", IsolationLevel.Unspecified))
            {
                foreach (NumberCheck seg in newNumberSegments)
                {
                    RepositoryFactory.Save(seg);
                }
                tran.Complete();
            }
        }

        /// <summary>
        /// 搜集系统中的所有校验码算法
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<NumberCheck> FindNumberCheckAlgorithm()
        {
            //所有类名
            List<Type> typeAll = AppRuntime.GetAllModules().SelectMany(p => p.Assembly.GetTypesSafely()).Where(p => p.GetInterfaces().Contains(typeof(ICheckAlgorithm)) && !p.IsAbstract).ToList();
            //已经新增的
            EntityList<NumberCheck> dbSegments = this.GetAll<NumberCheck>();
            //new
            EntityList<NumberCheck> newSegments = new EntityList<NumberCheck>();
            foreach (Type type in typeAll)
            {
                IEnumerable<CheckAlgorithmAttribute> attNames = type.GetCustomAttributes<CheckAlgorithmAttribute>();
                // Uses the same discovery rules as FindNumberAlgorithm: exactly one
                // CheckAlgorithmAttribute and a Name not yet stored.
                if (attNames.Count() == 1)
                {
                    CheckAlgorithmAttribute algAttr = attNames.FirstOrDefault();
                    if (!dbSegments.Any(p => p.Name == algAttr.Name))
                    {
                        var item = new NumberCheck();
                        item.Name = algAttr.Name;
                        item.AlgorithmClass = type.FullName;
                        // No algorithm type is recorded for check algorithms, only name, class and
                        // assembly.
                        item.DllName = type.Assembly.GetName().Name;
                        newSegments.Add(item);
                    }
                }
            }
            return newSegments;
        }
        #endregion
    }
}
