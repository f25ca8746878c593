/*
 * Imports roles from data rows. The column list and per-column checks describe the expected import
 * table, and the code check rejects any code repeated within one import. The row handler creates
 * or updates one role per row and saves each role on its own. The service is registered as
 * transient, so each import gets a fresh handler with no codes seen yet; Dispose drops the lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.Rbac.Roles
{
    [Service(FallbackType = typeof(RoleImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class RoleImportHandle : IDisposable, IBusinessImport
    {
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        /// <summary>
        /// Localized header names of the four columns; CreaetColumnValid keys its checks by the
        /// same localized strings.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>()
            {
                "编码".L10N(),
                "名称".L10N(),
                "描述".L10N(),
                "是否管理员".L10N()
            };

        /// <summary>
        /// Builds a fresh check map on each call and returns this so the call can be chained. Only
        /// the code column gets the extra custom check, CodeValidation.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>()
                {
                    { "编码".L10N(), new ValidColumn(ImportDataType.String, true, CodeValidation,true) },
                    { "名称".L10N(), new ValidColumn(ImportDataType.String, true,true) },
                    { "描述".L10N(), new ValidColumn(ImportDataType.String, false, 200,true) },
                    { "是否管理员".L10N(), new ValidColumn(ImportDataType.Bool, false,2,true)}
                };
            return this;
        }

        /// <summary>
        /// Codes seen so far by this handler. The list is created on first use and kept across
        /// rows, so it spans a whole import.
        /// </summary>
        private List<string> _processedCodes = null;

        private bool CodeValidation(object obj, out string messageTip, DataRow dr)
        {
            if (_processedCodes == null)
            {
                _processedCodes = new List<string>();
            }

            var code = obj.ToString();
            // Uses plain List.Contains, so the match is case-sensitive. Rows with codes A, B, A
            // pass, pass, then fail on the third row with a message naming A.
            if (_processedCodes.Contains(code))
            {
                messageTip = "编码【{0}】已存在".L10N().FormatArgs(code);
                return false;
            }
            else
            {
                _processedCodes.Add(code);
                messageTip = string.Empty;
                return true;
            }
        }


        private List<string> _processedNames = null;

        /// <summary>
        /// 名称重复性验证
        /// </summary>
        private bool ItemNameValidation(object obj, out string messageTip, DataRow dr)
        {
            if (_processedNames == null)
            {
                _processedNames = new List<string>();
            }

            var name = obj.ToString();
            if (_processedNames.Contains(name))
            {
                messageTip = "名称【{0}】已存在".L10N().FormatArgs(name);
                return false;
            }
            else
            {
                _processedNames.Add(name);
                messageTip = string.Empty;
                return true;
            }
        }


        public void Dispose()
        {
            if (_processedCodes != null)
            {
                _processedCodes = null;
            }

            if (_processedNames != null)
            {
                _processedNames = null;
            }


        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // All codes are gathered first so that existing roles can be loaded in one controller
            // call instead of one call per row.
            var codes = drs.AsEnumerable().Select(p => p["编码"].ToString()).ToArray();
            // Keyed by code; rows whose code is not found here become new roles below.
            var itemsDict = AppRuntime.Service.Resolve<RoleController>().GetRoleList(codes).ToDictionary(p => p.Code, p => p);

            // Shared across the lambda's iterations. Each row assigns both before using them.
            string roleCode = string.Empty;
            Role role = null;

            drs.ForEach(p =>
            {
                try
                {
                    roleCode = p["编码"].ToString();

                    if (itemsDict.Keys.Contains(roleCode))
                    {
                        role = itemsDict[roleCode];
                    }
                    else
                    {
                        role = new Role();
                        role.Code = roleCode;
                        // Adding the new role to the map lets a later row with the same code
                        // update this object instead of creating a second role.
                        itemsDict.Add(roleCode, role);
                    }

                    role.Name = p["名称"].ToString();
                    role.Description = p["描述"].ToString();
                    // Only "是", the yes that the column's check accepts, sets the admin flag; every
                    // other value, empty included, clears it.
                    role.IsAdmin = p["是否管理员"].ToString() == "是";

                    // One save per row, done as soon as that row's values are set.
                    RepositoryFactory.Save(role);


                }
                catch (Exception ex)
                {
                    // A failure is written to that row's message column, and the loop moves on to
                    // the next row.
                    p[ImportDataHandle.MessageColumnName] = ex.Message;
                }
            });
        }
    }
}
