/*
 * Connects to the external SPC source databases described by Database entities and reads schema
 * and data from them. CreateDbAccesser registers one named connection per Database id, decrypting
 * the stored password with the configured spc.key. It reuses that registration until any
 * connection detail changes, and every query method goes through it. Oracle, SQLServer and MySql
 * are handled. The queries list views whose names start with VM_SPC_, read column metadata with
 * zero-row selects, run arbitrary SQL, and check that a view and its columns exist. Encrypt
 * produces the password form that CreateDbAccesser later decrypts, and SpcColumn and SpcView carry
 * names back to callers.
 */
using CYVIVO;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CYVIVO.SPC.DataBases
{
    public class DataBaseController : DomainController
    {
        /// <summary>
        /// The same initialization vector is passed to both Encrypt and Decrypt, so passwords
        /// stored earlier decrypt only while it stays unchanged.
        /// </summary>
        private string IV { get; set; } = "5EBDFB902CDA436E";

        /// <summary>
        /// Static cache of the configured key: the first non-blank value read is kept for the life
        /// of the process, while a blank value is read from config again on every access.
        /// </summary>
        private static string spcKey = "";

        /// <summary>
        /// Static maps shared by every controller instance and keyed by connection name. One
        /// records whether the name is registered, the other records the connection details it was
        /// registered with.
        /// </summary>
        private static Dictionary<string, bool> SpcConnCreated = new Dictionary<string, bool>();

        private static Dictionary<string, string> SpcConnSignature = new Dictionary<string, string>();

        /// <summary>
        /// SPC加密key
        /// </summary>
        private static string SpcKey
        {
            get
            {
                // If the config has no spc.key, the getter returns it blank and the callers throw
                // a validation error.
                if (spcKey.IsNullOrWhiteSpace())
                    spcKey = AppRuntime.Config.Get("spc.key");
                return spcKey;
            }
        }

        public virtual string Encrypt(string source)
        {
            var key = SpcKey;
            if (key.IsNullOrWhiteSpace())
                throw new ValidationException("请配置spc.key。".L10N());

            // Bytes are taken with the ASCII encoding, so any non-ASCII character is encoded as
            // '?'; CreateDbAccesser decodes the decrypted bytes the same way.
            var binSource = Encoding.ASCII.GetBytes(source);

            var sign = CryptographyHelper.Encrypt(binSource, key, IV);
            return sign;
        }

        /// <summary>
        /// 根据配置建立连接
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        private IDbAccesser CreateDbAccesser(Database db)
        {
            // The name depends only on the Database Id, so two Database rows never share a
            // registration.
            var connName = $"SpcDataConnection_{db.Id}";
            var signature = $"{db.DatabaseType}|{db.Host}|{db.Port}|{db.Instance}|{db.UserName}|{db.Password}";
            // Re-registers when the name is unknown, flagged false, has no stored signature, or
            // the signature differs. For example, editing only the Port changes the signature, so
            // the next call decrypts again and overwrites the setting under the same name.
            if (!SpcConnCreated.ContainsKey(connName) || !SpcConnCreated[connName]
                || !SpcConnSignature.TryGetValue(connName, out var cachedSignature) || cachedSignature != signature)
            {
                var key = SpcKey;
                if (key.IsNullOrWhiteSpace())
                    throw new ValidationException("请配置spc.key。".L10N());
                // The stored password is decrypted only here, and only when a registration has to
                // be built.
                string pwd = Encoding.ASCII.GetString(CryptographyHelper.Decrypt(db.Password, key, IV));

                InitDbConnection(db, connName, pwd);
                // Signature and flag are written only after InitDbConnection returns, so a failure
                // to decrypt or register leaves the name unregistered and the next call tries
                // again.
                SpcConnSignature[connName] = signature;
                if (!SpcConnCreated.ContainsKey(connName))
                    SpcConnCreated.Add(connName, true);
                else
                    SpcConnCreated[connName] = true;
            }
            // Callers wrap the returned accesser in using, so it is disposed after each operation
            // while the registration stays in place.
            return DbAccesserFactory.Create(connName);
        }

        private void InitDbConnection(Database db, string connName, string pwd)
        {
            if (db.DatabaseType == "Oracle")
            {
                string connString = $"Data Source=(DESCRIPTION =(ADDRESS = (PROTOCOL = TCP)(HOST = {db.Host})(PORT = {db.Port}))(CONNECT_DATA =(SERVER = DEDICATED)(SERVICE_NAME = {db.Instance})));User Id={db.UserName};Password={pwd};";

                DbSetting.SetSetting(connName, connString, "Oracle.ManagedDataAccess.Client");
            }
            else if (db.DatabaseType == "SQLServer")
            {
                // SQLServer uses Host alone as the data source and ignores Port. Any database type
                // not handled here registers no setting.
                string connString = "Data Source = " + db.Host + "; User id = " + db.UserName + "; Password = " + pwd + "; Initial Catalog = " + db.Instance + "; Encrypt = True; TrustServerCertificate = True; ";
                
                DbSetting.SetSetting(connName, connString, "SqlServer");
            }
            else if (db.DatabaseType == "MySql")
            {
                string connString = $"Server={db.Host};Port={db.Port};Database={db.Instance};User={db.UserName};Password={pwd};";

                DbSetting.SetSetting(connName, connString, "MySql.Data");
            }
        }

        /// <summary>
        /// 校验对象名，防止拼接SQL注入
        /// </summary>
        /// <param name="name">表名或列名</param>
        private static void CheckIdentifier(string name)
        {
            // Null or whitespace passes unchecked. For example, dbo.VM_SPC_A passes, while a name
            // containing a space or a semicolon throws.
            if (!name.IsNullOrWhiteSpace() && !Regex.IsMatch(name, @"^[\w$#.\[\]""`]+$"))
                throw new ValidationException("无效的对象名：{0}".L10nFormat(name));
        }

        public virtual EntityList<SpcView> GetTables(Database database)
        {
            var tables = new EntityList<SpcView>();
            // A null database yields an empty list without opening a connection.
            if (database is not null)
            {
                using (IDbAccesser dbAccesser = CreateDbAccesser(database))
                {
                    string sql = string.Empty;
                    // Only views whose names start with VM_SPC_ are listed: Oracle reads
                    // user_views, and SQLServer and MySql read INFORMATION_SCHEMA.VIEWS.
                    if (database.DatabaseType == "Oracle")
                        sql = "select view_name from user_views where view_name like 'VM_SPC_%' order by view_name";
                    else if (database.DatabaseType == "SQLServer" || database.DatabaseType == "MySql")
                        sql = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_NAME like 'VM_SPC_%' order by TABLE_NAME";
                    else
                        throw new ValidationException("暂不支持{0}类型数据库".L10nFormat(database.DatabaseType));
                    var dt = dbAccesser.ExecuteDataTable(sql);
                    for (int i = 0; i < dt.Rows.Count; i++)
                        tables.Add(new SpcView { Name = dt.Rows[i][0].ToString() });
                }
            }
            return tables;
        }

        public virtual EntityList<SpcColumn> GetColumns(Database database, string table)
        {
            var columns = new EntityList<SpcColumn>();
            if (database is not null)
            {
                CheckIdentifier(table);
                // "where 1=2" returns no rows but still carries the full column schema, so only
                // metadata is read.
                string sql = "select * from " + table + " where 1=2";
                using (IDbAccesser dbAccesser = CreateDbAccesser(database))
                {
                    var dt = dbAccesser.ExecuteDataTable(sql);
                    foreach (DataColumn column in dt.Columns)
                        columns.Add(new SpcColumn { Name = column.ColumnName, DataType = column.DataType.ToString() });
                }
            }
            return columns;
        }
        
        /// <summary>
        /// The SQL runs exactly as passed in; the CPK report controller builds it, including the
        /// table name and filter values.
        /// </summary>
        public virtual DataTable QueryData(string strSQL, Database database)
        {
            using (IDbAccesser dbAccesser = CreateDbAccesser(database))
            {
                var ds = dbAccesser.ExecuteDataTable(strSQL);
                return ds;
            }
        }
        
        /// <summary>
        /// 获取数据列的数据类型
        /// </summary>
        /// <param name="database">源库</param>
        /// <param name="table">表名</param>
        /// <param name="columnName">列名</param>
        /// <returns>列类型：decimal,DateTime，string</returns>
        public virtual Type GetColumnsDataType(Database database, string table, string columnName)
        {
            if (database is null)
                throw new ArgumentNullException("database");

            CheckIdentifier(table);
            CheckIdentifier(columnName);
            // Returns the CLR type the provider maps to the column, read from the schema of a
            // zero-row select.
            string strSQL = "select " + columnName + " from " + table + " where 1=2";
            using (IDbAccesser dbAccesser = CreateDbAccesser(database))
            {
                DataTable dt = dbAccesser.ExecuteDataTable(strSQL);
                DataColumn column = dt.Columns[0];
                return column.DataType;
            }
        }

        /// <summary>
        /// 验证目标库的视图字段存在，同时获取的该字段的类型
        /// </summary>
        /// <param name="database">目标库</param>
        /// <param name="viewName">视图名</param>
        /// <param name="columnNames">字段名</param>
        /// <param name="definationCode">管控计划编码</param>
        /// <returns>字段类型集合</returns>
        public virtual List<DataColumn> ValidateDatabaseColumns(Database database, string viewName, IEnumerable<string> columnNames, string definationCode)
        {
            if (database is null)
                throw new ArgumentNullException(nameof(database));

            var result = new List<DataColumn>();            
            using (IDbAccesser accesser = CreateDbAccesser(database))
            {
                string strSql = string.Empty;
                IDbDataParameter param = null;
                // The view name is checked through a bound parameter, using :ViewName for Oracle
                // and @ViewName for SQLServer and MySql.
                if (database.DatabaseType == "Oracle")
                {
                    strSql = "select view_name from user_views where view_name=:ViewName";
                    param = accesser.ParameterFactory.CreateParameter(":ViewName", viewName);
                }
                else if (database.DatabaseType == "SQLServer" || database.DatabaseType == "MySql")
                {
                    strSql = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_NAME=@ViewName";
                    param = accesser.ParameterFactory.CreateParameter("@ViewName", viewName);
                }                
                var dt = accesser.ExecuteDataTable(strSql, CommandType.Text, param);
                if (dt.Rows.Count == 0)
                    throw new ValidationException("控制图定义{0}的数据库{1}中，视图{2}不存在".L10nFormat(definationCode, database.Instance, viewName));

                // The name is put into this select only after it matched a row in the view catalog
                // above.
                strSql = "select * from " + viewName+ " where 1=2";
                dt = accesser.ExecuteDataTable(strSql);

                var noExistColumns = new List<string>();
                // Every missing column is collected before throwing, so one error lists all of
                // them, joined with 、. Columns that are found are returned in the order of
                // columnNames.
                foreach (var name in columnNames)
                {
                    if (!dt.Columns.Contains(name))
                        noExistColumns.Add(name);
                    else
                        result.Add(dt.Columns[name]);                    
                }
                    

                if (noExistColumns.Count > 0)
                    throw new ValidationException("控制图定义{0}的数据库{1}中，视图{2}的列{3}不存在".L10nFormat(definationCode, database.Instance, viewName, string.Join("、", noExistColumns)));

                return result;
            }
        }
    }

    /// <summary>
    /// A view model that carries one source column's name and its data type name, as returned by
    /// GetColumns.
    /// </summary>
    [RootEntity]
    [Label("字段栏位")]
    [Serializable]
    public class SpcColumn : ViewModel
	{
		[Label("栏位名称")]
		public static readonly Property<string> NameProperty = P<SpcColumn>.Register(e => e.Name);
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}
        
        //数据类型
        [Label("数据类型")]
        public static readonly Property<string> DataTypeProperty = P<SpcColumn>.Register(e => e.DataType);
        public string DataType
        {
            get { return GetProperty(DataTypeProperty); }
            set { SetProperty(DataTypeProperty, value); }
        }
	}

    /// <summary>
    /// A data entity holding one view name from GetTables, displayed by its Name.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("视图")]
    [DisplayMember("Name")]
    public class SpcView : DataEntity
	{
        [Label("视图名")]
        public static readonly Property<string> NameProperty = P<SpcView>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }
}
