/*
 * Imports spreadsheet rows of changeover times. CreaetColumnValid gives the import framework one
 * rule per column, and those rules check each cell through ValidSetTimeDataHelper.
 * ProcessBusinessDataHandle then turns each row into a SetTime entity and saves it in its own
 * autonomous transaction, writing a reason into the message column when a row is rejected. This
 * class assigns the lookup dictionaries only through the ref arguments it hands that helper, so
 * the getters and SetObjectAndId read whatever validation left in them. Dispose empties and drops
 * all nine dictionaries.
 */
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.SetTimes.Enums;
using CYVIVO.APS.SubResources;
using CYVIVO.Common;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Items;
using System;
using System.Collections.Generic;
using System.Data;

namespace CYVIVO.APS.SetTimes.ImportSetTime
{
    /// <summary>
    /// 业务导入帮助类
    /// </summary>
    [CYVIVO.Services.Service(FallbackType = typeof(ImportSetTimeHandle), ServiceLifeStyle = CYVIVO.Services.ServiceLifeStyle.Transient)]
    public class ImportSetTimeHandle : IDisposable, IBusinessImport
    {
        #region 属性
        /// <summary>
        /// 工厂编码字典
        /// </summary>
        Dictionary<string, double> FactoryDic;
        /// <summary>
        /// 资源类型编码名称字典
        /// </summary>
        Dictionary<string, string> ResourceTypeCodeNameDic;
        /// <summary>
        /// 工艺参数分类编码名称字典
        /// </summary>
        Dictionary<string, string> TechParamCategoryCodeNameDic;
        /// <summary>
        /// 资源代码表ID字典
        /// </summary>
        Dictionary<string, double> WipResourceDic;
        /// <summary>
        /// 物料编码表字典
        /// </summary>
        Dictionary<string, Item> ItemDic;
        /// <summary>
        /// 副资源编码表字典
        /// </summary>
        Dictionary<string, SubResourceBar> SubResourceDic;
        /// <summary>
        /// 设置类别名称与枚举映射字典
        /// </summary>
        Dictionary<string, int> SetTimeTypeLabelDic;
        /// <summary>
        /// 适应环境名称与枚举映射字典
        /// </summary>
        Dictionary<string, int> SetTimeEnvironmentLabelDic;
        /// <summary>
        /// 物料扩展属性字典
        /// </summary>
        Dictionary<string, ItemPropertyValue> ExtPropNamePropIdDic;
        /// <summary>
        /// 列名集合
        /// </summary>
        private List<string> columnNameList = new List<string>()
        {
            "工厂","资源类型编码","生产资源编码","设置类别","适应环境","前对象","后对象","设置时间(分钟)","是否有效"
        };

        /// <summary>
        /// Supplies the Id of each new SetTime built in ProcessBusinessDataHandle; each handler
        /// instance has its own helper.
        /// </summary>
        private QuickGenerateIdHelper idHelper = new QuickGenerateIdHelper();
        /// <summary>
        /// 列名集合
        /// </summary>
        public List<string> ColumnNameList { get { return columnNameList; } set { columnNameList = value; } }

        /// <summary>
        /// Null until CreaetColumnValid runs; it is keyed by the same header texts as
        /// columnNameList.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        #endregion

