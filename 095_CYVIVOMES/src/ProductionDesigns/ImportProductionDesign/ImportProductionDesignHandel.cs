/*
 * Imports the volume rows of a production design from a sheet whose name holds the contract
 * number, version and design number, separated by "$$". CreaetColumnValid builds the per-column
 * rules, keyed by the sheet's header text, and three of those rules call validator methods defined
 * here. ProcessBusinessDataHandle reads every cell by its position in columnNameList. Inside one
 * MES transaction it loads or creates the design, requires a matching sales order, deletes the
 * design's existing volumes, and checks merged volume numbers across all rows. It then turns each
 * row into a new ProductionVolume, expanding ranged merged numbers with GetMergeVolumeNo. A
 * failure in any row writes a message into that row and aborts the whole import.
 */
namespace CYVIVO.MES.ProductionDesigns.ImportProductionDesign
{
    using IronPython.Runtime.Operations;
    using CYVIVO.Common.ImportHelper;
    using CYVIVO.Core.Common.Controllers;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Domain;
    using CYVIVO.MES.ProductionVolumes;
    using CYVIVO.Services;
    using CYVIVO.SO.SaleOrders;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text.RegularExpressions;

    /// <summary>
    /// 生产设计表头导入处理
    /// </summary>
    [Service(FallbackType = typeof(ImportProductionDesignHandel), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportProductionDesignHandel : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Header texts as they appear in the sheet; ColIndex turns each one into a column
        /// position.
        /// </summary>
        const string Col_VolumeNo = "卷号";
        const string Col_VolumeQty = "卷数";
        const string Col_Color = "颜色";
        const string Col_Long = "长";
        const string Col_Width = "宽";
        const string Col_Area = "面积";
        const string Col_Model = "型号";
        const string Col_Diameter = "卷径";
        const string Col_Remark = "备注";
        const string Col_SingleBoxQty = "超市草单箱小卷数";
        const string Col_MergeVolumeNo = "合并卷号";

        /// <summary>
        /// 设定导入的列名
        /// </summary>
        private List<string> columnNameList = new List<string>() { "卷号", "卷数", "颜色", "长", "宽", "面积", "型号", "卷径", "超市草单箱小卷数", "合并卷号", "备注" };

        /// <summary>
        /// A replacement list must still contain every header used below, because ColIndex returns
        /// -1 for a missing one. The order of entries decides which DataRow column each header
        /// reads.
        /// </summary>
        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            set
            {
                columnNameList = value;
            }
        }
        /// <summary>
        /// Filled by CreaetColumnValid; maps a header text to its validation rule.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }


        /// <summary>
        /// Builds a new dictionary on each call, so repeated calls do not hit duplicate keys, and
        /// returns this instance for chaining. Volume number, volume count, color and the three
        /// measurement columns pass nullable: true. Model, diameter, merged number, remark and
        /// single-box count pass false. Diameter, merged number and single-box count also get a
        /// custom check.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(Col_VolumeNo, new ValidColumn(ImportDataType.DoubleString, nullable: true, maximumLength: 40, nullHandle: true));
            ColumnValidList.Add(Col_VolumeQty, new ValidColumn(ImportDataType.DecimalString, nullable: true, maximumLength: 40, nullHandle: true));
            ColumnValidList.Add(Col_Color, new ValidColumn(ImportDataType.DoubleString, nullable: true, maximumLength: 240, nullHandle: true));
            ColumnValidList.Add(Col_Long, new ValidColumn(ImportDataType.Decimal, nullable: true, nullHandle: true));
            ColumnValidList.Add(Col_Width, new ValidColumn(ImportDataType.Decimal, nullable: true, nullHandle: true));
            ColumnValidList.Add(Col_Area, new ValidColumn(ImportDataType.Decimal, nullable: true, nullHandle: true));
            ColumnValidList.Add(Col_Model, new ValidColumn(ImportDataType.DoubleString, nullable: false, maximumLength: 240, nullHandle: true));
            ColumnValidList.Add(Col_Diameter, new ValidColumn(ImportDataType.DoubleMathString, nullable: false, new Validation(VaildDiameter), nullHandle: true));
            ColumnValidList.Add(Col_MergeVolumeNo, new ValidColumn(ImportDataType.DoubleString, nullable: false, new Validation(ValidMergeVolumeNo), nullHandle: true));
            ColumnValidList.Add(Col_Remark, new ValidColumn(ImportDataType.DoubleString, nullable: false, maximumLength: 240, nullHandle: true));
            ColumnValidList.Add(Col_SingleBoxQty, new ValidColumn(ImportDataType.DoubleMathString, nullable: false, new Validation(ValidSingleBoxQty), nullHandle: true));
            return this;
        }
        public void Dispose()
        {
        }

