/*
 * Imports catalogs from DataRows in four columns: group code, code, name and description.
 * CreaetColumnValid registers a validator for each column, and the two custom ones fill per-import
 * caches. VaildCataCode checks that the group exists and stores it in dicCatalogType. VaildCode
 * rejects codes already in the database or repeated within the import. ProcessBusinessDataHandle
 * then reads dicCatalogType to set each new Catalog's type id and batch inserts the rows, so
 * validation must run before processing. Dispose clears both caches.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.Common.Catalogs
{
    [Service(FallbackType = typeof(ImportCatalogHandle), ServiceLifeStyle = ServiceLifeStyle.Scoped)]
    public class ImportCatalogHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Catalog types by group code, filled during validation and read when building the Catalog
        /// entities.
        /// </summary>
        Dictionary<string, CatalogType> dicCatalogType;
        /// <summary>
        /// Keys of the form "groupCode-code" for every code accepted so far in this import.
        /// </summary>
        Dictionary<string, string> dicCatalog;


        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        /// <summary>
        /// Order matters: ColIndex and VaildCode read row cells by position in this list.
        /// </summary>
        public List<string> ColumnNameList { get; set; } =new List<string>() { "快码组编码", "编码", "名称", "描述" };
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // The first two columns use the custom validators below; the last two use the built-in
            // string validation.
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType._Custom, true, this.VaildCataCode, true));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType._Custom, true, this.VaildCode, true));
            ColumnValidList.Add(ColumnNameList[2], new ValidColumn(ImportDataType._String, true, true));
            ColumnValidList.Add(ColumnNameList[3], new ValidColumn(ImportDataType._String, false, true));
            return this;
        }

        public void Dispose()
        {
            if (dicCatalogType != null)
            {
                dicCatalogType.Clear();
                dicCatalogType = null;
            }
            if (dicCatalog!= null)
            {
                dicCatalog.Clear();
                dicCatalog = null;
            }
          
          }
        private bool VaildCataCode(object obj, out string messageTip,DataRow dr)
        {
            bool isValid = true;
            messageTip = string.Empty;
            string groupCode = obj.ToString();
            if (dicCatalogType == null) dicCatalogType = new Dictionary<string, CatalogType>();
            if (groupCode.IsNullOrEmpty())
            {
                messageTip = "快码组编码不能为空;".L10N();
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                isValid = false;
            }
            else
            {
                // Each distinct group code hits the database only once. Codes that are not found
                // are not cached, so every row carrying one is looked up again.
                if (!dicCatalogType.ContainsKey(groupCode))
                {
                    var catalogType = AppRuntime.Service.Resolve<CatalogController>().GetCatalogType(groupCode);
                    if (catalogType == null)
                    {
                        messageTip = "不存在系统中;".L10N();
                        this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        isValid = false;
                        return isValid;
                    }
                    else
                    {
                        dicCatalogType.Add(groupCode, catalogType);
                    }
                }
            }
            return isValid;
        }
        private bool VaildCode(object obj, out string messageTip, DataRow dr)
        {
            bool isValid = true;
            messageTip = string.Empty;
            string code = obj.ToString();
            // Column 0 is the group code column, matching ColumnNameList[0].
            var CataCode=dr[0].ToString();
            if (dicCatalog == null) dicCatalog = new Dictionary<string, string>();
            if (code.IsNullOrEmpty())
            {
                messageTip = "编码不能为空;".L10N();
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                isValid = false;
            }
            else
            {
                // Example: group "COLOR" with code "RED" gives the key "COLOR-RED", so the same
                // code under another group counts as a separate entry.
                var codePar = CataCode+"-"+code;
                if (!dicCatalog.ContainsKey(codePar))
                {
                    var existingCatalog = AppRuntime.Service.Resolve<CatalogController>().GetCatalog(CataCode,code);
                    if (existingCatalog != null)
                    {
                        messageTip = "已存在系统中,不能重复添加;".L10N();
                        this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        isValid = false;
                        return isValid;
                    }
                    else
                    {
                        dicCatalog.Add(codePar,code);
                    }
                }
                else
                {
                    messageTip = "编码已存在,不能重复添加;".L10N();
                    this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    isValid = false;
                    return isValid;
                }
            }
            return isValid;
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Length == 0)
                return;
            // Cells are read by the column positions in ColumnNameList.
            var importRows= drs.Select(g => new
            {
                CataCode=g.Field<string>(ColIndex("快码组编码")),
                Code=g.Field<string>(ColIndex("编码")),
                Name = g.Field<string>(ColIndex("名称")),
                Desc =g.Field<string>(ColIndex("描述")),
                dr=g
            });
            var catalogs = new EntityList<Catalog>();
            foreach (var parameter in importRows)
            {
                catalogs.Add(new Catalog() { 
                    CatalogTypeId=dicCatalogType[parameter.CataCode]?.Id,
                    Code=parameter.Code,
                    Name=parameter.Name,
                    Description=parameter.Desc
                });
            }
            // All rows are written in a single batch insert.
            RepositoryFactory.BatchInsert(catalogs);
        }

        private int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }

        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Messages are appended to the cell's existing text, so several errors on one row
            // accumulate, and an empty or DBNull cell ends up holding just this message.
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }
    }
}