        /// <summary>
        /// 创建列验证
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // Seven columns point at the validators below, which all take the cell value, an out
            // message and the whole row; 设置时间(分钟) and 是否有效 only declare a data type and flags.
            ColumnValidList = new Dictionary<string, ValidColumn>()
                {
                    {"工厂",new ValidColumn(ImportDataType.String,
                        false,
                        new Validation(ValidFactory),
                        true
                        )},
                    {"资源类型编码",new ValidColumn(ImportDataType.String,
                        false,
                        new Validation(ValidResourceType),
                        true
                        )},
                    {"生产资源编码",new ValidColumn(ImportDataType.String,
                        false,
                        new Validation(ValidResource),
                        true
                        )},
                    {"设置类别",new ValidColumn(ImportDataType.String,
                        true,
                        new Validation(ValidSetTimeType),
                        true
                        )},
                    {"适应环境",new ValidColumn(ImportDataType.String,
                        true,
                        new Validation(ValidSetTimeEnvironment),
                        true
                        )},
                    {"前对象",new ValidColumn(ImportDataType.String,
                        true,
                        new Validation(ValidFObject),
                        true
                        )},
                    {"后对象",new ValidColumn(ImportDataType.String,
                        true,
                        new Validation(ValidBObject),
                        true
                        )},
                    {"设置时间(分钟)",new ValidColumn(ImportDataType.Decimal,
                        true,
                        true
                        )},
                    {"是否有效",new ValidColumn(ImportDataType.String,
                        false,
                        true
                        )}
            };
            // Returns the handler itself so the caller can chain calls on it.
            return this;
        }
        /// <summary>
        /// 验证工厂是否存在
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="MessageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        bool ValidFactory(object obj, out string MessageTip, System.Data.DataRow dr)
        {
            // FactoryDic goes by ref so the helper can create or extend the cache that GetFactory
            // reads later.
            return ValidSetTimeDataHelper.ValidFactory(ref this.FactoryDic, obj.ToString(), out MessageTip);
        }
        /// <summary>
        /// 验证资源类型快码是否存在
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        bool ValidResourceType(object obj, out string messageTip, System.Data.DataRow dr)
        {
            string resourceType = obj.ToString();
            bool valid = ValidSetTimeDataHelper.ValidResourceType(ref this.ResourceTypeCodeNameDic, resourceType, out messageTip);
            // On failure the helper's own message is replaced by one fixed localized text, so
            // every rejection in this column reads the same.
            if (!valid)
            {
                messageTip = "输入的资源类型编码在资源类型快码中不存在".L10N();
            }
            return valid;
        }
        /// <summary>
        /// 验证资源（并替换成资源id）
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        bool ValidResource(object obj, out string messageTip, System.Data.DataRow dr)
        {
            // WipResourceDic is filled through this ref call, and GetWipResource reads it later to
            // turn the resource code into an id.
            return ValidSetTimeDataHelper.ValidResource(ref this.WipResourceDic, obj.ToString(), out messageTip);
        }
        /// <summary>
        /// 验证设置类型
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="MessageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        bool ValidSetTimeType(object obj, out string MessageTip, System.Data.DataRow dr)
        {
            // The label-to-enum map filled through this ref call is the one GetSetTimeType reads
            // when the row is processed.
            return ValidSetTimeDataHelper.ValidSetTimeType(ref this.SetTimeTypeLabelDic, obj.ToString(), out MessageTip);
        }
        /// <summary>
        /// 验证适应环境
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="MessageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        bool ValidSetTimeEnvironment(object obj, out string MessageTip, System.Data.DataRow dr)
        {
            // The label-to-enum map filled here is the one GetSetTimeEnvironment reads during
            // processing.
            return ValidSetTimeDataHelper.ValidSetTimeEnvironment(ref this.SetTimeEnvironmentLabelDic, obj.ToString(), out MessageTip);
        }
        /// <summary>
        /// 验证前对象
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="MessageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        bool ValidFObject(object obj, out string MessageTip, System.Data.DataRow dr)
        {
            // Shorthand symbols become SetTimeObjectLogic labels: both the ASCII "!" and the
            // full-width "！" mean NotEqual, "*" means All, "=" means Equal and "NULL" means Null.
            // Any other text passes through unchanged. The rewrite only affects validation,
            // because ProcessBusinessDataHandle reads the raw cell again.
            switch (obj.ToString())
            {
                case "!":
                case "！":
                    obj = SetTimeObjectLogic.NotEqual.ToLabel();
                    break;
                case "*":
                    obj = SetTimeObjectLogic.All.ToLabel();
                    break;
                case "=":
                    obj = SetTimeObjectLogic.Equal.ToLabel();
                    break;
                case "NULL":
                    obj = SetTimeObjectLogic.Null.ToLabel();
                    break;
            }
            // A value equal to any logic label is accepted without a lookup; for example "*"
            // becomes the All label and returns true with an empty message.
            var logicLs = Enum.GetValues(typeof(SetTimeObjectLogic));
            foreach (var logic in logicLs)
            {
                if (obj.ToString() == ((SetTimeObjectLogic)logic).ToLabel())
                {
                    MessageTip = String.Empty;
                    return true;
                }
            }
            // dr[3] is the 设置类别 cell only while that header stays fourth in columnNameList. Its
            // text decides which dictionary must contain the object, and SecondaryResource and
            // Mould both use SubResourceDic.
            if (dr[3].ToString() == SetTimeType.SecondaryResource.ToLabel() || dr[3].ToString() == SetTimeType.Mould.ToLabel())
            {
                return ValidSetTimeDataHelper.ValidSecondaryResource(ref this.SubResourceDic, obj.ToString(), out MessageTip);
            }
            else if (dr[3].ToString() == SetTimeType.Item.ToLabel())
            {
                return ValidSetTimeDataHelper.ValidItem(ref this.ItemDic, obj.ToString(), out MessageTip);
            }
            else if (dr[3].ToString() == SetTimeType.TechParamCategory.ToLabel())
            {
                return ValidSetTimeDataHelper.ValidTechParamCategory(ref this.TechParamCategoryCodeNameDic, obj.ToString(), out MessageTip);
            }
            else if (dr[3].ToString() == SetTimeType.ItemExtProp.ToLabel())
            {
                return ValidSetTimeDataHelper.ValidExtProp(ref this.ExtPropNamePropIdDic, obj.ToString(), out MessageTip);
            }
            else
            {
                // Any other category text, including an empty one, rejects the object cell.
                MessageTip = "找不到对应的设置类别".L10N();
                return false;
            }
        }