        /// <summary>
        /// 处理导入数据
        /// </summary>
        /// <param name="drs"></param>
        /// <exception cref="ValidationException"></exception>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // An empty row array is rejected before any transaction is opened.
            if (drs.Count() == 0) throw new ValidationException("导入模板不符或无数据");

            // Every delete and save below runs in this scope and commits only at ts.Complete().
            // Any exception thrown earlier, including a rethrown row failure, therefore leaves the
            // database unchanged.
            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                ProductionDesign productionDesign;

                // Part 0 holds the contract number (the text before the first "/"), part 1 the
                // version, and part 3 the design number; part 2 is not read. For example, the name
                // "C01/2$$版本号：V3$$x$$自建" yields contract C01, version V3 and a new design.
                var arr = drs[0].Table.TableName.split("$$").ToArray();

                string contractNo = string.Empty;
                // ElementAtOrDefault returns null instead of throwing when the sheet name has
                // fewer parts, so a short name reaches the empty-value checks.
                if (arr.ElementAtOrDefault(0) != null)
                {
                    contractNo = arr[0].ToString().split("/")[0].ToString();
                }

                if (contractNo.IsNullOrEmpty()) throw new ValidationException("合同号不能为空");

                var designNo = string.Empty;
                if (arr.ElementAtOrDefault(3) != null)
                {
                    designNo = arr[3].ToString();
                }

                if (designNo.IsNullOrWhiteSpace()) throw new ValidationException("设计单号不能为空".L10N());

                // The literal 自建 means create a new design numbered by the common numbering
                // service. Any other value must match an existing design number.
                if (designNo == "自建")
                {
                    productionDesign = new ProductionDesign();
                    productionDesign.DesignNo = AppRuntime.Service.Resolve<CommonController>().GetNo<ProductionDesign>("生产设计");
                }
                else
                {
                    productionDesign = AppRuntime.Service.Resolve<ProductionDesignController>().GetProductionDesignByDesignNo(designNo);
                    if (productionDesign == null) throw new ValidationException("找不到对应的设计单号".L10nFormat(designNo));
                }

                EntityList<ProductionVolume> ProductionVolumes = new EntityList<ProductionVolume>();

                productionDesign.ContractNo = contractNo;

                // Audit state, trade type and design state are reset on every import, including
                // imports into an existing design.
                productionDesign.AuditState = ProductionAuditState.ToAudit;

                productionDesign.DomesticForeignTrade = Core.Enums.DomesticForeignTrade.Domestic;

                if (arr.ElementAtOrDefault(1) != null)
                {

                    // Substring(4) drops the first four characters, which is the length of the
                    // 版本号： label.
                    if (arr[1].ToString().Contains("版本号："))
                    {
                        productionDesign.Version = arr[1].ToString().Substring(4);
                    }
                    else
                    {
                        productionDesign.Version = arr[1].ToString();
                    }
                }

                //获取订单信息
                var so = AppRuntime.Service.Resolve<SaleOrderController>().GetSaleOrder(contractNo);
                // The contract must match a sales order. The customer name is copied from it, or
                // left null when the order has no customer.
                if (so == null) throw new ValidationException("找不到销售订单[{0}]。".L10nFormat(contractNo));

