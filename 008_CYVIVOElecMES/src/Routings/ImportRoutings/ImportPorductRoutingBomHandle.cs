/*
 * Imports product routing BOM rows from a table. Each column has a validator that resolves codes
 * and names to ids through controllers and caches them in this instance's dictionaries.
 * ProcessBusinessDataHandle then builds ProductRoutingBom entities from those cached ids and saves
 * them, together with one import record per product routing version met. CreaetColumnValid clears
 * the caches, and the validators must run before ProcessBusinessDataHandle, because it reads most
 * caches with the indexer and a missing key throws. Validators also depend on each other's caches:
 * the version check needs the routing, the process and material checks need the product routing
 * version, and the work step check needs the process.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.Elec.Core.ProductBoms;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessSegments;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Routings;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Elec.Core;

namespace CYVIVO.Elec.MES.Routings.ImportRoutings
{
    /// <summary>
    /// Registered as a singleton, so the cache fields below are shared by every import this
    /// instance serves until CreaetColumnValid clears them.
    /// </summary>
    [Service(FallbackType = typeof(ImportPorductRoutingBomHandle), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class ImportPorductRoutingBomHandle : IDisposable, IBusinessImport
    {
        #region 配置属性

        /// <summary>
        /// Column headers in the order the row cells are read: ColIndex returns a header's position
        /// in this list, and every Field call uses that position, so the row's columns must follow
        /// this order.
        /// </summary>
        private List<string> columnNameList = new List<string>
            {
                "产品编码",
                "工艺路线",
                "工艺路线版本",
                "工段",
                "物料编码",
                "工序",
                "工步",
                "单位用量",
                "点位",
                "是否附件",
                "系统外条码",
                "单体条码",
                "是否可重复",
                "条码解析",
                "备注"
            };

        public static readonly string ImportSuccess = "_importSuccess";

        /// <summary>
        /// 内存存储 （key : value) = （产品编码, id）
        /// </summary>
        private Dictionary<string, double> _productDict = new Dictionary<string, double>();

        /// <summary>
        /// Routing version ids keyed by "routing name,version code", filled by ValidateVersion,
        /// where the routing name part comes trimmed from the row.
        /// </summary>
        private Dictionary<string, double> _versionDict = new Dictionary<string, double>();
        /// <summary>
        /// Process segment ids keyed by the segment cell text as given, filled by ValidateSegment;
        /// a segment missing here is treated as a null segment id wherever keys are built.
        /// </summary>
        private Dictionary<string, double> _segmentDict = new Dictionary<string, double>();
        /// <summary>
        /// Routing ids keyed by routing name, filled by ValidateRouting and read by GetRouting,
        /// GetMainId and TryGetRoutingVersionId.
        /// </summary>
        private Dictionary<string, double> _routingDict = new Dictionary<string, double>();
        /// <summary>
        /// Item ids keyed by material code, filled by ValidateMaterialCode and read by every check
        /// that needs the row's item.
        /// </summary>
        private Dictionary<string, double> _itemDict = new Dictionary<string, double>();
        /// <summary>
        /// Process ids keyed by process cell text, filled by ValidateProcess; ValidateWorkStep
        /// skips its check when the row's process is absent here.
        /// </summary>
        private Dictionary<string, double> _processDict = new Dictionary<string, double>();
        /// <summary>
        /// Work step ids keyed by "process,work step", for example "P10,S1"; only steps matched by
        /// ValidateWorkStep are stored.
        /// </summary>
        private Dictionary<string, double> _workStepDict = new Dictionary<string, double>();
        /// <summary>
        /// Product routing version ids keyed by "product code,routing name,version code,segment"; a
        /// blank segment leaves a trailing comma, as in "P1,R1,V1,". Filled only by
        /// TryGetRoutingVersionId, and each entry becomes one import record when saving.
        /// </summary>
        private Dictionary<string, double> _pdRoutingVersionDict = new Dictionary<string, double>();
        /// <summary>
        /// BOM detail view models keyed by "productId,itemId,segmentId"; a null segment id
        /// concatenates as empty text, giving e.g. "5,9,". Only found details are stored.
        /// </summary>
        private Dictionary<string, ProductBomDetailViewModel> _bomDetailDict = new Dictionary<string, ProductBomDetailViewModel>();
        /// <summary>
        /// Positions already used by earlier rows, keyed by "product routing version id,material
        /// code".
        /// </summary>
        private Dictionary<string, List<string>> _pointDict = new Dictionary<string, List<string>>();
        /// <summary>
        /// Running totals of unit quantity, under the same key shape as _pointDict.
        /// </summary>
        private Dictionary<string, decimal> _amountDict = new Dictionary<string, decimal>();
        /// <summary>
        /// Assigning a new list here changes the position ColIndex returns for every header.
        /// </summary>
        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            set { columnNameList = value; }
        }

        /// <summary>
        /// Validation rule per column header, rebuilt by CreaetColumnValid; each delegate receives
        /// the cell value and the whole row, so it can read other columns of that row.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }


        /// <summary>
        /// Returns this same singleton with a fresh rule map; the validator delegates work on its
        /// cache fields, so they see the caches as emptied by the Dispose call below.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            // The handler is a singleton and this runs at the start of each import, so the caches
            // left by an earlier import are cleared here.
            Dispose();
            //如果需要校验列
            ColumnValidList = new Dictionary<string, ValidColumn>
            {
                { "产品编码",new ValidColumn(ImportDataType.Text,true,ValidateProduct,true)},
                { "工艺路线",new ValidColumn(ImportDataType.Text,true,ValidateRouting,true)},
                { "工艺路线版本",new ValidColumn(ImportDataType.Text,true,ValidateVersion,true)},
                { "工段",new ValidColumn(ImportDataType.Text,false,ValidateSegment,true)},
                { "物料编码",new ValidColumn(ImportDataType.Text,true,ValidateMaterialCode,true)},
                { "工序",new ValidColumn(ImportDataType.Text,true,ValidateProcess,true)},
                { "工步",new ValidColumn(ImportDataType.Text,false,ValidateWorkStep,true)},
                { "单位用量",new ValidColumn(ImportDataType.Text,true,ValidateAmount,true)},
                { "点位",new ValidColumn(ImportDataType.Text,false,ValidatePosition,true)},
                { "是否附件",new ValidColumn(ImportDataType.Text,false,ValidateIsAttachment,true)},
                { "系统外条码",new ValidColumn(ImportDataType.Text,false,ValidateExternal,true)},
                { "单体条码",new ValidColumn(ImportDataType.Text,false,ValidateSingleBarcode,true)},
                { "是否可重复", new ValidColumn(ImportDataType.Text , false, ValidateRepeat , true) },
                { "条码解析",new ValidColumn(ImportDataType.Text,false,ValidateHasBarcodeRule,true)},
                { "备注",new ValidColumn(ImportDataType.Text,false,250,true)},
            };
            return this;
        }

        #endregion 配置属性

        /// <summary>
        /// 释放方法
        /// </summary>
        public void Dispose()
        {
            // Only empties the caches; the instance stays usable and is reused by the next
            // CreaetColumnValid call.
            _routingDict.Clear();
            _segmentDict.Clear();
            _productDict.Clear();
            _versionDict.Clear();
            _itemDict.Clear();
            _processDict.Clear();
            _workStepDict.Clear();
            _pdRoutingVersionDict.Clear();
            _bomDetailDict.Clear();
            _pointDict.Clear();
            _amountDict.Clear();
        }


        /// <summary>
        /// Builds one ProductRoutingBom per row from the ids the validators cached, then saves the
        /// list with import records in a single SaveProductRoutingBom call. Lookups other than
        /// segment, work step and BOM detail use the dictionary indexer, so a code the validators
        /// did not cache throws KeyNotFoundException, which the catch writes to that row.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] rows)
        {
            // Null or empty input returns before anything is saved, import records included.
            if (rows == null || !rows.Any())
                return;
            // The error written back after a failure goes to the passed row at the loop index.
            var drList = rows;
            // Declared outside the try so the catch can tell which row failed.
            var index = 0;
            // Holds the parent id of the most recently read row; after the loop this single value
            // is stamped on every import record.
            double attachmentId = 0.0;
            List<ProductRoutingBom> prbList = new List<ProductRoutingBom>();
            List<ProductRoutingBomImportRecord> importRecordList = new List<ProductRoutingBomImportRecord>();
            try
            {
                // The try wraps the whole loop, so the first exception ends it; rows built before
                // it stay in prbList and are still saved below.
                for (index = 0; index < rows.Length; index++)
                {
                    //遍历每行数据
                    var dr = rows[index];

                    // Each cell is read by its header's position in columnNameList and trimmed.
                    var productCode = dr.Field<string>(ColIndex("产品编码")).Trim();
                    var routingName = dr.Field<string>(ColIndex("工艺路线")).Trim();
                    var routingVersionCode = dr.Field<string>(ColIndex("工艺路线版本")).Trim();
                    var segment = dr.Field<string>(ColIndex("工段")).Trim();
                    var materialCode = dr.Field<string>(ColIndex("物料编码")).Trim();
                    var process = dr.Field<string>(ColIndex("工序")).Trim();
                    var workStep = dr.Field<string>(ColIndex("工步")).Trim();
                    var amount = dr.Field<string>(ColIndex("单位用量")).Trim();
                    var position = dr.Field<string>(ColIndex("点位")).Trim();
                    var isAttachment = dr.Field<string>(ColIndex("是否附件")).Trim();
                    var isExternal = dr.Field<string>(ColIndex("系统外条码")).Trim();
                    var isSingleLabel = dr.Field<string>(ColIndex("单体条码")).Trim();
                    var repeatString = dr.Field<string>(ColIndex("是否可重复")).Trim();
                    var hasBarcodeRule = dr.Field<string>(ColIndex("条码解析")).Trim();
                    var description = dr.Field<string>(ColIndex("备注")).Trim();
              
                    // The ParentId column value is parsed with TryParse; an unparsable value
                    // leaves attachmentId at 0.
                    var attachObject = dr[ImportDataHandle.ParentId];
                    double.TryParse(attachObject.ToString(), out attachmentId);

                    ProductRoutingBom prb = new ProductRoutingBom();
                    // Same key shape as TryGetRoutingVersionId, which cached the id while the
                    // material or process column was validated; the segment part is the raw cell
                    // text, not its id.
                    var codeKey = productCode + "," + routingName + "," + routingVersionCode + "," + segment;

                    //关联产品工艺路线
                    var prvId = _pdRoutingVersionDict[codeKey];
                    prb.ProductRoutingVersionId = prvId;
                    //产品
                    double productId = _productDict[productCode];
                    //物料
                    double itemId = _itemDict[materialCode];
                    prb.MaterialId = itemId;
                    //工段
                    double? segmentId = null;
                    // A segment not cached gives a null id, matching how GetProductBom built its
                    // key.
                    if (_segmentDict.ContainsKey(segment)) segmentId = _segmentDict[segment];
                    double pId = _processDict[process];
                    //工序
                    prb.ProcessId = pId;
                    //工步
                    double workStepId = 0.0;
                    var workKey = process + "," + workStep;
                    // An absent key, for instance when the work step check was skipped for an
                    // uncached process, leaves WorkStepId null.
                    if (_workStepDict.TryGetValue(workKey, out workStepId))
                    {
                        prb.WorkStepId = workStepId;
                    }
                    else
                    {
                        prb.WorkStepId = null;
                    }
                    //单位用量
                    prb.Amount = decimal.Parse(amount);
                    //是否附件
                    prb.IsAttachment = isAttachment == "是";
                    //系统外条码
                    prb.IsExternal = isExternal == "是";
                    //单体条码
                    prb.IsSingleLabel = isSingleLabel == "是";
                    //是否可重复
                    prb.IsRepeat = repeatString == "是";
                    //条码解析
                    prb.HasBarcodeRule = hasBarcodeRule == "是";
                    //备注
                    prb.Description = description;
                    //点位
                    prb.Position = position;
                    // The flag columns above are true only for the exact text "是" (yes), and
                    // decimal.Parse above relies on ValidateAmount having accepted the amount as a
                    // number above 0.
                    prb.AttachmentId = attachmentId;
            

                    /*带出产品BOM中的其他属性*/

                    var productBomDetailKey = productId + "," + itemId + "," + segmentId;
                    // This key repeats GetProductBom's format, so a detail cached there during
                    // validation is found here; with no cached detail the main material stays
                    // unset.
                    ProductBomDetailViewModel productBomDetailViewModel = null;
                    if (_bomDetailDict.TryGetValue(productBomDetailKey, out productBomDetailViewModel))
                    {
                        // The main material is fetched only when the BOM detail names one.
                        if (!string.IsNullOrWhiteSpace(productBomDetailViewModel.MainMaterialCode))
                        {
                            //主料
                            prb.MainMaterial = AppRuntime.Service.Resolve<ElecCoreProductBomController>().GetMainMaterial(productId, itemId, segmentId);
                        }
                    }

                    prbList.Add(prb);
                }
            }
            catch (System.Exception exc)
            {
                // Appends the error text to the message column of the row at the loop index.
                SetRowError(drList, index, exc);
            }

            // One import record per product routing version cached during validation, each with
            // the database time and the current operator.
            foreach (var v in _pdRoutingVersionDict.Keys)
            {
                double pdVersionId = _pdRoutingVersionDict[v];
                var importRecord = new ProductRoutingBomImportRecord
                {
                    ProductRoutingVersionId = pdVersionId,
                    ImportDate=Domain.RepositoryFactory.Find<ProductRoutingBomImportRecord>().GetDbTime(),
                    OperatorId = AppRuntime.IdentityId,
                    AttachmentId =attachmentId,
                };
                importRecordList.Add(importRecord);

            }
            // When no row was built, nothing is saved and the import records are dropped.
            if (prbList.Count > 0)
                AppRuntime.Service.Resolve<ElecRoutingController>().SaveProductRoutingBom(prbList, importRecordList);
        }
        /// <summary>
        /// Appends the failure to the row's message column, keeping any text already there.
        /// </summary>
        private void SetRowError(DataRow[] rows, int rowNum, Exception exc)
        {
            var innerEx = exc.GetBaseException();
            // GetBaseException returns the innermost exception, so a ValidationException wrapped
            // in others still supplies its own message; for any other exception the outer
            // exception's message is used.
            if (innerEx is ValidationException)
            {
                rows[rowNum][ImportDataHandle.MessageColumnName] =
                    rows[rowNum][ImportDataHandle.MessageColumnName]?.ToString() +
                    (innerEx as ValidationException).Message;
            }
            else
            {
                rows[rowNum][ImportDataHandle.MessageColumnName] =
                    rows[rowNum][ImportDataHandle.MessageColumnName]?.ToString() +
                    exc.Message;
            }
        }
        #region private
        /// <summary>
        /// Maps empty text to null, the exact text "是" to true, and any other text to false.
        /// </summary>
        private bool? YesNoToBool(string yesNo)
        {
            bool? isChecked = null;
            if (!yesNo.IsNullOrEmpty())
                isChecked = yesNo == "是" ? true : false;
            return isChecked;
        }

        /// <summary>
        /// Reads only the cache ValidateRouting fills and makes no query, so an uncached name gives
        /// null.
        /// </summary>
        private double? GetRouting(string routing)
        {
            double routingId = 0;
            if (_routingDict.TryGetValue(routing, out routingId)) return routingId;
            return null;
        }

        /// <summary>
        /// Returns -1 when the header is not in columnNameList.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return columnNameList.IndexOf(columnName);
        }
        #endregion

        #region valid

        /// <summary>
        /// Resolves the product code through ItemController.GetItem and caches the id; the result
        /// is whether the code is now cached.
        /// </summary>
        private bool ValidateProduct(object obj, out string messageTip, DataRow row)
        {
            var productText = obj.ToString().Trim();
            messageTip = string.Empty;
            if (ValidateIsNull(ref messageTip, productText, "产品编码"))
                return false;
            // A code is queried once per import and later rows hit the cache; unknown codes are
            // not cached and are queried again on each row.
            if (!_productDict.ContainsKey(productText))
            {
                var product = AppRuntime.Service.Resolve<ItemController>().GetItem(productText);
                if (product != null)
                    _productDict.Add(productText, product.Id);
                else messageTip = "[{0}]不存在".L10nFormat(productText);
            }
            return _productDict.ContainsKey(productText);
        }

        /// <summary>
        /// Caches the routing id found by name; the cell text is used untrimmed both as query value
        /// and as cache key.
        /// </summary>
        private bool ValidateRouting(object obj, out string messageTip, DataRow row)
        {
            bool isVaild = true;
            string routingText = obj.ToString();
            messageTip = string.Empty;
            if (ValidateIsNull(ref messageTip, routingText, "工艺路线")) return false;
            if (!_routingDict.ContainsKey(routingText))
            {
                var routingNore = AppRuntime.Service.Resolve<RoutingController>().GetRoutingByName(routingText);
                if (routingNore != null) _routingDict.Add(routingText, routingNore.Id);
                else
                {
                    messageTip = "工艺路线[{0}]不存在".L10nFormat(routingText);
                    isVaild = false;
                }
            }
            return isVaild;
        }

        /// <summary>
        /// Needs the row's routing already in _routingDict, so ValidateRouting must have accepted
        /// it; otherwise the version fails as having no routing. The version is then looked up
        /// under that routing id.
        /// </summary>
        private bool ValidateVersion(object obj, out string messageTip, DataRow row)
        {
            bool isVaild = true;
            var versionText = obj.ToString().Trim();
            messageTip = string.Empty;
            //是否为空
            if (ValidateIsNull(ref messageTip, versionText, "工艺路线版本"))
                return false;
            var routingName = row.Field<string>(ColIndex("工艺路线")).Trim();
            var routingId = GetRouting(routingName);
            if (routingName == null || !routingId.HasValue)
            {
                messageTip = "[{0}]对应的工艺路线不存在".L10nFormat(versionText);
                return false;
            }
            // For routing "R1" and version "V2" the key is "R1,V2", the same one GetMainId and
            // TryGetRoutingVersionId build.
            var versionKey = routingName + "," + versionText;
            //工艺路线版本是否存在
            if (!_versionDict.ContainsKey(versionKey))
            {
                var routingVersion = AppRuntime.Service.Resolve<RoutingController>().GetRoutingVersion(routingId.Value, versionText);
                if (routingVersion != null)
                {
                    _versionDict.Add(versionKey, routingVersion.Id);
                }
                else
                {
                    messageTip = "[{0}]不存在".L10nFormat(versionText);
                    isVaild = false;
                }
            }
            return isVaild;
        }

        /// <summary>
        /// Segment is optional: a blank cell skips the lookup and returns true, although
        /// ValidateIsNull has still written its empty-value text into messageTip. A non-blank name
        /// must resolve to a process segment.
        /// </summary>
        private bool ValidateSegment(object obj, out string messageTip, DataRow row)
        {
            var isValid = true;
            var segmentText = obj.ToString();
            messageTip = string.Empty;
            if (!ValidateIsNull(ref messageTip, segmentText, "工段") && !_segmentDict.ContainsKey(segmentText))
            {
                var segment = AppRuntime.Service.Resolve<ProcessSegmentController>().GetProcessSegmentByName(segmentText);
                if (segment != null)
                {
                    _segmentDict.Add(segmentText, segment.Id);
                }
                else
                {
                    messageTip = "[{0}]不存在".L10nFormat(segmentText);
                    isValid = false;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Beyond item existence, the row must map to a product routing version and the product BOM
        /// must hold this item for the product and segment. The later checks run only while the
        /// earlier ones pass.
        /// </summary>
        private bool ValidateMaterialCode(object obj, out string messageTip, DataRow row)
        {
            var isValid = true;
            var itemText = obj.ToString().Trim();
            messageTip = string.Empty;
            if (ValidateIsNull(ref messageTip, itemText, "物料编码"))
                return false;
       
            //物料是否存在
            double itemId = 0.0;
            if (!_itemDict.ContainsKey(itemText))
            {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItem(itemText);
                if (item != null)
                {
                    itemId = item.Id;
                    _itemDict.Add(itemText, item.Id);
         
                }
                else
                {
                    messageTip = "[{0}]不存在".L10nFormat(itemText);
                    isValid = false;
                }
            }
            else
            {
                itemId = _itemDict[itemText];               
            }
            if (isValid)
            {
                //主表数据是否存在,物料是否在产品BOM中
                double prvId = 0.0;
                // This call looks up and caches the row's product routing version, which
                // ProcessBusinessDataHandle and GetMainId later read.
                if (!this.TryGetRoutingVersionId(row, out prvId))
                {
                    messageTip = ",工艺路线版本和工段对应的主表数据不存在";
                    isValid = false;
                }
                if (isValid)
                {
                    var productBomDetail = GetProductBom(row);
                    if (productBomDetail == null)
                    {
                        messageTip = ",物料[{0}]在产品BOM中不存在".L10nFormat(itemText);
                        isValid = false;
                    }
                }

            }
            return isValid;

        }
        /// <summary>
        /// After resolving the process, checks that its id is among the processes of the row's
        /// product routing version. When that version or its entity cannot be found, this
        /// membership check is skipped and the row passes on existence alone.
        /// </summary>
        private bool ValidateProcess(object obj, out string messageTip, DataRow row)
        {
            var isValid = true;
            var processText = obj.ToString();
            messageTip = string.Empty;
            if (ValidateIsNull(ref messageTip, processText, "工序")) return false;
            // A process id is cached at its first match, and every row is still checked against
            // its own routing.
            double processId = 0.0;
            if (!_processDict.TryGetValue(processText, out processId))
            {
                var process = AppRuntime.Service.Resolve<ProcessController>().GetProcess(processText);
                if (process != null)
                {
                    processId = process.Id;
                    _processDict.Add(processText, process.Id);

                }
                else
                {
                    messageTip = "[{0}]不存在".L10nFormat(processText);
                    isValid = false;
                }
            }
            if (isValid)
            {
                //验证当前工序是否在已经关联的工艺路线中
                double prvid;
                if (TryGetRoutingVersionId(row, out prvid))
                {
                    var prv = RF.GetById<ProductRoutingVersion>(prvid);
                    if (prv != null)
                    {
                        var processes = AppRuntime.Service.Resolve<ElecRoutingController>().GetProductRoutingVersionProcesses(prvid, prv.RoutingVersionId);
                        // An empty process list fails as well.
                        if (processes.Count == 0 || processes.FirstOrDefault(m => m.Id == processId) == null)
                        {
                            messageTip = "[{0}] 和主表工艺路线中的工序不一致。".L10nFormat(processText);
                            isValid = false;
                        }
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Returns true without checking when the row's process is not cached, and a cached
        /// "process,step" key passes without a query. Otherwise the process's work steps are
        /// fetched: when steps exist the cell is required, when none exist a given value is
        /// rejected, and a given name must equal a step's Name exactly.
        /// </summary>
        private bool ValidateWorkStep(object obj, out string messageTip, DataRow row)
        {
            var value = obj.ToString().Trim();
            messageTip = string.Empty;

            //验证工序是否存在
            var proessText = row.Field<string>(ColIndex("工序")).Trim();
            double proessId = 0;
            if (!_processDict.TryGetValue(proessText, out proessId))
                return true;
            var workKey = proessText + "," + value;
            if (_workStepDict.ContainsKey(workKey))
                return true;
            var workSteps = AppRuntime.Service.Resolve<ProcessController>().GetWorkSteps(proessId, null, null);
            if (workSteps.Count > 0 && string.IsNullOrWhiteSpace(value))
            {
                messageTip = ",工序[{0}]对应的工步信息存在，工步信息为必填项。".L10nFormat(proessText);
                return false;
            }
            if (workSteps.Count == 0 && !string.IsNullOrWhiteSpace(value))
            {
                messageTip = "{0}信息不存在。".L10nFormat(value);
                return false;
            }
            var workStep = workSteps.FirstOrDefault(p => p.Name == value);
            if (workStep == null)
            {
                messageTip = ",工序[{0}]对应的工步[{1}]信息不存在。".L10nFormat(proessText, value);
                return false;
            }
            // Only matched pairs are cached, so each new pair costs one GetWorkSteps query.
            _workStepDict.Add(workKey, workStep.Id);
            return true;
        }

        /// <summary>
        /// Requires a decimal above 0. When the position cell is filled, the count of positions,
        /// split on ASCII or full-width commas with empty parts dropped, must equal the amount:
        /// "A1,A2，A3" gives 3 and needs amount 3.
        /// </summary>
        private bool ValidateAmount(object obj, out string messageTip, DataRow row)
        {
            var isValid = true;
            var amountText = obj.ToString();
            messageTip = string.Empty;
            if (ValidateIsNull(ref messageTip, amountText, "单位用量")) return false;
            var pointKey = row.Field<string>(ColIndex("点位")).Trim();
            decimal unitQty;
            if (!decimal.TryParse(amountText, out unitQty))
            {
                messageTip = "[{0}]是非法的数字。".L10nFormat(amountText);
                return false;
            }
            if (unitQty <= 0)
            {
                messageTip = "必须大于0。".L10nFormat(amountText);
                return false;
            }
            if (!string.IsNullOrWhiteSpace(pointKey))
            {
                var points = pointKey.Split(new[] { ",", "，" }, StringSplitOptions.RemoveEmptyEntries);
                // Compared with a tolerance of 0.000001, so a fractional amount such as 2.5 never
                // matches a position count.
                if (Math.Abs(unitQty - points.Length) > 0.000001m)
                {
                    messageTip = "，单位用量[{0}]必须和点位[{1}]数量定义一致。".L10nFormat(amountText, pointKey);
                    return false;
                }
            }
            var itemText = row.Field<string>(ColIndex("物料编码")).Trim();
            var productBomDetail = GetProductBom(row);
            // The running total is checked only when a BOM detail exists and the item and product
            // routing version are cached; otherwise the row passes after the checks above.
            if (productBomDetail != null)
            {
                var qty = productBomDetail.UnitQty;
                decimal oldQty = 0.0m;
                double itemId;
                if (!_itemDict.TryGetValue(itemText, out itemId))
                    return isValid;
                double mainId;
                if (!GetMainId(row, out mainId))
                    return isValid;
                // The running total is kept per product routing version and material code.
                // Example: BOM quantity 2 and rows with 1.5 and 1 give 2.5,
                // and the second row fails.
                var amountKey = mainId + "," + itemText;
                if (!_amountDict.TryGetValue(amountKey, out oldQty))
                {
                    oldQty = 0.0m;
                    _amountDict.Add(amountKey, oldQty);
                }
                
                oldQty += unitQty;
                // The tolerance of 0.000000001 absorbs rounding: with BOM quantity 2, totals up to
                // 2.000000001 still pass.
                if (oldQty > qty+0.000000001m)
                {
                    messageTip = "，当前物料的单位用量总和[{0}]超过了产品bom的定义[{1}]。".L10nFormat(oldQty,qty);
                    return false;
                }
                // Stored only after the limit check passes, so a rejected row's amount is not
                // counted against later rows.
                _amountDict[amountKey] = oldQty;
            }
            return isValid;

        }

        /// <summary>
        /// Finds the product BOM detail for the row's product, item and optional segment. Returns
        /// null when the product or item is not cached or no such detail exists.
        /// </summary>
        private ProductBomDetailViewModel GetProductBom(DataRow row)
        {
            var productCode = row.Field<string>(ColIndex("产品编码")).Trim();
            var materialCode = row.Field<string>(ColIndex("物料编码")).Trim();
            var segment = row.Field<string>(ColIndex("工段")).Trim();
            double productId;
            if (!_productDict.TryGetValue(productCode, out productId))
            {
                return null;
            }
            double itemId;
            if (!_itemDict.TryGetValue(materialCode, out itemId))
            {
                return null;
            }
            double? segmentId = null;
            if (_segmentDict.ContainsKey(segment)) segmentId = _segmentDict[segment];
            var key = productId + "," + itemId + "," + segmentId;
            ProductBomDetailViewModel productBomDetailViewModel = null;

            if (!_bomDetailDict.TryGetValue(key, out productBomDetailViewModel))
            {
                // A null result is not cached, so the same missing combination is queried again on
                // each row.
                productBomDetailViewModel = AppRuntime.Service.Resolve<ElecCoreProductBomController>().GetProductBomDetailViewModel(productId, itemId, segmentId);
                if (productBomDetailViewModel != null)
                    _bomDetailDict.Add(key, productBomDetailViewModel);

            }
            return productBomDetailViewModel;
        }

        /// <summary>
        /// Checks the row's positions against the amount, against positions used by earlier rows
        /// for the same material and product routing version, and against the positions the product
        /// BOM defines.
        /// </summary>
        private bool ValidatePosition(object obj, out string messageTip, DataRow row)
        {
            var isValid = true;
            var positionText = obj.ToString().Trim();
            messageTip = string.Empty;
            List<string> posList = new List<string>();
            if (!ValidateIsNull(ref messageTip, positionText, "点位"))
            {
                var amountText = row.Field<string>(ColIndex("单位用量")).Trim();
                decimal unitQty;
                // An invalid amount fails here with an empty message; ValidateAmount reports its
                // reason.
                if (!decimal.TryParse(amountText, out unitQty) || unitQty <= 0)
                {
                    return false;
                }
                // Split the same way as in ValidateAmount, so both checks count positions alike.
                var points = positionText.Split(new[] { ",", "，" }, StringSplitOptions.RemoveEmptyEntries);
                posList.AddRange(points);
                if (Math.Abs(unitQty - points.Length) > 0.000001m)
                {
                    messageTip = "，单位用量[{0}]必须和点位[{1}]数量定义一致。".L10nFormat(unitQty, positionText);
                    return false;
                }
            }
            else
            {
                // A blank cell adds one empty entry to posList, which is tracked below like any
                // other position.
                posList.Add(positionText);
            }
            var itemText = row.Field<string>(ColIndex("物料编码")).Trim();
            double itemId;
            if (!_itemDict.TryGetValue(itemText, out itemId))
            {
                return isValid;
            }
            double mainId;
            if (!GetMainId(row,out mainId))
            {
                return isValid;
            }
            List<string> positionList = null;
            // Positions already used are tracked per product routing version and material code,
            // and a position can be used only once for each material there.
            var positionKey = mainId + "," + itemText;
            // Without a cached product routing version the method has already returned, so
            // positions are only tracked for rows whose version is known.
            if (!_pointDict.TryGetValue(positionKey, out positionList))
            {
                positionList = new List<string>();
                _pointDict.Add(positionKey, positionList);
            }
            List<string> tempPositionList = new List<string>();

            // Each position is compared with those recorded by earlier rows; the message names the
            // whole cell text rather than the repeated position.
            foreach (var point in posList)
            {
                if (positionList.Any(t => t == point))
                {
                    messageTip = "，物料[{0}]点位[{1}]在文件中存在重复。".L10nFormat(itemText, positionText);
                    return false;
                }
            }
            // The row's positions are recorded before the BOM comparison, so they stay recorded
            // even when that comparison fails.
            positionList.AddRange(posList);
            var productBomDetail = GetProductBom(row);
            if (productBomDetail != null)
            {
                // A BOM detail without positions accepts only a blank cell.
                if (string.IsNullOrWhiteSpace(productBomDetail.Point) && !string.IsNullOrWhiteSpace(positionText))
                {
                    messageTip = "，物料[{0}]点位[{1}]和产品bom点位不一致{2}。".L10nFormat(itemText, positionText, productBomDetail.Point);
                    return false;
                }
                // Each row position must appear among the BOM positions: BOM "A1,A2" with cell
                // "A1,A3" gives diff "A3," and the row fails.
                if (!string.IsNullOrWhiteSpace(productBomDetail.Point))
                {
                    tempPositionList.Clear();
                    tempPositionList.AddRange(productBomDetail.Point.Split(new string[]{",","，"}, StringSplitOptions.RemoveEmptyEntries));
                    var diff = string.Empty;
                    foreach (var point in posList)
                    {
                        if (!tempPositionList.Any(t => t == point))
                        {
                            diff += point + ",";
                        }
                    }
                    if (diff != string.Empty)
                    {
                        messageTip = " {0}与产品bom[{1}]不一致。".L10nFormat(diff, productBomDetail.Point);
                        return false;
                    }
                }
            }
            return isValid;

        }

        /// <summary>
        /// Reads the row's item id from the cache only; false when ValidateMaterialCode has not
        /// cached the code.
        /// </summary>
        private bool GetItemId(DataRow row,out double itemId)
        {
            var itemText = row.Field<string>(ColIndex("物料编码")).Trim();
            if (!_itemDict.TryGetValue(itemText, out itemId))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Cache-only counterpart of TryGetRoutingVersionId: requires product, routing and version
        /// cached, then returns the product routing version id under the same four-part key. It
        /// never queries, so it succeeds only after TryGetRoutingVersionId cached that key for the
        /// row.
        /// </summary>
        private bool GetMainId(DataRow row,out double mainId)
        {
            mainId = 0.0;
            var productCode = row.Field<string>(ColIndex("产品编码")).Trim();
            var routingName = row.Field<string>(ColIndex("工艺路线")).Trim();
            var routingVersionCode = row.Field<string>(ColIndex("工艺路线版本")).Trim();
            var segment = row.Field<string>(ColIndex("工段")).Trim();
            double productId;
            if (!_productDict.TryGetValue(productCode, out productId))
            {
                return false;
            }
            double routingId;
            if (!_routingDict.TryGetValue(routingName, out routingId))
            {
                return false;
            }
            double versionId;
            var versionKey = routingName + "," + routingVersionCode;
            if (!_versionDict.TryGetValue(versionKey, out versionId))
            {
                return false;
            }
            double? segmentId = null;

            if (_segmentDict.ContainsKey(segment)) segmentId = _segmentDict[segment];
            var codeKey = productCode + "," + routingName + "," + routingVersionCode + "," + segment;
            if (!_pdRoutingVersionDict.TryGetValue(codeKey, out mainId))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts exactly "是" or "否" (yes or no); the cell text is not trimmed here.
        /// </summary>
        private bool ValidateIsAttachment(object obj, out string messageTip, DataRow row)
        {
            var isVaild = true;
            var value = obj.ToString();
            messageTip = string.Empty;
            string[] valueList = new string[]
            {
                "是",
                "否"
            };
            if (!valueList.Contains(value))
            {
                messageTip = "是否附件只允许输入【是、否】。".L10nFormat(value);
                return false;
            }
            return isVaild;
        }

        /// <summary>
        /// Same yes/no rule as ValidateIsAttachment, also without trimming.
        /// </summary>
        private bool ValidateSingleBarcode(object obj, out string messageTip, DataRow row)
        {
            var isVaild = true;
            var value = obj.ToString();
            messageTip = string.Empty;
            string[] valueList = new string[]
            {
                "是",
                "否"
            };
            if (!valueList.Contains(value))
            {
                messageTip = "单体条码只允许输入【是、否】。".L10nFormat(value);
                return false;
            }
            return isVaild;
        }

        /// <summary>
        /// Accepts trimmed "是" or "否", and allows "是" only when the single barcode cell, trimmed,
        /// is not "否".
        /// </summary>
        private bool ValidateHasBarcodeRule(object obj, out string messageTip, DataRow row)
        {
            var isVaild = true;
            var value = obj.ToString().Trim();
            messageTip = string.Empty;
            string[] valueList = new string[]
            {
                "是",
                "否"
            };
            if (!valueList.Contains(value))
            {
                messageTip = "条码解析只允许输入【是、否】。".L10nFormat(value);
                return false;
            }
            string isSingleBarcode = row.Field<string>(ColIndex("单体条码")).Trim();
            if (isSingleBarcode == "否" && value == "是")
            {
                messageTip = "当单体条码选择“是”时，条码解析才能选“是”。".L10nFormat(value);
                return false;
            }
            
            return isVaild;
        }

        /// <summary>
        /// Accepts only trimmed "是" or "否".
        /// </summary>
        private bool ValidateExternal(object obj, out string messageTip, DataRow row)
        {
            var isVaild = true;
            var value = obj.ToString().Trim();
            messageTip = string.Empty;
            string[] valueList = new string[]
            {
                "是",
                "否"
            };
            if (!valueList.Contains(value))
            {
                messageTip = "是否外部条码只允许输入【是、否】。".L10nFormat(value);
                return false;
            }
            return isVaild;
        }

        /// <summary>
        /// Accepts only trimmed "是" or "否".
        /// </summary>
        private bool ValidateRepeat(object obj, out string messageTip, DataRow row)
        {
            var isVaild = true;
            var value = obj.ToString().Trim();
            messageTip = string.Empty;
            string[] valueList = new string[]
            {
                "是",
                "否"
            };
            if (!valueList.Contains(value))
            {
                messageTip = "是否可重复只允许输入【是、否】。".L10nFormat(value);
                return false;
            }
            return isVaild;
        }

        /// <summary>
        /// Inverted sense: returns true when the value is empty, after setting the message to the
        /// column's "cannot be empty" text, and false otherwise, leaving the message unchanged.
        /// </summary>
        private bool ValidateIsNull(ref string str, string value, string colunmName)
        {
            if (!value.IsNullOrEmpty()) return false;
            str = "{0}不能为空".L10nFormat(colunmName);
            return true;
        }

        /// <summary>
        /// Resolves the row's product routing version from cached product, routing and version ids
        /// plus the optional segment id, querying GetProductRoutingVersion on a cache miss. Only
        /// found versions are cached, so an unknown combination is queried again for every row that
        /// has it. False means a prerequisite is uncached or no version exists.
        /// </summary>
        private bool TryGetRoutingVersionId(DataRow row, out double prvId)
        {
            var isValid = false;
            prvId = 0.0;
            var productCode = row.Field<string>(ColIndex("产品编码")).Trim();
            var routingName = row.Field<string>(ColIndex("工艺路线")).Trim();
            var routingVersionCode = row.Field<string>(ColIndex("工艺路线版本")).Trim();
            var segment = row.Field<string>(ColIndex("工段")).Trim();
            double productId;
            if (!_productDict.TryGetValue(productCode, out productId))
            {
                return false;
            }
            double routingId;
            if (!_routingDict.TryGetValue(routingName, out routingId))
            {
                return false;
            }
            double versionId;
            var versionKey = routingName + "," + routingVersionCode;
            if (!_versionDict.TryGetValue(versionKey, out versionId))
            {
                return false;
            }
            double? segmentId = null;
            // A segment not in the cache is passed to the query as a null id.
            if (_segmentDict.ContainsKey(segment)) segmentId = _segmentDict[segment];

            // The key holds the segment text, not its id, so it matches the key
            // ProcessBusinessDataHandle and GetMainId build from the same cells.
            var codeKey = productCode + "," + routingName + "," + routingVersionCode + "," + segment;
            if (!_pdRoutingVersionDict.ContainsKey(codeKey))
            {
                var prv = AppRuntime.Service.Resolve<ElecRoutingController>().GetProductRoutingVersion(productId,
                    routingId, versionId, segmentId);
                if (prv != null)
                {
                    isValid = true;
                    prvId = prv.Id;
                    _pdRoutingVersionDict.Add(codeKey, prv.Id);
                }
            }
            else
            {
                prvId = _pdRoutingVersionDict[codeKey];
                isValid = true;
            }
            return isValid;
        }

        #endregion
    }
}