        /// <summary>
        /// 验证后对象
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="MessageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        bool ValidBObject(object obj, out string MessageTip, System.Data.DataRow dr)
        {
            // Same normalisation and dispatch as ValidFObject, applied to the 后对象 column. Change
            // the two together so both columns keep accepting the same input.
            switch (obj.ToString())
            {
                case "!":
                case "！":
                    obj = SetTimeObjectLogic.NotEqual.ToLabel();
                    break;
                case "*":
                    obj = SetTimeObjectLogic.All.ToLabel();
                    break;
                case "=":
                    obj = SetTimeObjectLogic.Equal.ToLabel();
                    break;
                case "NULL":
                    obj = SetTimeObjectLogic.Null.ToLabel();
                    break;
            }
            var logicLs = Enum.GetValues(typeof(SetTimeObjectLogic));
            foreach (var logic in logicLs)
            {
                if (obj.ToString() == ((SetTimeObjectLogic)logic).ToLabel())
                {
                    MessageTip = String.Empty;
                    return true;
                }
            }
            if (dr[3].ToString() == SetTimeType.SecondaryResource.ToLabel() || dr[3].ToString() == SetTimeType.Mould.ToLabel())
            {
                return ValidSetTimeDataHelper.ValidSecondaryResource(ref this.SubResourceDic, obj.ToString(), out MessageTip);
            }
            else if (dr[3].ToString() == SetTimeType.Item.ToLabel())
            {
                return ValidSetTimeDataHelper.ValidItem(ref this.ItemDic, obj.ToString(), out MessageTip);
            }
            else if (dr[3].ToString() == SetTimeType.TechParamCategory.ToLabel())
            {
                return ValidSetTimeDataHelper.ValidTechParamCategory(ref this.TechParamCategoryCodeNameDic, obj.ToString(), out MessageTip);
            }
            else if (dr[3].ToString() == SetTimeType.ItemExtProp.ToLabel())
            {
                return ValidSetTimeDataHelper.ValidExtProp(ref this.ExtPropNamePropIdDic, obj.ToString(), out MessageTip);
            }
            else
            {
                MessageTip = "找不到对应的设置类别".L10N();
                return false;
            }
        }


        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Each dictionary is cleared and released, and null ones are skipped, so calling
            // Dispose before validation has filled anything, or calling it twice, does not throw.
            if (FactoryDic!=null)
            {
                FactoryDic.Clear();
                FactoryDic = null;
            }
            if (ResourceTypeCodeNameDic != null)
            {
                ResourceTypeCodeNameDic.Clear();
                ResourceTypeCodeNameDic = null;
            }
            if (TechParamCategoryCodeNameDic!=null)
            {
                TechParamCategoryCodeNameDic.Clear();
                TechParamCategoryCodeNameDic = null;
            }
            if (WipResourceDic!=null)
            {
                WipResourceDic.Clear();
                WipResourceDic = null;
            }
            if (ItemDic != null)
            {
                ItemDic.Clear();
                ItemDic = null;
            }
            if (SubResourceDic != null)
            {
                SubResourceDic.Clear();
                SubResourceDic = null;
            }
            if (SetTimeTypeLabelDic != null)
            {
                SetTimeTypeLabelDic.Clear();
                SetTimeTypeLabelDic = null;
            }
            if (SetTimeEnvironmentLabelDic != null)
            {
                SetTimeEnvironmentLabelDic.Clear();
                SetTimeEnvironmentLabelDic = null;
            }
            if (ExtPropNamePropIdDic != null)
            {
                ExtPropNamePropIdDic.Clear();
                ExtPropNamePropIdDic = null;
            }
        }
        /// <summary>
        /// 业务处理
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Rows are independent. Every rejection writes the message column and uses continue,
            // which leaves the transaction scope before Complete is reached.
            foreach (var dr in drs)
            {
                // Each row has its own scope, and Complete is called only at the end of the loop
                // body.
                using (AutonomousTransactionScope trans = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
                {
                    try
                    {
                        // Cells are read by header position through ColIndex, so these names must
                        // match columnNameList exactly; otherwise IndexOf returns -1.
                        string factoryCode = dr.Field<string>(ColIndex("工厂"));
                        string resourceTypeCode = dr.Field<string>(ColIndex("资源类型编码"));
                        string resourceCode = dr.Field<string>(ColIndex("生产资源编码"));
                        string setType = dr.Field<string>(ColIndex("设置类别"));
                        string setEnv = dr.Field<string>(ColIndex("适应环境"));
                        string fObject = dr.Field<string>(ColIndex("前对象"));
                        string bObject = dr.Field<string>(ColIndex("后对象"));
                        // The duration is read as text and parsed below. For example, "15.5"
                        // parses to 15.5 and becomes Duration, while "abc" rejects the row.
                        string setTime = dr.Field<string>(ColIndex("设置时间(分钟)"));
                        string isEffectStr = dr.Field<string>(ColIndex("是否有效"));
                        decimal tempDecimal;
                        if (!decimal.TryParse(setTime, out tempDecimal))
                        {
                            dr[ImportDataHandle.MessageColumnName] = "设置时间(分钟)列请输入数字！".L10N();
                            continue;
                        }
                        // Both return null when the code is not in the dictionary or the
                        // dictionary is still null, and the null is stored as is; this step
                        // rejects no row for a missing factory or resource.
                        double? factoryId = GetFactory(factoryCode);
                        double? resourceId = GetWipResource(resourceCode);
                        int? setTimeType = GetSetTimeType(setType);
                        if (setTimeType == null)
                        {
                            dr[ImportDataHandle.MessageColumnName] = "找不到对应的设置类别！".L10N();
                            continue;
                        }
                        int? setEnvironmentType = GetSetTimeEnvironment(setEnv);
                        if (setEnvironmentType == null)
                        {
                            dr[ImportDataHandle.MessageColumnName] = "找不到对应的适应环境！".L10N();
                            continue;
                        }
                        // At most one of resource type and resource may be filled. A row with both
                        // is rejected, while a row with neither passes this check.
                        if (!resourceTypeCode.IsNullOrEmpty() && !resourceCode.IsNullOrEmpty())
                        {
                            dr[ImportDataHandle.MessageColumnName] = "资源编码和资源类型编码至少有一项为空！".L10N();
                            continue;
                        }
                        // A row whose front and back cells both hold the Null label is rejected.
                        if (fObject == SetTimeObjectLogic.Null.ToLabel() && bObject == SetTimeObjectLogic.Null.ToLabel())
                        {
                            dr[ImportDataHandle.MessageColumnName] = "前后对象不能同时为空！".L10N();
                            continue;
                        }
                        // An empty cell means effective. Otherwise only "是" and "否" are accepted,
                        // and only "否" sets IsEffective to false.
                        if (isEffectStr.IsNotEmpty() && isEffectStr != "是" && isEffectStr != "否")
                        {
                            dr[ImportDataHandle.MessageColumnName] = "是否有效仅可填入“是”或“否”（或为空，默认为“是”）！".L10N();
                            continue;
                        }
                        // The .Value reads on the two enums cannot fail, because both nullable
                        // values were checked for null above.
                        SetTime entity = new SetTime();
                        entity.Id = idHelper.GetNewId<SetTime>();    
                        entity.FactoryId = factoryId;
                        entity.ResourceType = resourceTypeCode;
                        entity.WipResourceId = resourceId;
                        entity.SetTimeType = (SetTimeType)setTimeType.Value;
                        entity.SetEnvironment = (SetTimeEnvironment)setEnvironmentType.Value;
                        // If a lookup throws, the message column gets the category label, and
                        // execution carries on to set Duration and save.
                        try
                        {
                            SetObjectAndId(entity, fObject, bObject);
                        }
                        catch
                        {
                            dr[ImportDataHandle.MessageColumnName] = "找不到对应的！".L10nFormat(entity.SetTimeType.ToLabel());
                        }
                        entity.Duration = tempDecimal;
                        entity.IsEffective = isEffectStr == "否" ? false : true;
                        // Saves inside this row's transaction; an exception here goes to the catch
                        // below.
                        RepositoryFactory.Save(entity);
                    }
                    catch (Exception ex)
                    {
                        // With a direct data connection the top-level message is used; otherwise
                        // the inner exception's message is used when there is one. The text is
                        // appended to any message already on the row.
                        var exStr = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
                        dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + exStr;
                        continue;
                    }
                    // Reached only when no check rejected the row and nothing threw, so only then
                    // is this row's save committed.
                    trans.Complete();
                }
            }
        }

        /// <summary>
        /// 获取导入模板中“前后对象”的设置类别（直接将！代表NE等转换）
        /// </summary>
        /// <param name="objStr"></param>
        /// <returns></returns>
        private string GetObjectLogicLabel(string objStr)
        {
            // Maps the shorthand symbols to SetTimeObjectLogic labels for storage; any other text
            // yields string.Empty.
            string logicLabel = string.Empty;
            switch (objStr)
            {
                case "!":
                case "！":
                    logicLabel = SetTimeObjectLogic.NotEqual.ToLabel();
                    break;
                case "*":
                    logicLabel = SetTimeObjectLogic.All.ToLabel();
                    break;
                case "=":
                    logicLabel = SetTimeObjectLogic.Equal.ToLabel();
                    break;
                case "NULL":
                    logicLabel = SetTimeObjectLogic.Null.ToLabel();
                    break;
            }
            return logicLabel;
        }
        /// <summary>
        /// 设定前后数据的Id及Code字符串
        /// </summary>
        /// <param name="setTime"></param>
        /// <param name="frontObj"></param>
        /// <param name="behindObj"></param>
        private void SetObjectAndId(SetTime setTime, string frontObj, string behindObj)
        {
            // For each category the object text is looked up in the cache filled during
            // validation. A hit stores its id and code, and a miss stores the logic label instead.
            // A null cell makes TryGetValue throw ArgumentNullException, which the caller catches.
            if (setTime.SetTimeType == SetTimeType.Item)
            {
                Item frontItem;
                ItemDic.TryGetValue(frontObj, out frontItem);
                Item behindItem;
                ItemDic.TryGetValue(behindObj, out behindItem);
                setTime.FrontObjectId = frontItem?.Id;
                setTime.BehindObjectId = behindItem?.Id;
                setTime.FrontObject = frontItem == null ? GetObjectLogicLabel(frontObj) : frontItem.Code;
                setTime.BehindObject = behindItem == null ? GetObjectLogicLabel(behindObj) : behindItem.Code;
            }
            else if (setTime.SetTimeType == SetTimeType.SecondaryResource || setTime.SetTimeType == SetTimeType.Mould)
            {
                SubResourceBar frontSubResourceBar;
                SubResourceDic.TryGetValue(frontObj, out frontSubResourceBar);
                SubResourceBar behindSubResourceBar;
                SubResourceDic.TryGetValue(behindObj, out behindSubResourceBar);
                setTime.FrontObjectId = frontSubResourceBar?.Id;
                setTime.BehindObjectId = behindSubResourceBar?.Id;
                setTime.FrontObject = frontSubResourceBar == null ? GetObjectLogicLabel(frontObj) : frontSubResourceBar.Code;
                setTime.BehindObject = behindSubResourceBar == null ? GetObjectLogicLabel(behindObj) : behindSubResourceBar.Code;
            }
            else if (setTime.SetTimeType == SetTimeType.TechParamCategory)
            {
                // For parameter categories only the dictionary's name value is stored as text;
                // neither object id is set.
                string frontCategory;
                TechParamCategoryCodeNameDic.TryGetValue(frontObj, out frontCategory);
                string behindCategory;
                TechParamCategoryCodeNameDic.TryGetValue(behindObj, out behindCategory);
                setTime.FrontObject = frontCategory == null ? GetObjectLogicLabel(frontObj) : frontCategory;
                setTime.BehindObject = behindCategory == null ? GetObjectLogicLabel(behindObj) : behindCategory;
            }
            else if (setTime.SetTimeType == SetTimeType.ItemExtProp)
            {
                // A hit is stored as "DefinitionName:Value" through L10nFormat; for example, a
                // definition Color with value Red would give "Color:Red".
                ItemPropertyValue frontExt;
                ExtPropNamePropIdDic.TryGetValue(frontObj, out frontExt);
                ItemPropertyValue behindExt;
                ExtPropNamePropIdDic.TryGetValue(behindObj, out behindExt);
                setTime.FrontObjectId = frontExt?.Id;
                setTime.BehindObjectId = behindExt?.Id;
                setTime.FrontObject = frontExt == null ? GetObjectLogicLabel(frontObj) : "{0}:{1}".L10nFormat(frontExt.DefinitionName, frontExt.Value);
                setTime.BehindObject = behindExt == null ? GetObjectLogicLabel(behindObj) : "{0}:{1}".L10nFormat(behindExt.DefinitionName, behindExt.Value);
            }
        }

        /// <summary>
        /// 获取列索引
        /// </summary>
        /// <param name="columnName">列名称</param>
        /// <returns></returns>
        int ColIndex(string columnName)
        {
            // Returns a header's position in columnNameList, or -1 if it is absent; "设置类别" is at
            // 3, the index the object validators read directly.
            return columnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// 获取工厂标识符
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private double? GetFactory(string key)
        {
            // Returns null both when FactoryDic has not been filled and when the code is missing
            // from it; a null key makes ContainsKey throw.
            if (FactoryDic!=null && FactoryDic.ContainsKey(key))
                return FactoryDic[key];
            else
                return null;
        }
        /// <summary>
        /// 获取资源
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private double? GetWipResource(string key)
        {
            // Same pattern as GetFactory, over the resource cache filled by ValidResource.
            if (WipResourceDic!=null && WipResourceDic.ContainsKey(key))
                return WipResourceDic[key];
            else
                return null;
        }
        /// <summary>
        /// 根据名称返回对应的设置类别枚举值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private int? GetSetTimeType(string key)
        {
            // Returns the enum's integer for a label, which the caller casts back to SetTimeType.
            if (SetTimeTypeLabelDic != null && SetTimeTypeLabelDic.ContainsKey(key))
                return SetTimeTypeLabelDic[key];
            else
                return null;
        }
        /// <summary>
        /// 根据名称返回对应的适应环境枚举值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private int? GetSetTimeEnvironment(string key)
        {
            // Returns the enum's integer for a label, which the caller casts to
            // SetTimeEnvironment.
            if (SetTimeEnvironmentLabelDic != null && SetTimeEnvironmentLabelDic.ContainsKey(key))
                return SetTimeEnvironmentLabelDic[key];
            else
                return null;
        }
    }
}