                productionDesign.CustomerShortName = so.Customer?.Name;

                productionDesign.ProductionDesignState = ProductionDesignState.New;

                // Deleting first makes the import replace the design's volumes rather than add to
                // them.
                DB.Delete<ProductionVolume>().Where(p => p.ProductionDesignId == productionDesign.Id).Execute();

                // Saved before any volume is created, because each volume stores
                // productionDesign.Id.
                RepositoryFactory.Save(productionDesign);

                //将合并卷号存储到一个集合中
                List<VolumeInfo> listVolumeInfo = new List<VolumeInfo>();
                // Only rows whose merged number is not the empty string are collected. A length
                // that cannot be converted throws here, outside the per-row try, and still aborts
                // the import.
                foreach (var dr in drs)
                {
                    string MergeVolumeNo = dr.Field<string>(ColIndex(Col_MergeVolumeNo));
                    if (MergeVolumeNo != "")
                    {
                        var VolumeInfo = new VolumeInfo();
                        VolumeInfo.VolumeNo = dr.Field<string>(ColIndex(Col_VolumeNo));
                        VolumeInfo.VolumeLong = Convert.ToDecimal(dr.Field<string>(ColIndex(Col_Long)));
                        VolumeInfo.MergeVolumeNo = MergeVolumeNo;
                        listVolumeInfo.Add(VolumeInfo);
                    }
                }

                //获取该集合中不重复得合并卷号
                var ListMergeVolumeNo = listVolumeInfo.Select(p => p.MergeVolumeNo).Distinct().ToList();
                // Every "/"-separated part of a distinct merged value must equal some collected
                // row's own volume number. For example, "A1-5/B1-5" passes this check only if rows
                // numbered A1-5 and B1-5 both carry a merged value.
                foreach (var MergeVolumeNo in ListMergeVolumeNo)
                {
                    var MergeVolumeNos = MergeVolumeNo.Split('/');

                    foreach (var No in MergeVolumeNos)
                    {
                        var MergeVolumeNoInfo = listVolumeInfo.Where(p => p.VolumeNo == No).FirstOrDefault();
                        if (MergeVolumeNoInfo == null)
                        {
                            throw new ValidationException("找不到卷号段[{0}]。".L10nFormat(No));
                        }
                    }

                    //判断每个合并卷号的卷长是否相等
                    decimal FristVolumeLong = listVolumeInfo.Where(p => p.MergeVolumeNo == MergeVolumeNo).FirstOrDefault().VolumeLong;

                    // All rows that share a merged value must have the same length as the first of
                    // them, otherwise the import fails.
                    var MatchVolumeInfo = listVolumeInfo.Where(p => p.MergeVolumeNo == MergeVolumeNo && p.VolumeLong != FristVolumeLong).FirstOrDefault();
                    if (MatchVolumeInfo != null)
                    {
                        throw new ValidationException("合并卷号[{0}]长必须一致。".L10nFormat(MergeVolumeNo));
                    }
                }

