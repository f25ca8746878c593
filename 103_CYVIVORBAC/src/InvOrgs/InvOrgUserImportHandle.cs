/*
 * Imports user-to-inventory-organization links from a two-column table, user code first and
 * organization code second, through the IBusinessImport contract. CreaetColumnValid registers one
 * validator per column. Each validator appends a message to the row's message column when the row
 * fails, and it fills a cache as a side effect. ProcessBusinessDataHandle then builds one
 * UserInInvOrg per row purely from those caches, so validation must run over the same rows first.
 * Dispose clears both caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Services;
using CYVIVO.Rbac.Users;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.Rbac;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Mda;

namespace CYVIVO.Rbac.InvOrgs
{
    [Service(ServiceLifeStyle = ServiceLifeStyle.Transient, FallbackType = typeof(InvOrgUserImportHandle))]
    public  class InvOrgUserImportHandle:IDisposable,IBusinessImport
    {
        #region Override 数据导入 接口的实现
        /// <summary>
        /// 设置需要导入的列名
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>()
        {
          "用户编码","库存组织编码"
        };

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Holds organizations by numeric code; ValidInvOrgCode fills it and
        /// ProcessBusinessDataHandle reads it.
        /// </summary>
        private Dictionary<int, InvOrg> dicInvOrg { get; set; }
        /// <summary>
        /// Holds users keyed by "orgCode-userCode", so the same user can appear once per
        /// organization.
        /// </summary>
        private Dictionary<string, User> dicUser { get; set; }

        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // Column order matters because the validators read dr[0] and dr[1] directly: the user
            // code must stay first and the organization code second.
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.String, true, VaildUserCode, true));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.None, true, ValidInvOrgCode, true));
            return this;
        }

        /// <summary>
        /// Returns true when the organization code is usable, and false after writing the reason
        /// into the row's message column.
        /// </summary>
        private bool ValidInvOrgCode(object obj, out string messageTip,DataRow dr)
        {
            bool IsErrorRow = true;
            if (dicInvOrg == null)
                dicInvOrg = new Dictionary<int, InvOrg>();

            int iInvOrgCode = 0;
            // A failed parse leaves 0, so text such as "abc" meets the same rejection as "0" or
            // "-3".
            int.TryParse(obj.ToString(), out iInvOrgCode);
            string userCode= dr[0].ToString();
            messageTip = string.Empty;
            if (iInvOrgCode <= 0)
            {
                messageTip = "为非法字符，必须是大于0的正整数".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                IsErrorRow = false;
            }
            else
            {
                #region 缓存的验证
                // Each distinct code reaches InvOrgController only once; later rows with the same
                // code reuse the cached organization.
                if (!dicInvOrg.ContainsKey(iInvOrgCode))
                {
                    InvOrg invOrg = AppRuntime.Service.Resolve<InvOrgController>().GetByCode(iInvOrgCode);
                    if (invOrg == null)
                    {
                        messageTip = "不存在于系统".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        IsErrorRow = false;
                        return IsErrorRow;
                    }
                    dicInvOrg.Add(iInvOrgCode, invOrg);
                }

                    //这是为了消除xml合并导致数据有问题才判断的
                    var userInIinvOrg = AppRuntime.Service.Resolve<InvOrgController>().GetInOrgUser(userCode, iInvOrgCode);
                    if (userInIinvOrg != null)
                    {
                        messageTip = "下已存在此用户，不允许重复导入".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        IsErrorRow = false;
                        return IsErrorRow;
                    }
                #endregion
            }
            return IsErrorRow;
        }

        /// <summary>
        /// Returns true for the first row with a given organization and user pair whose user
        /// exists. A repeat of that pair in the same import is rejected, and an unknown user is
        /// rejected without being cached.
        /// </summary>
        private bool VaildUserCode(object obj, out string messageTip,DataRow dr)
        {
            bool IsErrorRow = true;
            if (dicUser == null)
                dicUser = new Dictionary<string, User>();

            var userCode = obj.ToString();
            messageTip = string.Empty;
            int invOrgCode = 0;
            // The organization column is read here so the cache key is built per organization; for
            // example, user U01 in organization 2 gives the key "2-U01". An unparsable code gives
            // a key that starts with 0.
            int.TryParse(dr[1].ToString(),out invOrgCode);
            //每一行的唯一性
            string key = invOrgCode + "-" + userCode;

            #region 缓存的验证
            if (!dicUser.ContainsKey(key))
            {
                User user = AppRuntime.Service.Resolve<UserController>().GetUserByCode(userCode);
                if (user == null)
                {
                    messageTip = "不存在于系统".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    IsErrorRow = false;
                    return IsErrorRow;
                }
                dicUser.Add(key, user);
            }
            else
            {
                messageTip = "重复，已存在用户编码".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                IsErrorRow = false;

            }
            #endregion



            return IsErrorRow;
        }

        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // The message is appended rather than replaced, so a row that fails both columns keeps
            // both messages; a null cell counts as empty.
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }


        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Length == 0)
            {
                return;
            }

            // Both fields are read as strings by position from ColIndex, so both columns must be
            // string-typed in the DataTable.
            var list = drs.Select(g => new
            {
                UserCode = g.Field<string>(this.ColIndex("用户编码")),
                InvOrgCode = g.Field<string>(this.ColIndex("库存组织编码")),
                _Drs = g
            }); ;
            foreach (var item in list)
            {
                UserInInvOrg userInInvOrg = new UserInInvOrg()
                {
                    InvOrgId = dicInvOrg[Convert.ToInt32(item.InvOrgCode)].Id,
                    
                };
                // Rebuilds the same "orgCode-userCode" key that VaildUserCode cached. The row must
                // have passed both validators, or the dictionary lookups here throw.
                var key = Convert.ToInt32(item.InvOrgCode) + "-" + item.UserCode;
                userInInvOrg.UserId = dicUser[key].Id;
                RepositoryFactory.Save(userInInvOrg);
            }

        }

        #region Override   接口的实现
        /// <summary>
        /// 设置列名
        /// </summary>
        /// <returns></returns>
        protected virtual int ColIndex(string columnName)
        {
            // Returns the column's position in ColumnNameList, or -1 for a name that is not
            // listed.
            return ColumnNameList.IndexOf(columnName);
        }

        #endregion

        /// <summary>
        /// Dropping both caches lets the instance release the cached users and organizations once
        /// the import ends.
        /// </summary>
        public void Dispose()
        {
            if (dicInvOrg != null)
            {
                dicInvOrg.Clear();
                dicInvOrg = null;
            }
            if (dicUser != null)
            {
                dicUser.Clear();
                dicUser = null;
            }
        }
    }
    #endregion
}
