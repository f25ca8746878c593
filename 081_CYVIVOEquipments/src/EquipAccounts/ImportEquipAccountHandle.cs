/*
 * Checks and imports rows of an equipment-account spreadsheet, creating or updating one account
 * per equipment code. The import framework calls CreaetColumnValid to map each column to a
 * validator; it then calls the validators cell by cell and finally calls ProcessBusinessDataHandle
 * with the rows. As the validators resolve names and codes to ids, they store them in per-instance
 * dictionaries. The save step reads those same dictionaries back, so validation and saving must
 * run on the same instance. Rows are saved parents-first so a child can look up its parent's id,
 * and a failure on one row is written into that row rather than stopping the import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Services;
using CYVIVO.Core.Enums;

using CYVIVO.Common.ImportHelper;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipModels;
using CYVIVO.Equipments.Enums;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Tech.Processs;
using CYVIVO.Equipments.EquipAccountParameters;
using System.Globalization;

namespace CYVIVO.Equipments.EquipAccounts
{
    /// <summary>
    /// Lifestyle is Transient, so each resolved handler gets its own, initially empty lookup
    /// dictionaries.
    /// </summary>
    [Service(FallbackType = typeof(ImportEquipAccountHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportEquipAccountHandle : IBusinessImport
    {
        /// <summary>
        /// Its {0} is filled by L10nFormat. Every "required value missing" exception below uses it.
        /// </summary>
        private const string EMPTY_FORMAT = "{0}为空";
       
        /// <summary>
        /// Used for 设备编码 and 设备名称. It does not return false with a message; a null value, or one
        /// whose text is empty, throws a ValidationException. Any other value returns true with an
        /// empty messageTip.
        /// </summary>
        public bool ValidRequire(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                throw new ValidationException((EMPTY_FORMAT).L10nFormat(nameof(obj)));
            }
            return true;
        }

        /// <summary>
        /// Shared by the four enum validators. checkTagRange is the caller's per-instance cache,
        /// keyed by label text and holding the enum value, and it is filled lazily on first use.
        /// The save step later reads the same dictionary to turn a cell's label back into the enum
        /// value. For example, if the labels are X and Y and the cell says Z, the method returns
        /// false with messageTip "只能选择X、Y".
        /// </summary>
        public static bool ValidEnum<T>(Dictionary<string, Enum> checkTagRange, string context, string category, out string messageTip)
        {
            var result = true;
            // The cache is filled only while it is empty, so GetEnumLabel runs at most once per
            // dictionary. Every caller passes string.Empty as category.
            if (!checkTagRange.Any())
            {
                var categoryResult = ImportExtension.GetEnumLabel(typeof(T), category);
                if (categoryResult.Any())
                {
                    categoryResult.ForEach(item =>
                    {
                        checkTagRange.Add(item.Key, item.Value);
                    });
                }
            }
            messageTip = string.Empty;
            // This is reached only if GetEnumLabel gave no labels for T. That is treated as a
            // setup error and thrown, not reported as a bad cell.
            if (checkTagRange.Count == 0)
            {
                throw new ValidationException("验证枚举是否有效时，{0}为空".L10nFormat(nameof(checkTagRange)));
            }
            // The key match is exact, so text that differs from a label in case or spacing is
            // rejected.
            if (!checkTagRange.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join("、", checkTagRange.Keys);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Maps a model code to its id. Only codes that were found get added, so an unknown code is
        /// queried again on every row that uses it.
        /// </summary>
        private Dictionary<string, double> equipModelCodeDic = new Dictionary<string, double>();

        /// <summary>
        /// Empty values throw. A cached code returns true without calling the controller. An
        /// unknown code returns false with a message naming the code.
        /// </summary>
        public bool ValidEquipModel(object obj, out string messageTip, DataRow dr)
        {
            var result = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                throw new ValidationException((EMPTY_FORMAT).L10nFormat(nameof(obj)));
            }
            var code = obj.ToString();
            // On a hit, nothing is queried and messageTip stays empty.
            if (!equipModelCodeDic.ContainsKey(code))
            {
                var equipModelController = AppRuntime.Service.Resolve<EquipModelController>();
                var equipModel = equipModelController.GetEquipModelByCode(code);
                if (equipModel != null)
                {
                    equipModelCodeDic.Add(code, equipModel.Id);
                }
                else
                {
                    messageTip = "设备型号编码[{0}]不存在于系统".L10nFormat(code);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Cache of 设备状态 labels for ValidEnum. The save step casts its values to AccountState.
        /// </summary>
        private Dictionary<string, Enum> dicAccountState { get; set; } = new Dictionary<string, Enum>();

        /// <summary>
        /// Null throws, but an empty string is passed on to ValidEnum and fails there unless an
        /// empty label exists. The same pattern applies to the 管理状态 and industry-category
        /// validators below.
        /// </summary>
        public bool ValidAccountState(object obj, out string messageTip, DataRow dr)
        {
            if (obj == null)
            {
                throw new ValidationException((EMPTY_FORMAT).L10nFormat(nameof(obj)));
            }
            return ValidEnum<AccountState>(dicAccountState, obj.ToString(), string.Empty, out messageTip);
        }

        private Dictionary<string, Enum> dicAccountUseState { get; set; } = new Dictionary<string, Enum>();

        public bool ValidAccountUseState(object obj, out string messageTip, DataRow dr)
        {
            if (obj == null)
            {
                throw new ValidationException((EMPTY_FORMAT).L10nFormat(nameof(obj)));
            }
            return ValidEnum<AccountUseState>(dicAccountUseState, obj.ToString(), string.Empty, out messageTip);
        }

        private Dictionary<string, Enum> dicIndustryCategory { get; set; } = new Dictionary<string, Enum>();

        public bool ValidIndustryCategory(object obj, out string messageTip, DataRow dr)
        {
            if (obj == null)
            {
                throw new ValidationException((EMPTY_FORMAT).L10nFormat(nameof(obj)));
            }
            return ValidEnum<IndustryCategory>(dicIndustryCategory, obj.ToString(), string.Empty, out messageTip);
        }

        /// <summary>
        /// This check is a fixed list, not an enum lookup, so nothing is cached. Null throws.
        /// </summary>
        public bool ValidUseLevel(object obj, out string messageTip, DataRow dr)
        {
            if (obj == null)
            {
                throw new ValidationException((EMPTY_FORMAT).L10nFormat(nameof(obj)));
            }
            var result = true;
            messageTip = string.Empty;

            var useLevel = obj.ToString();
            // The comparison is case-sensitive: "a" or " A" gets the message, and only "A", "B" or
            // "C" pass.
            if (useLevel != "A" && useLevel != "B" && useLevel != "C")
            {
                messageTip = "只能选择".L10N() + "A、B、C";
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Maps a process name to its id. It follows the same "cache only what was found" rule as
        /// equipModelCodeDic.
        /// </summary>
        private Dictionary<string, double> processNameDic = new Dictionary<string, double>();
        /// <summary>
        /// 工序 is optional: null or empty text returns true without a lookup, and the save step then
        /// leaves ProcessId unset.
        /// </summary>
        public bool ValidProcess(object obj, out string messageTip, DataRow dr)
        {
            var result = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                return result;
            }
            var proName = obj.ToString();
            if (!processNameDic.ContainsKey(proName))
            {
                var processController = AppRuntime.Service.Resolve<ProcessController>();
                var data = processController.GetProcessByName(proName);
                if (data != null)
                {
                    processNameDic.Add(proName, data.Id);
                }
                else
                {
                    messageTip = "工序[{0}]不存在于系统".L10nFormat(proName);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a factory (enterprise) name to its id, which the save step reads for FactoryId.
        /// </summary>
        private Dictionary<string, double> enterpriseNameDic = new Dictionary<string, double>();

        public bool ValidEnterprise(object obj, out string messageTip, DataRow dr)
        {
            var result = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                throw new ValidationException((EMPTY_FORMAT).L10nFormat(nameof(obj)));
            }
            var enterpriseName = obj.ToString();
            if (!enterpriseNameDic.ContainsKey(enterpriseName))
            {
                var enterprise = AppRuntime.Service.Resolve<EnterpriseController>();
                var data = enterprise.GetEnterpriseByName(enterpriseName);
                if (data != null)
                {
                    enterpriseNameDic.Add(enterpriseName, data.Id);
                }
                else
                {
                    messageTip = "工厂[{0}]不存在于系统".L10nFormat(enterpriseName);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Cache of 资产来源 labels. The save step casts its values to Proprietorship.
        /// </summary>
        private Dictionary<string, Enum> dicProprietorship { get; set; } = new Dictionary<string, Enum>();
        /// <summary>
        /// Only null is treated as "not given"; an empty string still goes through ValidEnum.
        /// </summary>
        public bool ValidProprietorship(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (obj == null)
            {
                return true;
            }

            return ValidEnum<Proprietorship>(dicProprietorship, obj.ToString(), string.Empty, out messageTip);
        }

        /// <summary>
        /// Null passes. Any other text has to be exactly "是" or "否", so an empty string or English
        /// yes/no is rejected. The save step reads the same two literals.
        /// </summary>
        public bool ValidIsFeeder(object obj, out string messageTip, DataRow dr)
        {
            var result = true;
            messageTip = string.Empty;
            if (obj == null)
            {
                return result;
            }
            var isFeederText = obj.ToString();
            // No cache is needed here; the two allowed values are compared directly.
            if (isFeederText != "是" && isFeederText != "否")
            {
                messageTip = "只能选择".L10N() + "是、否";
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Maps a cost-center name to its id for CostCenterId. The 成本中心名称 column is flagged true in
        /// CreaetColumnValid, and empty values throw here.
        /// </summary>
        private Dictionary<string, double> costCenterNameDic = new Dictionary<string, double>();

        public bool ValidCostCenter(object obj, out string messageTip, DataRow dr)
        {
            var result = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                throw new ValidationException((EMPTY_FORMAT).L10nFormat(nameof(obj)));
            }
            var costCenterName = obj.ToString();
            if (!costCenterNameDic.ContainsKey(costCenterName))
            {
                var costCenter = AppRuntime.Service.Resolve<CostCenterController>();
                var data = costCenter.GeCostCenterFromName(costCenterName);
                if (data != null)
                {
                    costCenterNameDic.Add(costCenterName, data.Id);
                }
                else
                {
                    messageTip = "成本中心名称[{0}]不存在于系统".L10nFormat(costCenterName);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a transaction code (单据小类) to its id. Only codes whose transactions are of
        /// OrderType.CostcenterPicking can get in.
        /// </summary>
        private Dictionary<string, double> transactionDic = new Dictionary<string, double>();

        /// <summary>
        /// For an uncached code, it loads all CostcenterPicking transactions and scans them by
        /// Code. If no match is found, it reports that the code is either unknown or not of the
        /// cost-center picking kind.
        /// </summary>
        public bool ValidTransation(object obj, out string messageTip, DataRow dr)
        {
            var result = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                throw new ValidationException((EMPTY_FORMAT).L10nFormat(nameof(obj)));
            }
            var transactionCode = obj.ToString();
            if (!transactionDic.ContainsKey(transactionCode))
            {
                var transaction = AppRuntime.Service.Resolve<TransactionController>();
                Transaction data = null;
                // Only the order type is passed as a filter. The full list is fetched again for
                // each code not yet cached, and the matching is done in memory below.
                var datalist = transaction.GetTransactions(null, null, OrderType.CostcenterPicking);
                // The loop does not stop on a match, so if codes repeat in the list, the last
                // matching transaction's id is the one used.
                foreach (var item in datalist)
                {
                    if (item.Code == transactionCode)
                    {
                        data=item;
                    }
                }
                    
                if (data != null)
                {
                    transactionDic.Add(transactionCode, data.Id);
                }
                else
                {
                    messageTip = "单据小类[{0}]不存在于系统或不属于成本中心领料".L10nFormat(transactionCode);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a supplier code to its id for SupplierId.
        /// </summary>
        private Dictionary<string, double> supplierCodeDic = new Dictionary<string, double>();

        /// <summary>
        /// 供应商编码 is optional: empty or null returns true, and no SupplierId is set later.
        /// </summary>
        public bool ValidSupplier(object obj, out string messageTip, DataRow dr)
        {
            var result = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                return result;
            }
            var supplierCode = obj.ToString();
            if (!supplierCodeDic.ContainsKey(supplierCode))
            {
                var supplier = AppRuntime.Service.Resolve<SupplierController>();
                var data = supplier.GetSupplierFromCode(supplierCode);
                if (data != null)
                {
                    supplierCodeDic.Add(supplierCode, data.Id);
                }
                else
                {
                    messageTip = "供应商[{0}]不存在于系统".L10nFormat(supplierCode);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a management-department name to its id. It is filled through EnterpriseController,
        /// separately from the use-department cache below.
        /// </summary>
        private Dictionary<string, double> departmentNameDic = new Dictionary<string, double>();

        public bool ValidDepartment(object obj, out string messageTip, DataRow dr)
        {
            var result = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                throw new ValidationException((EMPTY_FORMAT).L10nFormat(nameof(obj)));
            }
            var departmentName = obj.ToString();
            if (!departmentNameDic.ContainsKey(departmentName))
            {
                var department = AppRuntime.Service.Resolve<EnterpriseController>();
                var data = department.GetDepartmentFromName(departmentName);
                if (data != null)
                {
                    departmentNameDic.Add(departmentName, data.Id);
                }
                else
                {
                    messageTip = "管理部门[{0}]不存在于系统".L10nFormat(departmentName);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a use-department name to its id. ValidWorkShop reads this cache to find the parent
        /// id for the row's workshop, and the save step reads it for UseDepartmentId.
        /// </summary>
        private Dictionary<string, double> userDepartmentNameDic = new Dictionary<string, double>();

        public bool ValidUserDepartment(object obj, out string messageTip, DataRow dr)
        {
            var result = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                throw new ValidationException((EMPTY_FORMAT).L10nFormat(nameof(obj)));
            }
            var departmentName = obj.ToString();
            if (!userDepartmentNameDic.ContainsKey(departmentName))
            {
                var department = AppRuntime.Service.Resolve<UserDepartmentController>();
                var data = department.GetUseDepartmentFromName(departmentName);
                if (data != null)
                {
                    userDepartmentNameDic.Add(departmentName, data.Id);
                }
                else
                {
                    messageTip = "使用部门[{0}]不存在于系统".L10nFormat(departmentName);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a composite "department + workshop" key to a workshop id. ValidLine and the save
        /// step both rebuild the key with PairKey, using the same two cell values.
        /// </summary>
        private Dictionary<string, double> workShopNameDic = new Dictionary<string, double>();

        public bool ValidWorkShop(object obj, out string messageTip, DataRow dr)
        {
            var result = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                throw new ValidationException((EMPTY_FORMAT).L10nFormat(nameof(obj)));
            }
            var workShopName = obj.ToString();
            // Workshops are resolved under the row's use department, so the cache is keyed by
            // department and workshop name together.
            var depart = dr.ItemArray[ColIndex("使用部门")].ToString();
            var workShopKey = PairKey(depart, workShopName);
            if (!workShopNameDic.ContainsKey(workShopKey))
            {
                // This relies on the 使用部门 validator having run on this row first and cached the
                // department. If that department is empty or failed validation, the row gets a message.
                double upId;
                if (!userDepartmentNameDic.TryGetValue(depart, out upId))
                {
                    messageTip = "使用部门下车间[{0}]不存在于系统".L10nFormat(workShopName);
                    return false;
                }
                // A single page with a near-maximal page size, so the lookup is not limited by
                // paging.
                var where = new PagingInfo { PageNumber = 1, PageSize = Int32.MaxValue - 1, IsNeedCount = true };
                var workShop = AppRuntime.Service.Resolve<EnterpriseController>();
                var data = workShop.GetWorkShopByNameAndUpId(where, workShopName, upId);
                if (data != null)
                {
                    workShopNameDic.Add(workShopKey, data.Id);
                }
                else
                {
                    messageTip = "使用部门下车间[{0}]不存在于系统".L10nFormat(workShopName);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a composite "department + workshop + line" key to a line id.
        /// </summary>
        private Dictionary<string, double> lineNameDic = new Dictionary<string, double>();

        /// <summary>
        /// 产线 is optional: empty or null returns true without checking the workshop.
        /// </summary>
        public bool ValidLine(object obj, out string messageTip, DataRow dr)
        {
            var result = true;
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                return result;
            }
            var lineName = obj.ToString();
            // Keyed by use department, workshop and line name together, so a line name that exists
            // under two workshops resolves to the row's own workshop.
            var workShopName = dr.ItemArray[ColIndex("车间")].ToString();
            var workShopKey = PairKey(dr.ItemArray[ColIndex("使用部门")].ToString(), workShopName);
            var lineKey = PairKey(workShopKey, lineName);
            if (!lineNameDic.ContainsKey(lineKey))
            {
                // Same dependency as the workshop check: 车间 must already be in workShopNameDic
                // from this row's earlier validation, otherwise the row gets a message.
                double upId;
                if (!workShopNameDic.TryGetValue(workShopKey, out upId))
                {
                    messageTip = "车间下产线[{0}]不存在于系统".L10nFormat(lineName);
                    return false;
                }
                var line = AppRuntime.Service.Resolve<EnterpriseController>();
                var data = line.GetLineByNameAndPId(lineName, upId);
                if (data != null)
                {
                    lineNameDic.Add(lineKey, data.Id);
                }
                else
                {
                    messageTip = "车间下产线[{0}]不存在于系统".L10nFormat(lineName);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Null passes. Any other text must match one of the two exact patterns in IsValidDate, so
        /// an empty string gets the format message.
        /// </summary>
        public bool ValidWarrantyPeriodr(object obj, out string messageTip, DataRow dr)
        {
            var result = true;
            messageTip = string.Empty;
            if (obj == null)
            {
                return result;
            }
            var warrantyPeriod = obj.ToString();
            if (!IsValidDate(warrantyPeriod))
            {
                messageTip = "保修期格式只能是：".L10N() + "yyyy-MM-dd";
                result = false;
            }

            return result;
        }

        /// <summary>
        /// It tries the dash pattern first, then the slash pattern, both with the invariant
        /// culture. For example, a value whose date parts are separated by dots matches neither and
        /// returns false. The parsed value is thrown away; only the result matters.
        /// </summary>
        public bool IsValidDate(string inputDate)
        {
            DateTime dt;
            String dashFormat = "yyyy-MM-dd";
            String slashFormat = "yyyy/MM/dd";
            // TryParseExact with DateTimeStyles.None does not allow leading or trailing spaces, so
            // a padded cell fails.
            var check = DateTime.TryParseExact(inputDate, dashFormat, CultureInfo.InvariantCulture,
              DateTimeStyles.None, out dt);
            if (check)
            {
                return true;
            }
            check = DateTime.TryParseExact(inputDate, slashFormat, CultureInfo.InvariantCulture,
              DateTimeStyles.None, out dt);
            if (check)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// The order of this list is the column order expected in each DataRow. ColIndex returns
        /// the position in this list, and cells are read by that index, not by header name.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>()
        {
            "父设备编码", "设备编码","设备名称","设备别名","设备型号编码","设备状态","管理状态", "ABC分类","工厂","使用部门","车间",
            "工序","产线","管理部门","资产来源","租赁/客供单位","生产厂家","供应商编码","位置","原厂序列号","RFID","使用年限","保修期",
            "规格型号","成本中心名称","单据小类", "是否上料机","备注"
        };

        /// <summary>
        /// Set by CreaetColumnValid. It stays null until that method runs.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// A name missing from ColumnNameList gives -1, and ItemArray[-1] or
        /// Field&lt;string&gt;(-1) then throws.
        /// </summary>
        private int ColIndex(string columnName) { return ColumnNameList.IndexOf(columnName); }

        private static string PairKey(string upName, string name) { return upName + "\u0001" + name; }

        /// <summary>
        /// Counts how many parent links can be followed from code through codes in this file. For
        /// example, with {C1:"", C2:"C1", C3:"C2"}, C3 gives 2, C2 gives 1 and C1 gives 0. A row
        /// whose parent is not in the file gives 1, because the first link is found but the next is
        /// not.
        /// </summary>
        private static int TreeDepth(Dictionary<string, string> parentOf, string code)
        {
            var depth = 0;
            string pCode;
            // The depth < parentOf.Count bound stops a cycle: for {A:"B", B:"A"}, the walk stops
            // at depth 2 instead of looping forever.
            while (parentOf.TryGetValue(code, out pCode) && !pCode.IsNullOrEmpty() && depth < parentOf.Count)
            {
                depth++;
                code = pCode;
            }
            return depth;
        }

        /// <summary>
        /// Rebuilds ColumnValidList from scratch on each call and returns this for chaining. Each
        /// entry pairs a column header with a data type, a flag that is true only for 设备编码, 设备名称,
        /// 成本中心名称 and 单据小类, and an optional validator method of this instance.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();

            // Columns added without a validator (父设备编码, 设备别名, 生产厂家, etc.) are copied to the
            // account as raw text, with no lookup.
            ColumnValidList.Add("父设备编码", new ValidColumn(ImportDataType.String, false));
            ColumnValidList.Add("设备编码", new ValidColumn(ImportDataType.String, true, ValidRequire));
            ColumnValidList.Add("设备名称", new ValidColumn(ImportDataType.String, true, ValidRequire));
            ColumnValidList.Add("设备别名", new ValidColumn(ImportDataType.String, false));
            ColumnValidList.Add("设备型号编码", new ValidColumn(ImportDataType.String, false,ValidEquipModel));
            ColumnValidList.Add("设备状态", new ValidColumn(ImportDataType.String, false, ValidAccountState));
            ColumnValidList.Add("管理状态", new ValidColumn(ImportDataType.String, false, ValidAccountUseState));
            ColumnValidList.Add("ABC分类", new ValidColumn(ImportDataType.String, false, ValidUseLevel));
            ColumnValidList.Add("工厂", new ValidColumn(ImportDataType.String, false, ValidEnterprise));
            ColumnValidList.Add("使用部门", new ValidColumn(ImportDataType.String, false, ValidUserDepartment));
            ColumnValidList.Add("车间", new ValidColumn(ImportDataType.String, false, ValidWorkShop));
            ColumnValidList.Add("产线", new ValidColumn(ImportDataType.String, false, ValidLine));
            ColumnValidList.Add("工序", new ValidColumn(ImportDataType.String, false, ValidProcess));
            ColumnValidList.Add("资产来源", new ValidColumn(ImportDataType.String, false, ValidProprietorship));
            ColumnValidList.Add("租赁/客供单位", new ValidColumn(ImportDataType.String, false));
            ColumnValidList.Add("生产厂家", new ValidColumn(ImportDataType.String, false));
            
            ColumnValidList.Add("位置", new ValidColumn(ImportDataType.String, false));
            ColumnValidList.Add("原厂序列号", new ValidColumn(ImportDataType.String, false));
            ColumnValidList.Add("RFID", new ValidColumn(ImportDataType.String, false));
            ColumnValidList.Add("使用年限", new ValidColumn(ImportDataType.String, false));
            ColumnValidList.Add("保修期", new ValidColumn(ImportDataType.String, false, ValidWarrantyPeriodr));
            ColumnValidList.Add("管理部门", new ValidColumn(ImportDataType.String, false, ValidDepartment));
            ColumnValidList.Add("规格型号", new ValidColumn(ImportDataType.String, false));
            ColumnValidList.Add("供应商编码", new ValidColumn(ImportDataType.String, false, ValidSupplier));
            ColumnValidList.Add("成本中心名称", new ValidColumn(ImportDataType.String, true, ValidCostCenter));
            ColumnValidList.Add("单据小类", new ValidColumn(ImportDataType.String, true, ValidTransation));
            ColumnValidList.Add("是否上料机", new ValidColumn(ImportDataType.String, false, ValidIsFeeder));
            ColumnValidList.Add("备注", new ValidColumn(ImportDataType.String, false));
            return this;
        }

        /// <summary>
        /// It groups the rows into one entry per distinct combination of all cells, and rejects the
        /// whole batch if the same equipment code appears twice. It then orders the entries
        /// parents-first, and for each one loads or creates the account, maps the cached ids onto
        /// it, and saves it in its own transaction scope.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // The group key includes every column, so rows that are identical in every cell
            // collapse into one group. Rows that share a code but differ in any other cell become
            // separate groups, and the duplicate check below rejects them.
            var groupItems = drs.GroupBy(g => new
            {
                PCode = g.Field<string>(ColIndex("父设备编码")),
                Code = g.Field<string>(ColIndex("设备编码")),
                Name = g.Field<string>(ColIndex("设备名称")),
                Alias = g.Field<string>(ColIndex("设备别名")),
                EquipModel = g.Field<string>(ColIndex("设备型号编码")),
                State = g.Field<string>(ColIndex("设备状态")),
                UseState = g.Field<string>(ColIndex("管理状态")),
                UseLevel = g.Field<string>(ColIndex("ABC分类")),
                Factory = g.Field<string>(ColIndex("工厂")),
                UseDepartment = g.Field<string>(ColIndex("使用部门")),
                WorkShop = g.Field<string>(ColIndex("车间")),
                Process = g.Field<string>(ColIndex("工序")),
                Resource = g.Field<string>(ColIndex("产线")),
                ManageDepartment = g.Field<string>(ColIndex("管理部门")),
                Proprietorship = g.Field<string>(ColIndex("资产来源")),
                PurchaseUnit = g.Field<string>(ColIndex("租赁/客供单位")),//单位名称
                Manufacturer = g.Field<string>(ColIndex("生产厂家")),
                SupplierCode = g.Field<string>(ColIndex("供应商编码")),
                InstallationLocation = g.Field<string>(ColIndex("位置")),
                OriginalSerialNumber = g.Field<string>(ColIndex("原厂序列号")),
                RFID = g.Field<string>(ColIndex("RFID")),
                UsefulLife = g.Field<string>(ColIndex("使用年限")),
                WarrantyPeriod = g.Field<string>(ColIndex("保修期")),
                SpecificationsModel = g.Field<string>(ColIndex("规格型号")),
                CostCenter = g.Field<string>(ColIndex("成本中心名称")),
                Transaction = g.Field<string>(ColIndex("单据小类")),
                IsFeeder = g.Field<string>(ColIndex("是否上料机")),
                Remark = g.Field<string>(ColIndex("备注")),
            }).Select(inst => new
            {
                PCode = inst.Key.PCode,
                Code = inst.Key.Code,
                Name = inst.Key.Name,
                Alias = inst.Key.Alias,
                EquipModel = inst.Key.EquipModel,
                State = inst.Key.State,
                UseState = inst.Key.UseState,
                UseLevel = inst.Key.UseLevel,
                Factory = inst.Key.Factory,
                UseDepartment = inst.Key.UseDepartment,
                WorkShop = inst.Key.WorkShop,
                Process = inst.Key.Process,
                Resource = inst.Key.Resource,
                ManageDepartment = inst.Key.ManageDepartment,
                Proprietorship = inst.Key.Proprietorship,
                PurchaseUnit = inst.Key.PurchaseUnit,
                Manufacturer = inst.Key.Manufacturer,
                SupplierCode = inst.Key.SupplierCode,
                InstallationLocation = inst.Key.InstallationLocation,
                OriginalSerialNumber = inst.Key.OriginalSerialNumber,
                RFID = inst.Key.RFID,
                UsefulLife=inst.Key.UsefulLife,
                WarrantyPeriod = inst.Key.WarrantyPeriod,
                SpecificationsModel = inst.Key.SpecificationsModel,
                CostCenter=inst.Key.CostCenter,
                Transaction = inst.Key.Transaction,
                IsFeeder = inst.Key.IsFeeder,
                Remark = inst.Key.Remark,
                DetailInfo = inst
            });
            // The controller is resolved once and used both to load existing accounts by code and
            // to look up parent accounts.
            var equipService = AppRuntime.Service.Resolve<EquipAccountController>();
            // Only the keys are used. Code is required by its validator, so a null key is not
            // expected here; if one did arrive, Dictionary would throw ArgumentNullException.
            var seenCodes = new Dictionary<string, string>();
            // Counts groups from 2 upward, one per group, and reports the counter's value at the
            // first repeated code. A duplicate stops the import before anything is saved.
            int sheetRowNumber = 2;
            foreach (var item in groupItems)
            {
                // Matching is exact and case-sensitive, so codes differing only in case or
                // trailing spaces are treated as different equipment.
                if (seenCodes.ContainsKey(item.Code))
                {
                    throw new ValidationException("导入失败，第" + sheetRowNumber + "行【设备编码】重复".L10nFormat());
                }
                else
                {
                    seenCodes.Add(item.Code, item.Code);
                }
                sheetRowNumber++;
            }
            // Parents must exist before children can resolve TreePId, so rows are saved by their
            // depth in the parent chain within this file (parents before their children), then by
            // parent code.
            var parentOf = groupItems.ToDictionary(g => g.Code, g => g.PCode);
            // For example, parents P (depth 0), child C (depth 1) and grandchild G (depth 2) are
            // saved in the order P, C, G. ToList fixes this order so the later loop does not
            // re-run the grouping.
            groupItems = groupItems.OrderBy(o => TreeDepth(parentOf, o.Code)).ThenBy(p => p.PCode).ToList();//根据父子层级排序
            foreach (var group in groupItems)
            {
                // A code already in the database is updated in place; otherwise a new account with
                // a fresh id is created. So importing the same file twice updates the accounts
                // rather than duplicating them.
                EquipAccount equipAccount = null;
                equipAccount = equipService.GetEquipAccountsByCode(group.Code);
                if (equipAccount == null)
                {
                    equipAccount = new EquipAccount();
                    equipAccount.GenerateId();
                }
                equipAccount.Code = group.Code;
                equipAccount.Name = group.Name;
                equipAccount.Alias = group.Alias;
                // Each lookup-backed field is set only when the cell is non-empty and its value
                // was cached by a validator. Otherwise an existing account keeps its previous
                // value, and a new one keeps the default.
                if (equipModelCodeDic != null && !group.EquipModel.IsNullOrEmpty() && equipModelCodeDic.ContainsKey(group.EquipModel))
                {
                    equipAccount.EquipModelId = equipModelCodeDic[group.EquipModel];
                }
                if (dicAccountState != null && !group.State.IsNullOrEmpty() && dicAccountState.ContainsKey(group.State))
                {
                    equipAccount.State = (AccountState)dicAccountState[group.State];
                }
                if (dicAccountUseState != null && !group.UseState.IsNullOrEmpty() && dicAccountUseState.ContainsKey(group.UseState))
                {
                    equipAccount.UseState = (AccountUseState)dicAccountUseState[group.UseState];
                }
                // Plain text fields such as UseLevel, Alias and Remark are assigned directly, so
                // an empty cell overwrites an existing value with null or empty text.
                equipAccount.UseLevel = group.UseLevel;
                if (enterpriseNameDic != null && !group.Factory.IsNullOrEmpty() && enterpriseNameDic.ContainsKey(group.Factory))
                {
                    equipAccount.FactoryId = enterpriseNameDic[group.Factory];
                }
                if (userDepartmentNameDic != null && !group.UseDepartment.IsNullOrEmpty() && userDepartmentNameDic.ContainsKey(group.UseDepartment))
                {
                    equipAccount.UseDepartmentId = userDepartmentNameDic[group.UseDepartment];
                }
                // The key is built from the same two cells, in the same order, as in
                // ValidWorkShop, so a workshop found there is found here.
                var workShopKey = PairKey(group.UseDepartment, group.WorkShop);
                if (workShopNameDic != null && !group.WorkShop.IsNullOrEmpty() && workShopNameDic.ContainsKey(workShopKey))
                {
                    equipAccount.WorkShopId = workShopNameDic[workShopKey];
                }
                if (processNameDic != null && !group.Process.IsNullOrEmpty() && processNameDic.ContainsKey(group.Process))
                {
                    equipAccount.ProcessId = processNameDic[group.Process];
                }
                // Rebuilds the nested key used by ValidLine.
                if (lineNameDic != null && !group.Resource.IsNullOrEmpty() && lineNameDic.ContainsKey(PairKey(workShopKey, group.Resource)))
                {
                    equipAccount.ResourceId = lineNameDic[PairKey(workShopKey, group.Resource)];
                }
                if (departmentNameDic != null && !group.ManageDepartment.IsNullOrEmpty() && departmentNameDic.ContainsKey(group.ManageDepartment))
                {
                    equipAccount.ManageDepartmentId = departmentNameDic[group.ManageDepartment];
                }
                if (dicProprietorship != null && !group.Proprietorship.IsNullOrEmpty() && dicProprietorship.ContainsKey(group.Proprietorship))
                {
                    equipAccount.Proprietorship = (Proprietorship)dicProprietorship[group.Proprietorship];
                }
                equipAccount.PurchaseUnit = group.PurchaseUnit;
                equipAccount.Manufacturer = group.Manufacturer;
                if (supplierCodeDic != null && !group.SupplierCode.IsNullOrEmpty() && supplierCodeDic.ContainsKey(group.SupplierCode))
                {
                    equipAccount.SupplierId = supplierCodeDic[group.SupplierCode];
                }
                equipAccount.InstallationLocation = group.InstallationLocation;
                equipAccount.OriginalSerialNumber = group.OriginalSerialNumber;
                equipAccount.RFID = group.RFID;
                equipAccount.UsefulLife = group.UsefulLife;
                // An empty cell can arrive as an empty string rather than null. If TryParse fails,
                // parsedWarrantyPeriod is DateTime.MinValue and that gets stored. ValidWarrantyPeriodr accepts only
                // yyyy-MM-dd or yyyy/MM/dd, while this uses culture-dependent parsing.
                if (group.WarrantyPeriod != null)
                {
                    DateTime parsedWarrantyPeriod;
                    DateTime.TryParse(group.WarrantyPeriod, out parsedWarrantyPeriod);
                    equipAccount.WarrantyPeriod = parsedWarrantyPeriod;
                }
                equipAccount.SpecificationsModel = group.SpecificationsModel;
                if (costCenterNameDic != null && !group.CostCenter.IsNullOrEmpty() && costCenterNameDic.ContainsKey(group.CostCenter))
                {
                    equipAccount.CostCenterId = costCenterNameDic[group.CostCenter];
                }
                if (transactionDic != null && !group.Transaction.IsNullOrEmpty() && transactionDic.ContainsKey(group.Transaction))
                {
                    equipAccount.TransactionId = transactionDic[group.Transaction];
                }
                // "是" sets the flag and "否" clears it. An empty cell leaves an existing record's
                // IsFeeder as it was.
                if (group.IsFeeder == "是")
                {
                    equipAccount.IsFeeder = true;
                }
                else if (group.IsFeeder == "否")
                {
                    equipAccount.IsFeeder = false;
                }
                equipAccount.Remark = group.Remark;
                // Anything thrown while resolving the parent or saving is caught per group, so a
                // failed equipment does not stop the rows after it.
                try
                {
                    // The parent is looked up in the database, not in this file. It is found only
                    // because the depth ordering saved it earlier in this loop, or because it
                    // already existed. If the parent's own save failed, this child fails here too.
                    if (group.PCode != null&&group.PCode!="")
                    {
                        var parentAccount = equipService.GetEquipAccountsByCode(group.PCode);
                        if(parentAccount == null)
                        {
                            throw new ValidationException("设备编码:[{0}]的父编码不存在".L10nFormat(group.Code));
                        }
                        equipAccount.TreePId = parentAccount.Id;
                    }
                    // Each account is saved and committed in its own scope, so accounts saved
                    // before a later failure stay committed.
                    using (var scope = DbAccesserFactory.TransactionScope())
                    {
                        RepositoryFactory.Save(equipAccount);

                        scope.Complete();
                    }

                }
                catch (Exception ex)
                {
                    // The inner exception's message is used when there is one, since it tends to
                    // carry the more specific database or validation text.
                    var message = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                    // The message is written to every source row of the group, so all rows that
                    // collapsed into it show the same error.
                    group.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, message);
                }

            }
        }
    }
}