                foreach (var dr in drs)
                {
                    try
                    {
                        var productionVolume = new ProductionVolume();
                        var VolumeNo = dr.Field<string>(ColIndex(Col_VolumeNo));

                        //容积编号和起始箱号：YB0001-YB0020 代表: YB 001-YB 020   VolumeNo[卷号] 1-20   Prefix容积编号 YB
                        if (Regex.IsMatch(VolumeNo, @"^[a-zA-Z]"))
                        {
                            Match ContainerNumberch;
                            // For a lettered range such as YB0001-YB0020, the start is the digits
                            // before "-" (1). The end is the digits after "-" and any letters
                            // (20). A single value such as YB0007 sets both start and end to 7.
                            if (Regex.IsMatch(VolumeNo, "-"))
                            {
                                Match VolumeBoxNum = Regex.Match(VolumeNo, @"(\d+)-");
                                string BoxNum = VolumeBoxNum.Groups[1].Value;
                                productionVolume.StartBoxNum = Convert.ToDecimal(BoxNum);


                                Match EntBoxNum = Regex.Match(VolumeNo, @"-[a-zA-Z]*(\d+)");
                                string entBoxNum = EntBoxNum.Groups[1].Value;
                                productionVolume.EndBoxNum = Convert.ToDecimal(entBoxNum);
                            }
                            else
                            {
                                Match VolumeBoxNum = Regex.Match(VolumeNo, @"(\d+)");
                                string BoxNum = VolumeBoxNum.Groups[1].Value;
                                productionVolume.StartBoxNum = Convert.ToDecimal(BoxNum);
                                productionVolume.EndBoxNum = Convert.ToDecimal(BoxNum);
                            }
                            //产品名称（容积编号） 
                            ContainerNumberch = Regex.Match(VolumeNo, @"^[a-zA-Z]+");
                            // The prefix is only the leading letters, for example YB.
                            productionVolume.Prefix = ContainerNumberch.Groups[0].Value; 
                        }
                        else
                        {
                            // Numbers without a leading letter get an empty prefix: "1-20" gives 1
                            // and 20, and "15" gives 15 for both. If no digits match,
                            // Convert.ToDecimal receives "" and throws, which the catch reports
                            // for the row.
                            productionVolume.Prefix = "";
                            if (Regex.IsMatch(VolumeNo, "-"))
                            {
                                Match VolumeBoxNum = Regex.Match(VolumeNo, @"(\d+)-");
                                string BoxNum = VolumeBoxNum.Groups[1].Value;
                                productionVolume.StartBoxNum = Convert.ToDecimal(BoxNum);


                                Match EntBoxNum = Regex.Match(VolumeNo, @"-(\d+)");
                                string entBoxNum = EntBoxNum.Groups[1].Value;
                                productionVolume.EndBoxNum = Convert.ToDecimal(entBoxNum);

                            }
                            else
                            {
                                Match VolumeBoxNum = Regex.Match(VolumeNo, @"(\d+)");
                                // Group 0 is the whole match, which equals the captured digits for
                                // this pattern.
                                string BoxNum = VolumeBoxNum.Groups[0].Value;
                                productionVolume.StartBoxNum = Convert.ToDecimal(BoxNum);
                                productionVolume.EndBoxNum = Convert.ToDecimal(BoxNum);

                            }
                        }
                      

                        productionVolume.VolumeNo = VolumeNo;
                        productionVolume.ProductionDesignId = productionDesign.Id;
                        // Numeric cells arrive as strings. A null cell converts to 0, while
                        // unparseable text throws and fails the row.
                        productionVolume.Width = Convert.ToDecimal(dr.Field<string>(ColIndex(Col_Width)));
                        productionVolume.VolumeLong = Convert.ToDecimal(dr.Field<string>(ColIndex(Col_Long)));
                        productionVolume.BoxQty = Convert.ToDecimal(dr.Field<string>(ColIndex(Col_VolumeQty)));
                        var color = dr.Field<string>(ColIndex(Col_Color));
                        productionVolume.Color = color;
                        // Removes text inside ASCII or full-width brackets, then every digit, "."
                        // and lowercase "m", then spaces. For example, "Green(2.5m) 30mm" becomes
                        // "Green".
                        var ColorT = Regex.Replace(color, @"\([^\)]*\)", "");
                        ColorT = Regex.Replace(ColorT, @"\（[^\）]*\）", "");
                        ColorT = Regex.Replace(ColorT, @"[\d.m]", "");
                        productionVolume.ColorT = ColorT.Replace(" ","");
                        productionVolume.LawnModel = dr.Field<string>(ColIndex(Col_Model));
                        productionVolume.PreDiameter = dr.Field<string>(ColIndex(Col_Diameter));
                        productionVolume.Area = Convert.ToDecimal(dr.Field<string>(ColIndex(Col_Area)));
                        productionVolume.Remark = dr.Field<string>(ColIndex(Col_Remark));

                        //合并卷号转换格式

                        var MergeVolumeNo = dr.Field<string>(ColIndex(Col_MergeVolumeNo));
                        // Only a row whose own volume number contains "-" has its merged value
                        // expanded. Single-volume rows keep the merged text exactly as entered.
                        if (MergeVolumeNo != "" && !(VolumeNo.IndexOf("-")<0))
                        {
                            MergeVolumeNo = GetMergeVolumeNo(MergeVolumeNo);
                        }
                   


                        productionVolume.MergeVolumeNo = MergeVolumeNo;
                        var SingleBoxQty = dr.Field<string>(ColIndex(Col_SingleBoxQty));
                        // The single-box count is optional; a blank cell leaves the property
                        // untouched.
                        if (!SingleBoxQty.IsNullOrEmpty()) productionVolume.SingleBoxQty = Convert.ToDecimal(SingleBoxQty);
                        // SingleCost is not set in this method, so the production length is the
                        // planned length plus whatever value SingleCost already holds. The other
                        // production fields start equal to the planned values.
                        productionVolume.ProductionVolumeLong = productionVolume.VolumeLong + productionVolume.SingleCost;
                        productionVolume.ProductionWidth = productionVolume.Width;
                        productionVolume.ProductionVolumeQty = productionVolume.BoxQty;
                        productionVolume.ProductionVolumeNo = productionVolume.VolumeNo;
                        RepositoryFactory.Save(productionVolume);
                    }
                    catch (Exception ex)
                    {
                        // With a direct database connection the outer message is used. Otherwise
                        // the inner exception's message is preferred, falling back to the outer
                        // one.
                        var message = AppRuntime.Location.ConnectDataDirectly ? ex.Message : ex.InnerException?.Message ?? ex.Message;
                        // The message is appended to the row's message column. It is then
                        // rethrown, so ts.Complete() is never reached and nothing from this import
                        // is committed.
                        dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + message;
                        throw new ValidationException(message);
                    }
                }

