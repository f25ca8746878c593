/*
 * Imports spreadsheet rows that link a product, a routing, a routing version and an optional
 * process segment into ProductRoutingVersion records. The per-column validators registered in
 * CreaetColumnValid resolve each code or name through its controller and cache the resulting
 * entity id in a dictionary. ProcessBusinessDataHandle later reads ids only from those caches, so
 * every row must pass validation before it is processed. A missing key throws, and the catch
 * records that failure against the row. All saves share one transaction, and the first failing row
 * ends the batch. Dispose clears the caches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Tech.Routings;
using System.Transactions;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Data.Transaction;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using System.Data.SqlClient;
using CYVIVO.Tech;
using CYVIVO.Common;
using CYVIVO.Common.ImportHelper;
using CYVIVO.DataSync;
using CYVIVO.Resources.ProcessSegments;
using CYVIVO.Common.Attachments;

namespace CYVIVO.Elec.MES.Routings.ImportRoutings
{
    /// <summary>
    /// A transient lifestyle gives each resolve a fresh instance, so the id caches start empty for
    /// every import.
    /// </summary>
    [Service(FallbackType = typeof(ImportProductRoutingVersionHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportProductRoutingVersionHandle : IDisposable, IBusinessImport
    {
        public List<string> ColumnNameList { get=>columnNameList; set=> columnNameList=value; }
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// ColIndex takes positions from this list, so the order here must match the order of the
        /// row's columns. A name missing from the list yields -1.
        /// </summary>
        private List<string> columnNameList = new List<string>() 
        { "产品编码", "工艺路线", "工艺路线版本", "工段" };

        private Dictionary<string, double> _productDict = new Dictionary<string, double>();
        private Dictionary<string, double> _versionDict = new Dictionary<string, double>();
        private Dictionary<string, double> _segmentDict = new Dictionary<string, double>();
        private Dictionary<string, double> _routingDict = new Dictionary<string, double>();
        private List<string> _routNameList = new List<string>();

        public static readonly string ImportSuccess = "_importSuccess";
         
        public IBusinessImport CreaetColumnValid()
        {
            
            // Each column gets its validator delegate. The segment is the only column whose second
            // flag is false, and ValidateSegment also accepts empty text, so a blank segment
            // passes.
            ColumnValidList = new Dictionary<string, ValidColumn>
            {
                { "产品编码", new ValidColumn(ImportDataType.String, true, ValidateProduct, true)},
                { "工艺路线", new ValidColumn(ImportDataType.String, true, ValidateRouting, true)},
                { "工艺路线版本", new ValidColumn(ImportDataType.String, true, ValidateVersion, true)},
                { "工段", new ValidColumn(ImportDataType.String, false, ValidateSegment, true)}
            };
    
            // Returns the same instance so the call can be chained.
            return this;
        }

        public void Dispose()
        {
            _routingDict.Clear();
            _segmentDict.Clear();
            _productDict.Clear();
            _versionDict.Clear();
        }

        public void ProcessBusinessDataHandle(DataRow[] rows)
        {
            // A null or empty batch returns before any transaction is opened.
            if (rows == null || !rows.Any()) return;

            // Takes the passed rows so the error is written into the row position counted
            // within the passed array.
            var rowList=rows; // 用于插入Message列数据

            // Complete is reached only after every row has been saved. Any exception skips it, so
            // nothing from the batch is committed.
            using (SingleTransactionScope transactionscope = DbAccesserFactory.TransactionScope(TechEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                // Declared outside the try so the catch knows which row failed.
                int rowNumber = 0;

                try
                {
                    for (rowNumber = 0; rowNumber < rows.Length; rowNumber++)
                    {
                        DataRow row = rows[rowNumber];

                        // Keys are trimmed here, matching the trimmed keys stored by the validators.
                        string productCode = row.Field<string>(ColIndex("产品编码")).Trim();
                        string routing= row.Field<string>(ColIndex("工艺路线")).Trim();
                        string strVersion = row.Field<string>(ColIndex("工艺路线版本")).Trim();
                        string strSegment = row.Field<string>(ColIndex("工段"));
                        ProductRoutingVersion productRoutingVersion=new ProductRoutingVersion();

                        var productId = _productDict[productCode];
                        var routingId = _routingDict[routing];
                        var versionId = _versionDict[routing + "\u0001" + strVersion];

                        productRoutingVersion.ProductId = productId;
                        productRoutingVersion.RoutingId = routingId;
                        productRoutingVersion.RoutingVersionId = versionId;

                        // A blank segment, or one absent from the cache, leaves ProcessSegmentId
                        // null, meaning the record names no segment.
                        if (!string.IsNullOrWhiteSpace(strSegment) && _segmentDict.ContainsKey(strSegment))
                        {
                            productRoutingVersion.ProcessSegmentId = _segmentDict[strSegment.Trim()];

                        }
                        else
                        {
                            productRoutingVersion.ProcessSegmentId = null;
                        }

                        // The duplicate check uses all four ids, including a null segment. A match
                        // throws a ValidationException, which aborts the rest of the batch as
                        // well.
                        var existData = AppRuntime.Service.Resolve<ElecRoutingController>().GetProductRoutingVersion(productId, routingId, versionId, productRoutingVersion.ProcessSegmentId);
                        if (existData != null)
                        {
                            throw new ValidationException($"产品编码+工艺路线版本+工段信息已经存在,导入失败.");
                        }

                        RepositoryFactory.Save(productRoutingVersion);
                    }

                    transactionscope.Complete();
                }
                catch (Exception e)
                {
                    // Writes the message into the row at the index where the loop stopped.
                    SetRowError(rowList, rowNumber, e);
                }
            }
        }

        /// <summary>
        /// Appends the message to any text already in the message column. For a ValidationException
        /// the innermost exception's message is used; otherwise the outer exception's message is
        /// used.
        /// </summary>
        private void SetRowError(DataRow[] rows, int rowNum, Exception exc)
        {
            var exception = exc.GetBaseException();
            if (exception is ValidationException)
            {
                var errorRow = rows[rowNum];
                var colName = ImportDataHandle.MessageColumnName;
                errorRow[colName] = errorRow[colName]?.ToString() + (exception as ValidationException).Message;
            }
            else
            {
                var errorRow = rows[rowNum];
                var colName = ImportDataHandle.MessageColumnName;
                errorRow[colName] = errorRow[colName]?.ToString() + exc.Message;
            }

        }

        /// <summary>
        /// "是" gives true, any other non-empty text gives false, and null or empty gives null.
        /// </summary>
        private bool? YesNoToBool(string yesNo)
        {
            bool? tmpRes = null;
            if (!yesNo.IsNullOrEmpty())
                tmpRes = yesNo == "是" ? true : false;
            return tmpRes;
        }

        /// <summary>
        /// Reads only the cache, so it finds a routing only after ValidateRouting has stored it.
        /// Otherwise ValidateVersion reports a mismatch.
        /// </summary>
        private double? GetRouting(string routing)
        {
            if (_routingDict.TryGetValue(routing, out var routingId))
            {
                return routingId;
            }
            return null;
        }

        /// <summary>
        /// Returns -1 for a name not in columnNameList.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return columnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// Rejects empty codes and raw materials, and caches any other item found. The result comes
        /// from whether the cache holds the code. A code validated once is accepted again without a
        /// new lookup, and an unknown code sets a "not found" message and returns false.
        /// </summary>
        private bool ValidateProduct(object obj, out string messageTip, DataRow row)
        {
            string productCode=obj.ToString();
            messageTip = string.Empty;

            if (ValidateIsNull(ref messageTip, productCode, "产品编码")) return false;

            if (!_productDict.ContainsKey(productCode))
            {
                var itemEntity = AppRuntime.Service.Resolve<ItemController>().GetItem(productCode);
                if (itemEntity != null && itemEntity.Type == ItemType.RawMaterial)
                {
                    messageTip = "[{0}]是原材料，无法导入。".L10nFormat(productCode);
                    return false;
                }

                if (itemEntity != null)
                {
                    _productDict.Add(productCode, itemEntity.Id);
                    
                }
                else
                {
                    messageTip = "[{0}]不存在".L10nFormat(productCode);
                }
            }
      
            return _productDict.ContainsKey(productCode);
        }



        /// <summary>
        /// Caches the routing id when the name resolves. Otherwise it sets a "not found" message
        /// and returns false.
        /// </summary>
        private bool ValidateRouting(object obj, out string messageTip, DataRow row)
        {
            bool valdate = true;

            string routing = obj.ToString();
            messageTip = string.Empty;

            if (ValidateIsNull(ref messageTip, routing, "工艺路线")) return false;

            if (!_routingDict.ContainsKey(routing))
            {
                var routingInfo = AppRuntime.Service.Resolve<RoutingController>().GetRoutingByName(routing);
                if (routingInfo != null)
                    _routingDict.Add(routing, routingInfo.Id);
                else
                {
                    messageTip = "[{0}]不存在".L10nFormat(routing);
                    valdate = false;
                }
            }

            return valdate;
        }

        /// <summary>
        /// Validates the version within its routing. A version that resolves under the cached
        /// routing id is cached under the combined key.
        /// </summary>
        private bool ValidateVersion(object obj, out string messageTip, DataRow row)
        {
            bool valdate = true;

            var version = obj.ToString();
            messageTip = string.Empty;

            if (ValidateIsNull(ref messageTip, version, "工艺路线版本")) return false;

            // The routing text is read raw from the row and must match the key ValidateRouting
            // cached.
            var routing=row.Field<string>(ColIndex("工艺路线"));
            var versionKey = routing + "\u0001" + version;
            // Version cache is keyed by routing and version text together, so the same version
            // under a second routing is looked up separately.
            if (!_versionDict.ContainsKey(versionKey))
            {
                var routingId = GetRouting(routing);

                if(routingId!=null)
                {
                    var routingVerion = AppRuntime.Service.Resolve<RoutingController>().GetRoutingVersion(routingId.Value, version);
                    if (routingVerion != null)
                    {
                        _versionDict.Add(versionKey, routingVerion.Id);
                    }
                    else
                    {
                        messageTip = "[{0}]不存在".L10nFormat(version);
                        valdate = false;
                    }
                }
                else
                {
                    // Reached when the routing is not in the cache, for example because its own
                    // validation failed or had not run yet.
                    messageTip = "工艺路线[{0}]不匹配".L10nFormat(routing);
                    valdate = false;
                }
              
            }
            return valdate;
        }

        /// <summary>
        /// Empty text returns true because the segment is optional. Names that are given must
        /// resolve, and resolved ones are cached.
        /// </summary>
        private bool ValidateSegment(object obj, out string messageTip, DataRow row)
        {
            bool valdate = true;

            string segment = obj.ToString();
            messageTip = string.Empty;

            if (ValidateIsNull(ref messageTip, segment, "工段")) return true;

            if (!_segmentDict.ContainsKey(segment))
            {
                var seg = AppRuntime.Service.Resolve<ProcessSegmentController>().GetProcessSegmentByName(segment);
                if (seg != null)
                {
                    _segmentDict.Add(segment, seg.Id);
                }
                else
                {
                    messageTip = "[{0}]不存在".L10nFormat(segment);
                    valdate = false;
                }
            }

            return valdate;
        }

        /// <summary>
        /// Returns true when the value is empty and writes the "cannot be empty" message into str.
        /// Callers therefore treat true as failure, except ValidateSegment.
        /// </summary>
        private bool ValidateIsNull(ref string str, string value, string colunmName)
        {
            if (!value.IsNullOrEmpty()) return false;
            str = "{0}不能为空".L10nFormat(colunmName);
            return true;
        }
    }
}
