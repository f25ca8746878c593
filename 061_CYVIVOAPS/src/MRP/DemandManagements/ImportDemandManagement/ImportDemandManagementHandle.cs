/*
 * Imports demand management rows from a DataTable. Each column gets a validator, and the
 * validators that look up items, customers, sales staff, demand types, order types, demand states
 * and product BOMs store what they find in per-instance dictionaries. ProcessBusinessDataHandle
 * then reads each row by column position, loads the existing record for the order code and line
 * number or starts a new one, fills it from those dictionaries, and saves it in its own
 * transaction. CreaetColumnValid must be called, and its validators must run over the rows, before
 * processing, because InitDemandManagement indexes the demand type and state dictionaries
 * directly. Dispose empties the caches.
 */
using CYVIVO.APS.ImportInspection;
using CYVIVO.Common.ImportHelper;
using CYVIVO.CSM.Customers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using CYVIVO.APS.Common.MrpDatas;

namespace CYVIVO.APS.MRP.DemandManagements.ImportDemandManagement
{
    /// <summary>
    /// With the PerScope lifestyle the lookup caches below are shared by every row validated and
    /// processed through the same instance.
    /// </summary>
    [Service(FallbackType =typeof(ImportDemandManagementHandle) , ServiceLifeStyle = ServiceLifeStyle.PerScope)]
    public class ImportDemandManagementHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Column order of the imported rows. ColIndex returns positions in this list, and
        /// ValidProductBom reads index 4, the item column, directly. Reordering the entries changes
        /// which cell each field is read from.
        /// </summary>
        List<string> columnNameList  = new List<string>()
                {
                    DemandManagement.CODE, DemandManagement.LINENO, DemandManagement.DEMANDTYPE,DemandManagement.ORDERTYPE
                    ,DemandManagement.ITEM, DemandManagement.QTY, DEMANDSTATUS,DemandManagement.ASSIGNQTY,DemandManagement.CUSTOMER,DemandManagement.EMPLOYEE
                    ,DemandManagement.REQUIREDELIVERY,DemandManagement.PRIORITY ,DemandManagement.REMARK,DemandManagement.PRODUCTBOM
                };
        /// <summary>
        /// Replacing the list through this setter changes every ColIndex result, but it does not
        /// change the fixed index 4 used in ValidProductBom.
        /// </summary>
        public List<string> ColumnNameList { get => columnNameList; set => columnNameList = value; }
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        /// <summary>
        /// Lookup caches are keyed by cell text. Validators fill them and the Get helpers read them
        /// back, so an entity found once is reused for later rows with the same text.
        /// </summary>
        private Dictionary<string, Item> ItemCodeDic = new Dictionary<string, Item>();
        private Dictionary<string, Customer> CustomerNameDic = new Dictionary<string, Customer>();
        private Dictionary<string, Employee> EmployeeNameDic = new Dictionary<string, Employee>();
        /// <summary>
        /// These three start null and are passed by ref to the BussinessDataValid helpers, which
        /// can assign or fill them. InitDemandManagement finds nothing in them until validation has
        /// run.
        /// </summary>
        private Dictionary<string, Enum> DemandTypeDic;//需求类型
        private Dictionary<string, string> OrderTypeNameDic;//订单类型
        private Dictionary<string, Enum> DemandStateDic;//净需求状态
        private Dictionary<string, ProductBom> productBomCodeDic = new Dictionary<string, ProductBom>();
       