                if (productionDesign.ProductionDesignState == ProductionDesignState.New)
                {
                    productionDesign.SyncState = "导入成功";
                }
                else
                {
                    productionDesign.SyncState = "导入失败，单据状态不是新建";
                }

                // Commits the deletes and all saves together.
                ts.Complete();

            }


        }

        /// <summary>
        /// Takes the first run of characters that are neither digits nor ".", and that run must be
        /// one of the listed operators. For example, "&gt;=120" passes while "120 mm" fails on "
        /// mm". When there is no such run, the text must contain at least one digit.
        /// </summary>
        private bool VaildDiameter(object obj, out string messageTip, DataRow dr)
        {
            var result = true;
            messageTip = string.Empty;
            var signList = new List<string>()
            {
                "=", "!=", "<", "<=", ">", ">="
            };
            var str = obj.ToString();
            string filter = @"[^\d.]+";

            var matchs = Regex.Matches(str, filter);               //获取匹配到的字符串数组
            var value = matchs.Count > 0 ? matchs[0].Value.ToString() : "";      //把匹配到的数组转为字符串
            if (value.IsNotEmpty())
            {
                var check = signList.Contains(value);
                if (!check)
                {
                    result = false;
                    messageTip = "该字符【{0}】不是比较符号".L10nFormat(value);
                }
            }
            else
            {
                string filter2 = @"\d+";
                var check1 = Regex.Match(str, filter2).Success;
                if (!check1)
                {
                    result = false;
                    messageTip = "需输入数值".L10nFormat();
                }
            }
            return result;
        }

        /// <summary>
        /// The value must be one or more letters, digits, "/" or "-"; an empty string does not
        /// match.
        /// </summary>
        private bool ValidMergeVolumeNo(object obj, out string messageTip, DataRow dr)
        {
            var str = obj.ToString();
            string filter = @"^[a-zA-Z0-9/-]+$";

            var result = Regex.IsMatch(str, filter);
            messageTip = "";
            if (!result) messageTip = "合并卷号不满足导入规则".L10N();
            return result;
        }
        private bool ValidContractLineNo(object obj, out string messageTip, DataRow dr)
        {
            var str = obj.ToString();
            string filter = @"^[0-9/]+$";

            var result = Regex.IsMatch(str, filter);
            messageTip = "";
            if (!result) messageTip = "合同行号不满足导入规则".L10N();
            return result;
        }

        /// <summary>
        /// Null or empty input passes. Any other text must parse as a decimal.
        /// </summary>
        private bool ValidSingleBoxQty(object obj, out string messageTip, DataRow dr)
        {
            messageTip = "";
            if (obj != null)
            {
                var str = obj.ToString();
                if (!str.IsNullOrEmpty())
                {
                    var checkResult = decimal.TryParse(str, out _);
                    if (checkResult) return true;

                    messageTip = "【超市草单箱小卷数】无法转化为数字!".L10N();
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// 获取要导入的列索引
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            return columnNameList.IndexOf(columnName);
        }


        /// <summary>
        /// Expands each "/"-separated segment of the form letters, start digits, "-", end digits
        /// into the prefix followed by every number from start to end. When all segments have equal
        /// counts, it joins the i-th members with "/" and the groups with "、". For example,
        /// "A1-3/B4-6" gives "A1/B4、A2/B5、A3/B6". Unequal counts give an empty string.
        /// </summary>
        private string GetMergeVolumeNo(string MergeVolume)
        {
            var MergeVolumeNos = new List<string>();
            var MergeVolumes = MergeVolume.Split('/'); // 假设分段之间用 "/" 分隔
            var segments = new List<List<string>>(); // 存储每个分段的列表

            foreach (var MergeVolumeContent in MergeVolumes)
            {
                // 提取开始和结束号码以及前缀
                var matchSegment = Regex.Match(MergeVolumeContent, @"^([A-Za-z]*)(\d+)-(\d+)$");
                if (matchSegment.Success)
                {
                    string prefix = matchSegment.Groups[1].Value;
                    // int.Parse drops leading zeros, so "YB0001-0003" yields YB1, YB2 and YB3.
                    // Repeating letters after "-", as in "A1-A3", fails the pattern and throws.
                    int start = int.Parse(matchSegment.Groups[2].Value);
                    int end = int.Parse(matchSegment.Groups[3].Value);

                    var numbers = new List<string>();
                    for (int number = start; number <= end; number++)
                    {
                        numbers.Add($"{prefix}{number}");
                    }

                    segments.Add(numbers);
                }
                else
                {
                    throw new ValidationException("解析合并卷号端失败".L10N());
                }
            }

            // 重组分组并确保每组都有相同数量的元素
            if (segments.Count > 0 && segments.TrueForAll(s => s.Count == segments[0].Count))
            {
                // Walks the positions of the first segment, which are valid for all segments
                // because their counts were just checked to be equal.
                for (int i = 0; i < segments[0].Count; i++)
                {
                    var adjustedGroup = new List<string>();
                    foreach (var group in segments)
                    {
                        adjustedGroup.Add(group[i]);
                    }
                    MergeVolumeNos.Add(string.Join("/", adjustedGroup));
                }
            }

            string MergeVolumeNoStr = "";
            foreach (var MergeVolumeNo in MergeVolumeNos)
            {
                MergeVolumeNoStr += MergeVolumeNo + "、";
            }


            // Removes the trailing separator left by the loop.
            string MergeVolumeNoResult = MergeVolumeNoStr.TrimEnd('、');

            return MergeVolumeNoResult;
        }

        /// <summary>
        /// Carries one row's volume number, length and merged value for the cross-row merged-number
        /// checks.
        /// </summary>
        [Serializable]
        public class VolumeInfo
        {
            /// <summary>
            /// 卷号
            /// </summary>
            public string VolumeNo { get; set; }

            /// <summary>
            /// 卷长
            /// </summary>
            public decimal  VolumeLong { get; set; }

            /// <summary>
            /// 合并卷号
            /// </summary>
            public string MergeVolumeNo { get; set; }
        }
    }
}
