/*
 * Imports domestic-trade production-design lines from spreadsheet rows. The sheet's table name
 * carries the header (contract number, version, design number), which selects or creates a
 * ProductionDesign, and each data row becomes a ProductionVolume. ProcessBusinessDataHandle does
 * all of this inside one MES transaction: it parses the header, looks up the sale order, deletes
 * the design's existing volumes, checks merge volume numbers across rows, then parses each row,
 * appending a row's error to its message column instead of stopping. Cells are read by position,
 * so columnNameList must match the row layout; CreaetColumnValid declares the per-column rules.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using IronPython.Runtime;
using IronPython.Runtime.Operations;
using NPOI.SS.Formula.Functions;
using CYVIVO.Common;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.SO.SaleOrders;

namespace CYVIVO.MES.ProductionDesigns.ImportProductionDesign
{
#region 类定义

    /// <summary>
    /// 导入内贸生产设计明细
    /// </summary>
    [Service(FallbackType = typeof(ImportInnerProductionDesignHandel), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportInnerProductionDesignHandel : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Column names in the order cells are read. ColIndex resolves positions through this list,
        /// so assigning a different list changes which cell each field is taken from.
        /// </summary>
        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            set { columnNameList = value; }
        }

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        private const string Col_VolumeNo = "卷号";
        private const string Col_VolumeQty = "卷数";
        private const string Col_Color = "颜色";
        private const string Col_Long = "长";
        private const string Col_Width = "宽";
        private const string Col_Area = "面积";
        private const string Col_Model = "型号";
        private const string Col_Diameter = "卷径";
        private const string Col_SupermarketGrassQty = "超市草";
        private const string Col_Remark = "备注";
        #region 导入字段校验对象
        private const string Col_MergeVolumeNo = "合并卷号";
        private const string Col_ContractLineNo = "合同行号";

        /// <summary>
        /// Builds a fresh rule map on every call, giving each column a data type, a required flag
        /// and, for some, a number or a validation callback. The merge volume number is optional
        /// and is checked by ValidMergeVolumeNo. Returns this so the call can be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(Col_VolumeNo, new ValidColumn(ImportDataType.String, true, 40));
            ColumnValidList.Add(Col_VolumeQty, new ValidColumn(ImportDataType.Int, true, 40));
            ColumnValidList.Add(Col_Color, new ValidColumn(ImportDataType.String, true, 240));
            ColumnValidList.Add(Col_Long, new ValidColumn(ImportDataType.Decimal, true));
            ColumnValidList.Add(Col_Width, new ValidColumn(ImportDataType.Decimal, true));
            ColumnValidList.Add(Col_Area, new ValidColumn(ImportDataType.Decimal, true));
            ColumnValidList.Add(Col_MergeVolumeNo, new ValidColumn(ImportDataType.String, false, ValidMergeVolumeNo));
            ColumnValidList.Add(Col_Remark, new ValidColumn(ImportDataType.String, false, 240));
            return this;
        }

        #endregion
        #endregion
        #region 方法
        /// <summary>
        ///释放资源
        /// </summary>
        public void Dispose()
        {
        }
        /// <summary>
        /// 处理导入数据
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            #region 获取表头信息并保存设计单
            // With no rows there is no table name either, so the header could not be read.
            if (drs.Count() == 0)
            {
                throw new ValidationException("导入模板不符或无数据");
            }
            // Complete is called only at the end. Any exception thrown outside the per-row try
            // (header, sale order or merge-number checks) leaves the scope uncompleted, so the
            // deletion and the design save are not committed.
            using (var t = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // The header is packed into the table name, separated by "$$": part 0 is the
                // contract, part 1 the version and part 3 the design number.
                var HeadData = drs[0].Table.TableName.split("$$").ToArray();
                var contractNo = "";
                if (HeadData.ElementAtOrDefault(0) != null)
                {
                    // Keeps the text before the first "/". When the label is present it drops the
                    // first four characters, which is the length of that label.
                    contractNo = HeadData[0].ToString().split("/")[0].ToString();
                    if (contractNo.Contains("合同号："))
                        contractNo = contractNo.Substring(4);
                }
                if (contractNo.IsNullOrEmpty())
                {
                    throw new ValidationException("合同号不能为空");
                }

                var DesingNo = "";
                if (HeadData.ElementAtOrDefault(3) != null)
                {
                    DesingNo = HeadData[3].ToString();  
                }
                if (DesingNo.IsNullOrWhiteSpace())
                    throw new ValidationException("设计单号不能为空".L10N());
                ProductionDesign pd;
                // "自建" creates a new design whose number comes from the "生产设计" numbering. Any
                // other value must name an existing design.
                if (DesingNo == "自建")
                {
                    pd = new ProductionDesign();
                    pd.DesignNo = AppRuntime.Service.Resolve<CommonController>().GetNo<ProductionDesign>("生产设计");
                }
                else
                {
                    pd = AppRuntime.Service.Resolve<ProductionDesignController>().GetProductionDesignByDesignNo(DesingNo);
                    if (pd == null) throw new ValidationException("找不到对应的设计单号".L10nFormat(DesingNo));
                    // A design that is no longer new is refused before its lines are replaced.
                    if (pd.ProductionDesignState != ProductionDesignState.New) throw new ValidationException("导入失败，单据状态不是新建".L10N());
                }
                // Header values overwrite the design on every import, and the audit state is reset
                // to ToAudit.
                pd.ContractNo = contractNo;
                pd.AuditState = ProductionAuditState.ToAudit;
                pd.DomesticForeignTrade = DomesticForeignTrade.InternalTrade;
                if (HeadData.ElementAtOrDefault(1) != null)
                {
                    // The version label is stripped the same way as the contract label: by
                    // dropping its four characters.
                    if (HeadData[1].ToString().Contains("版本号："))
                    {
                        pd.Version = HeadData[1].ToString().Substring(4);
                    }
                    else
                    {
                        pd.Version = HeadData[1].ToString();
                    }
                }



                // The contract number must match a sale order, and the customer name is copied
                // from it.
                var saleOrder = AppRuntime.Service.Resolve<SaleOrderController>().GetSaleOrder(contractNo);
                if (saleOrder == null) throw new ValidationException("找不到销售订单[{0}]。".L10nFormat(contractNo));
                pd.CustomerShortName = saleOrder.Customer?.Name;
                pd.ProductionDesignState = ProductionDesignState.New;
                // Existing volumes of the design are deleted before the new rows are saved, so an
                // import replaces the lines rather than adding to them.
                DB.Delete<ProductionVolume>().Where(p => p.ProductionDesignId == pd.Id).Execute();
                RepositoryFactory.Save(pd);
                #endregion
                #region 判断列表中的合并卷号各个长度是否一致
                var listInfo = new List<VolumeInfo>();
                // Only rows with a merge number are gathered. The length is converted outside the
                // per-row try, so a non-numeric length in such a row aborts the whole import.
                foreach (var drv in drs)
                {
                    var MergeVolumeNo = drv.Field<string>(ColIndex(Col_MergeVolumeNo));
                    if (MergeVolumeNo != "")
                    {
                        var volumeInfo = new VolumeInfo();
                        volumeInfo.VolumeNo = drv.Field<string>(ColIndex(Col_VolumeNo));
                        volumeInfo.VolumeLong = Convert.ToDecimal(drv.Field<string>(ColIndex(Col_Long)));
                        volumeInfo.MergeVolumeNo = MergeVolumeNo;
                        listInfo.Add(volumeInfo);
                    }
                }

                // Each distinct merge number is checked once. Every "/"-separated piece must equal
                // the volume number of some gathered row, and all rows sharing that merge number
                // must have equal lengths. For example, rows "1-5" and "6-10" that both carry
                // "1-5/6-10" with length 20 pass; a length of 25 on one of them fails.
                var ListMergeVolumeNo = listInfo.Select(p => p.MergeVolumeNo).Distinct().ToList();
                foreach (var MergeVolumeNo in ListMergeVolumeNo)
                {
                    var MergeVolume = MergeVolumeNo.Split('/').ToArray();
                    foreach (var No in MergeVolume)
                    {
                        var info = listInfo.Where(p => p.VolumeNo == No).FirstOrDefault();
                        if (info == null)
                        {
                            throw new ValidationException("找不到卷号段[{0}]。".L10nFormat(No));
                        }
                    }
                    // This match always exists, because the merge number was itself taken from
                    // listInfo.
                    var FristVolumeLong = listInfo.Where(p => p.MergeVolumeNo == MergeVolumeNo).FirstOrDefault().VolumeLong;
                    var NotEQualsInfo = listInfo.Where(p => p.MergeVolumeNo == MergeVolumeNo && p.VolumeLong != FristVolumeLong).FirstOrDefault();
                    if (NotEQualsInfo != null)
                    {
                        throw new ValidationException("合并卷号[{0}]长必须一致。".L10nFormat(MergeVolumeNo));
                    }
                }
                #endregion
                #region 生产明细Excel数据导入
                // Each row runs in its own try. A failing row is not saved and its error text goes
                // to the message column, while the other rows continue and the transaction still
                // commits.
                foreach (var dr in drs)
                {
                    try
                    {
                        var pv = new ProductionVolume();
                        var volumeno = dr.Field<string>(ColIndex(Col_VolumeNo));
                        // Letter-prefixed numbers: "A12-A15" gives prefix "A", start 12 and end
                        // 15; "A7" gives prefix "A" with start and end both 7.
                        if (Regex.IsMatch(volumeno, @"^[a-zA-Z]"))
                        {
                            if (Regex.IsMatch(volumeno, "-"))
                            {
                                var start = Regex.Match(volumeno, @"(\d+)-");
                                var startnum = start.Groups[1].Value;
                                pv.StartBoxNum = Convert.ToDecimal(startnum);
                                var end = Regex.Match(volumeno, @"-[a-zA-Z]*(\d+)");
                                var endnum = end.Groups[1].Value;
                                pv.EndBoxNum = Convert.ToDecimal(endnum);
                            }
                            else
                            {
                                var start = Regex.Match(volumeno, @"(\d+)");
                                var startnum = start.Groups[1].Value;
                                pv.StartBoxNum = Convert.ToDecimal(startnum);
                                pv.EndBoxNum = Convert.ToDecimal(startnum);
                            }
                            var prefix = Regex.Match(volumeno, @"^[a-zA-Z]+");
                            pv.Prefix = prefix.Groups[0].Value;
                        }
                        else
                        {
                            // Plain numbers have no prefix: "12-15" gives 12 to 15, and "7" gives
                            // 7 to 7.
                            pv.Prefix = "";
                            if (Regex.IsMatch(volumeno, "-"))
                            {
                                var start = Regex.Match(volumeno, @"(\d+)-");
                                var startnum = start.Groups[1].Value;
                                pv.StartBoxNum = Convert.ToDecimal(startnum);
                                var end = Regex.Match(volumeno, @"-(\d+)");
                                var endnum = end.Groups[1].Value;
                                pv.EndBoxNum = Convert.ToDecimal(endnum);
                            }
                            else
                            {
                                var numberMatch = Regex.Match(volumeno, @"(\d+)");
                                var startnum = numberMatch.Groups[0].Value;
                                pv.StartBoxNum = Convert.ToDecimal(startnum);
                                pv.EndBoxNum = Convert.ToDecimal(startnum);
                            }

                        }




                        pv.VolumeNo = volumeno;
                        pv.ProductionDesignId = pd.Id;
                        pv.Width = Convert.ToDecimal(dr.Field<string>(ColIndex(Col_Width)));
                        pv.VolumeLong = Convert.ToDecimal(dr.Field<string>(ColIndex(Col_Long)));
                        pv.BoxQty = Convert.ToDecimal(dr.Field<string>(ColIndex(Col_VolumeQty)));
                        var Color = dr.Field<string>(ColIndex(Col_Color));
                        pv.Color = Color;
                        // ColorT removes text in half-width or full-width parentheses, then every
                        // digit, "." and lowercase "m", then spaces. For example, "Green(2m) 3.5m"
                        // becomes "Green".
                        var colorT = Regex.Replace(Color, @"\([^\)]*\)", "");
                        colorT = Regex.Replace(colorT, @"\（[^\）]*\）", "");
                        colorT = Regex.Replace(colorT, @"[\d.m]", "");
                        pv.ColorT = colorT.Replace(" ", "");
                        pv.Area = Convert.ToDecimal(dr.Field<string>(ColIndex(Col_Area)));
                        pv.Remark = dr.Field<string>(ColIndex(Col_Remark));
                        var MergeVolumeNo = dr.Field<string>(ColIndex(Col_MergeVolumeNo));
                        // Only ranged volume numbers have their merge number expanded through
                        // GetMergeVolumeNo; otherwise the cell is stored as typed.
                        if(MergeVolumeNo != ""&&volumeno.IndexOf("-")>=0)
                        {
                            MergeVolumeNo = GetMergeVolumeNo(MergeVolumeNo);
                        }
                        pv.MergeVolumeNo = MergeVolumeNo;

                        #region 只导入明细
                        // The production fields start as copies of the imported values.
                        pv.ProductionVolumeLong = pv.VolumeLong + pv.SingleCost;
                        pv.ProductionWidth = pv.Width;
                        pv.ProductionVolumeQty = pv.BoxQty;
                        pv.ProductionVolumeNo = pv.VolumeNo;
                        #endregion
                        RepositoryFactory.Save(pv);
                    }
                    catch (Exception ex)
                    {
                        // A direct data connection reports the outer message. Otherwise the inner
                        // exception's message is used when there is one.
                        var exInfo = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException?.Message ?? ex.Message);
                        dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + exInfo;
                    }

                }
                #endregion
                #region 更新设计单同步状态
                if (pd.ProductionDesignState == ProductionDesignState.New)
                {
                    pd.SyncState = "导入成功";
                }
                else
                {
                    pd.SyncState = "导入失败，单据状态不是新建";
                }
                #endregion
                // The design is saved a second time to store its sync state before the transaction
                // commits.
                RepositoryFactory.Save(pd);
                t.Complete();
            }
        }
        #region 卷径
        private bool VaildDiameter(object obj, out string messageTip, DataRow dr)
        {
            var valid = true;
            messageTip = string.Empty;
            List < string > symbollist = new List<string>(){ "=", "!=", "<", "<=", ">", ">="};
            var diameter = obj.ToString();
            var pattern = @"\D+";
            var matches = Regex.Matches(diameter, pattern);
            var symbol = matches.Count > 0 ? matches[0].Value.ToString() : "";
            if (symbol.IsNotEmpty())
            {
                var issymbol = symbollist.Contains(diameter);
                if (issymbol)
                {
                    messageTip = "该字符【{0}】不是比较符号".L10nFormat(symbol);
                }
            }
            
            else 
            {
                var digitPattern = @"\d+";  
                if(Regex.Match(diameter, digitPattern).Success)
                {
                    messageTip = "需输入数值".L10nFormat();
                }
            }
            messageTip = "需输入数值".L10nFormat();
            return valid;
        }


        #endregion
        /// <summary>
        /// Accepts only ASCII letters, digits, "/" and "-", with at least one character. For
        /// example, "1-5/6-10" passes and "1-5,6-10" fails with the tip message.
        /// </summary>
        private bool ValidMergeVolumeNo(object obj, out string messageTip, DataRow dr)
        {
            var MergeVolumeNo = obj.ToString();
            string pattern = @"^[a-zA-Z0-9/-]+$";
            bool isMatch = Regex.IsMatch(MergeVolumeNo, pattern);
            messageTip = "";
            if(!isMatch)
                messageTip = "合并卷号不满足导入规则".L10N();
            return isMatch;
        }

        private bool ValidContractLineNo(object obj, out string messageTip, DataRow dr)
        {
            var ContractLineNo = obj.ToString();
            string pattern = @"^[0-9/]+$";
            bool isMatch = Regex.IsMatch(ContractLineNo, pattern);
            messageTip = "";
            if (!isMatch)
                messageTip = "合同行号不满足导入规则".L10N();
            return isMatch;
        }

        /// <summary>
        /// 根据列名获取索引
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            // Returns -1 when the name is not in the list.
            return columnNameList.IndexOf(columnName);
        }

        private List<string> columnNameList = new List<string>() { "卷号", "卷数", "颜色", "长", "宽", "面积","合并卷号", "备注" };
        #endregion

        /// <summary>
        /// Splits on "/". Each piece must be an optional letter prefix, a number, "-" and a number;
        /// it is expanded to one name per value, and the names are paired by position. For example,
        /// "A1-3/B1-3" gives "A1/B1、A2/B2、A3/B3". A piece like "A1-A3" does not match and throws,
        /// which the row loop records. When the ranges differ in length, nothing is paired and ""
        /// is returned.
        /// </summary>
        private string GetMergeVolumeNo(string MergeVolume)
        {
            var MergeVolumeNo = MergeVolume.Split('/').ToArray();
            List<string> mergedGroups = new List<string>();
            List<List<string>> segments = new List<List<string>>();
            foreach (var segment in MergeVolumeNo)
            {
                var matches = Regex.Match(segment, @"^([A-Za-z]*)(\d+)-(\d+)$");
                if (matches.Success)
                {
                    string prefix = matches.Groups[1].Value;
                    int start = int.Parse(matches.Groups[2].Value);
                    int end = int.Parse(matches.Groups[3].Value);

                    List<string> seg = new List<string>();
                    // When start is greater than end, this range yields no names.
                    for (int i = start; i <= end; i++)
                    {
                        seg.Add($"{prefix}{i}");
                    }
                    segments.Add(seg);
                }
                else
                {
                    throw new ValidationException("解析合并卷号端失败".L10N());
                }
            }
            if(segments.Count>0&&segments.TrueForAll(s => s.Count == segments[0].Count))
            {
                for (int i = 0; i < segments[0].Count; i++)
                {
                    List<string> mergedGroup = new List<string>();
                    foreach (var seg in segments)
                    {
                        mergedGroup.Add(seg[i]);
                    }
                    mergedGroups.Add(string.Join("/", mergedGroup));
                }
            }
            var MergeVolumeNoString = "";
            foreach(var mergedGroupText in mergedGroups)
            {
                MergeVolumeNoString += mergedGroupText + "、";
            }
            // Removes the separator left after the last group.
            var MergeVolumeNoStrings = MergeVolumeNoString.TrimEnd('、');
            return MergeVolumeNoStrings;
        }
        [Serializable]
        public class VolumeInfo
        {
            public string VolumeNo { get; set; }
            public decimal VolumeLong { get; set; }
            public string MergeVolumeNo { get; set; }
        }
    }
}