        /// <summary>
        /// Used both as a column name in columnNameList and as the key of its validator.
        /// </summary>
        private const string DEMANDSTATUS = "净需求状态";
        /// <summary>
        /// Builds the validator table keyed by the same names as columnNameList and returns this,
        /// so the call can be chained. Quantity and priority both go through ValidQty, which checks
        /// for an integer, although quantity is later parsed as a decimal.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>()
            {
                {DemandManagement.CODE,new ValidColumn(ImportDataType.String, true, true)},//订单编号唯一
                {DemandManagement.LINENO,new ValidColumn(ImportDataType.String, true, true)},// 订单行号唯一
                {DemandManagement.DEMANDTYPE,new ValidColumn(ImportDataType.String, true, new Validation(ValidDemandType))},//需求类型
                 {DemandManagement.ORDERTYPE,new ValidColumn(ImportDataType.String, false, new Validation(ValidOrderType))},//订单类型 
                {DemandManagement.ITEM,new ValidColumn(ImportDataType.String, true, new Validation(ValidateItem))},//物料编码
                {DemandManagement.QTY,new ValidColumn(ImportDataType.Number, false, new Validation(ValidQty))},//订单数量
                {DEMANDSTATUS,new ValidColumn(ImportDataType.String, false, new Validation(ValidDemandState))},//净需求状态
                {DemandManagement.ASSIGNQTY,new ValidColumn(ImportDataType.Float, false)},//分配数量
                {DemandManagement.CUSTOMER,new ValidColumn(ImportDataType.String, true, new Validation(ValidCustomer))},//客户
                {DemandManagement.EMPLOYEE,new ValidColumn(ImportDataType.String, true, new Validation(ValidEmployee))},//销售人员
                {DemandManagement.REQUIREDELIVERY,new ValidColumn(ImportDataType.String, true)},//客户交期
                {DemandManagement.PRIORITY,new ValidColumn(ImportDataType.Number, true, new Validation(ValidQty))},//优先级
                {DemandManagement.REMARK,new ValidColumn(ImportDataType.String, false)},//备注
                {DemandManagement.PRODUCTBOM,new ValidColumn(ImportDataType.String, false,new Validation(ValidProductBom))},//产品BOM编码
            };
            return this;
        }

        /// <summary>
        /// Each wrapper adapts a BussinessDataValid check to the Validation delegate and passes its
        /// cache by ref, so a match is stored for InitDemandManagement to read. The DataRow
        /// argument is not used by these wrappers.
        /// </summary>
        private bool ValidateItem(object obj, out string messageTip, DataRow dr)
        {
            return BussinessDataValid.ValidItem(ref ItemCodeDic, obj.ToString(),out messageTip);
        }

        private bool ValidCustomer(object obj, out string messageTip, DataRow dr)
        {
            return BussinessDataValid.ValidCustomer(ref CustomerNameDic, obj.ToString(), out messageTip);
        }

        private bool ValidEmployee(object obj, out string messageTip, DataRow dr)
        {
            return BussinessDataValid.ValidEmployee(ref EmployeeNameDic, obj.ToString(), out messageTip);
        }

        private bool ValidQty(object obj, out string messageTip, DataRow dr)
        {
            return BussinessDataValid.ValidInt(obj.ToString(), out messageTip);
        }
        public bool ValidDemandType(object obj, out string messageTip, DataRow dr)
        {
            return BussinessDataValid.ValidDemandType(ref DemandTypeDic, obj.ToString(),out messageTip);
        }

        public bool ValidOrderType(object obj, out string messageTip, DataRow dr)
        {
            return BussinessDataValid.ValidCategory(ref OrderTypeNameDic, obj.ToString(), out messageTip, DemandManagement.ORDERTYPE);
        }
        public bool ValidDemandState(object obj, out string messageTip, DataRow dr)
        {
            return BussinessDataValid.ValidDemandState(ref DemandStateDic, obj.ToString(), out messageTip);
        }
        private bool ValidProductBom(object obj, out string messageTip, DataRow dr)
        {
            string context = obj.ToString();
            Tuple<bool, string> t = ValidProductBom(ref productBomCodeDic,context, out messageTip);
            bool result = t.Item1;
            string code = t.Item2;
            // Index 4 is the item column, so a BOM passes only if its product code equals the
            // row's item code. For example, a BOM whose product code is A100 on a row with item
            // A200 fails with the mismatch message.
            if (result && code != Convert.ToString(dr.ItemArray[4]))
            {
                messageTip = "和物料编码要对应".L10N();
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Results are cached by BOM code. Item2 holds the code returned by FindProductBomByCode,
        /// or the cached BOM's product code when the BOM was already in the cache.
        /// </summary>
        private Tuple<bool, string> ValidProductBom(ref Dictionary<string, ProductBom> productBomCodeDic, string context, out string messageTip)
        {
            bool resut = true;
            string reutrncontext = string.Empty;
            messageTip = string.Empty;
            // The ref parameter shadows the field of the same name. The caller passes the field,
            // so a dictionary created here replaces the field.
            if (productBomCodeDic == null)
            {
                productBomCodeDic = new Dictionary<string, ProductBom>();
            }
            // Only BOMs that are found get cached. An unknown code is looked up again for every
            // row that carries it.
            if (!productBomCodeDic.ContainsKey(context))
            {
                Tuple<ProductBom, string> t = AppRuntime.Service.Resolve<ProductBomController>().FindProductBomByCode(context);
                if (t.Item1 != null)
                {
                    productBomCodeDic.Add(context, t.Item1);
                    reutrncontext = t.Item2;
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    resut = false;
                }
               
            }
            else
                reutrncontext = productBomCodeDic[context].ProductCode;
            return new Tuple<bool, string>(resut, reutrncontext);
        }
        /// <summary>
        /// Fallback parser for text made of a day, a dash, the month number followed by 月, a dash
        /// and a four-digit year. Under the invariant culture the 月 is matched literally. When the
        /// text does not match it returns false and outdate is left at its default.
        /// </summary>
        private bool TransferDate(string tdate,out DateTime outdate)
        {
            string[] formats = new[]
            {
                "dd-M月-yyyy"
            };
            bool isparse = DateTime.TryParseExact(
                  tdate,
                    formats,
                  CultureInfo.InvariantCulture,
                  DateTimeStyles.None,
                   out outdate);
            return isparse;

        }
        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            //告诉GC，不要调用析构函数   
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The disposing flag is not consulted, and the caches are emptied either way. The
        /// null-conditional calls cover dictionaries that no validator assigned.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            ItemCodeDic.Clear();
            CustomerNameDic.Clear();
            EmployeeNameDic.Clear();
            DemandTypeDic?.Clear();
            DemandStateDic?.Clear();
            productBomCodeDic.Clear();
        }
        #endregion


        /// <summary>
        /// Each row is saved independently. A failure is appended to that row's message column and
        /// the loop moves on, so rows saved earlier stay saved.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            foreach (DataRow dr in drs)
            {
                string code = dr.Field<string>(ColIndex(DemandManagement.CODE));//订单编号
                string lineNo = dr.Field<string>(ColIndex(DemandManagement.LINENO));
                // An existing record is matched by order code plus line number, so importing the
                // same pair again writes onto that record instead of creating a new one.
                DemandManagement dm = AppRuntime.Service.Resolve<DemandManagementController>().GetDemandManagement(code, lineNo);
                dm = InitDemandManagement(dm, dr);
                // Each row gets its own autonomous transaction. Complete is reached only when Save
                // succeeds, so the scope of a failed row is disposed without being completed.
                using (var tranScope = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    try
                    {
                        RepositoryFactory.Save(dm);
                    }
                    catch (Exception e)
                    {
                        // With a direct data connection the outer exception's message is shown.
                        // Otherwise the inner exception's message is used when there is one,
                        // falling back to the outer.
                        string messageTip = AppRuntime.Location.ConnectDataDirectly ? e.Message : (e.InnerException ?? e).Message;
                        // Appends to any text already in the message column, so earlier messages
                        // on the row are kept alongside the save error.
                        dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + messageTip;
                        continue;
                    }
                    tranScope.Complete();
                }
            }
        }
        /// <summary>
        /// Copies row cells onto the record. Every cell is read as a string, so numeric columns are
        /// parsed here. Code and line number are set only on a new record, since an existing one
        /// already carries them.
        /// </summary>
        private DemandManagement InitDemandManagement(DemandManagement dm, DataRow dataItem)
        {
            string code = dataItem.Field<string>(ColIndex(DemandManagement.CODE));//订单编号
            string lineNo = dataItem.Field<string>(ColIndex(DemandManagement.LINENO));//订单行号
            string demandType = dataItem.Field<string>(ColIndex(DemandManagement.DEMANDTYPE));//需求类型
            string orderType = dataItem.Field<string>(ColIndex(DemandManagement.ORDERTYPE));//订单类型
            string item = dataItem.Field<string>(ColIndex(DemandManagement.ITEM));//物料编码

            string qty = dataItem.Field<string>(ColIndex(DemandManagement.QTY));//订单数量
            string demandState = dataItem.Field<string>(ColIndex(DEMANDSTATUS));//净需求状态
            string assignqty = dataItem.Field<string>(ColIndex(DemandManagement.ASSIGNQTY));//分配数量
            string customer = dataItem.Field<string>(ColIndex(DemandManagement.CUSTOMER));//客户
            string employee = dataItem.Field<string>(ColIndex(DemandManagement.EMPLOYEE));//销售人员
            string requireDelivery = dataItem.Field<string>(ColIndex(DemandManagement.REQUIREDELIVERY));//客户交期
            string priority = dataItem.Field<string>(ColIndex(DemandManagement.PRIORITY));//优先级
            string remark = dataItem.Field<string>(ColIndex(DemandManagement.REMARK));//备注
            string productBom = dataItem.Field<string>(ColIndex(DemandManagement.PRODUCTBOM));//产品BOM编码

            if (dm == null)
            {
                dm = new DemandManagement();
                dm.Code = code;//自建单号
                dm.LineNo = lineNo;//行号
            }
            // These indexers only succeed if validation has already put the cell's text into
            // DemandTypeDic and DemandStateDic; a blank quantity or demand state is left as it is.
            dm.DemandType = (DemandType)DemandTypeDic[demandType];//需求类型
            // Order type is optional, and a blank cell keeps the record's current order type.
            if (!orderType.IsNullOrEmpty())
                dm.OrderType = GetOrderTypeCode(orderType);//订单类型
            // Item, customer, employee and product BOM come from the caches. Text that never
            // passed its validator yields null.
            dm.Item = GetItemCode(item);
            if (!string.IsNullOrWhiteSpace(qty))
                dm.Qty = decimal.Parse(qty);
            if (!string.IsNullOrWhiteSpace(demandState))
                dm.DemandState = (DemandState)DemandStateDic[demandState];
            // A blank assigned quantity or a blank priority resets to zero, whereas a blank
            // quantity or demand state keeps the old value.
            if (!string.IsNullOrWhiteSpace(assignqty))
            {
                dm.AssignQty = decimal.Parse(assignqty);//分配数量
            }
            else
            {
                dm.AssignQty = decimal.Zero;
            }
            dm.Customer = GetCustomerName(customer);
            dm.Employee = GetEmployeeName(employee);
            // The shared ValidColumn parser is tried first and the local month-suffix format
            // second. If both fail, RequireDelivery keeps its previous value.
            if (ValidColumn.TransferDate(requireDelivery, out DateTime res))
            {
                dm.RequireDelivery = res;
            }else if(TransferDate(requireDelivery,out res))
            {
                dm.RequireDelivery = res;
            }

            if (!string.IsNullOrWhiteSpace(priority))
            {
                dm.Priority = int.Parse(priority);
            }
            else
            {
                dm.Priority = 0;
            }
            dm.Remark = remark;//备注
            // A BOM code not in the cache sets ProductBom to null, which clears any BOM already on
            // an existing record.
            dm.ProductBom = GetProductBomCode(productBom);
           
            return dm;
        }
        /// <summary>
        /// Each Get helper returns null for a missing key instead of throwing, unlike the direct
        /// indexers used for demand type and state.
        /// </summary>
        private Item GetItemCode(string key)
        {
            if (ItemCodeDic.ContainsKey(key))
                return ItemCodeDic[key];
            else
                return null;
        }
        private Customer GetCustomerName(string key)
        {
            if (CustomerNameDic.ContainsKey(key))
                return CustomerNameDic[key];
            else
                return null;
        }
        private ProductBom GetProductBomCode(string key)
        {
            if (productBomCodeDic.ContainsKey(key))
                return productBomCodeDic[key];
            else
                return null;
        }
        private Employee GetEmployeeName(string key)
        {
            if (EmployeeNameDic.ContainsKey(key))
                return EmployeeNameDic[key];
            else
                return null;
        }
        private string GetOrderTypeCode(string key)
        {
            if (OrderTypeNameDic.ContainsKey(key))
                return OrderTypeNameDic[key];
            else
                return null;
        }
        /// <summary>
        /// Gives a header's position in columnNameList, which must match the column order of the
        /// rows passed in. A name not in the list gives -1.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return columnNameList.IndexOf(columnName);
        }
    }
}
