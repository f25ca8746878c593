/*
 * Builds one cached description per entity type of the MySQL table that entity maps to, and uses
 * it to write SQL for FROM sources, CREATE TABLE and schema upgrades. For resolves an EntityMeta
 * into a DbTable. The constructor turns mapped properties into DbColumn objects, adds IS_PHANTOM
 * and INV_ORG_ID when the entity enables them, then turns wide VARCHARs into TEXT until the
 * estimated row size fits. EnsureCreated compares these columns with a DbSchema snapshot read from
 * information_schema and creates the table, missing columns and named indexes. It records each
 * change in that snapshot, so several tables can be upgraded from one read. GetSource and
 * GetViewColumns turn view mappings into FROM clauses and cache view column names per connection
 * string.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Data;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.Domain.ORM
{
    /// <summary>
    /// 列的用途
    /// </summary>
    public enum DbColumnKind
    {
        /// <summary>映射自托管属性</summary>
        Property,
        /// <summary>伪删除标记 IS_PHANTOM</summary>
        Phantom,
        /// <summary>库存组织 INV_ORG_ID</summary>
        InvOrg,
    }

    /// <summary>
    /// 数据表的一列
    /// </summary>
    public class DbColumn
    {
        public DbTable Table { get; internal set; }
        public string Name { get; internal set; }
        public string SqlType { get; internal set; }
        public bool IsPrimaryKey { get; internal set; }
        public bool IsIdentity { get; internal set; }
        /// <summary>
        /// Set from the column's index flag, or for reference-Id properties unless their foreign
        /// key is ignored; EnsureCreated builds a single-column index for it unless it is the
        /// primary key.
        /// </summary>
        public bool HasIndex { get; internal set; }
        public bool NoUpdate { get; internal set; }
        /// <summary>插入行时不写这一列</summary>
        public bool NoInsert { get; internal set; }
        /// <summary>写这一列时用数据库的当前时间（NOW()）</summary>
        public bool UseDbTime { get; internal set; }
        /// <summary>
        /// Property for mapped columns; Phantom and InvOrg tag the IS_PHANTOM and INV_ORG_ID
        /// columns when the entity enables those features, even when a property already maps that
        /// column.
        /// </summary>
        public DbColumnKind Kind { get; internal set; }
        /// <summary>
        /// When two properties share one column, this holds the property the constructor kept,
        /// which is a non-extension property over an extension one.
        /// </summary>
        public EntityPropertyMeta PropertyMeta { get; internal set; }
        public IManagedProperty Property => this.PropertyMeta?.ManagedProperty;
        /// <summary>
        /// For the Id column this is the entity's key type from PropertyKinds.KeyType, not the
        /// property's declared type; added columns use bool or int?.
        /// </summary>
        public Type ClrType { get; internal set; }
        public override string ToString() => this.Table.Name + "." + this.Name;
    }

    /// <summary>
    /// 实体映射的数据表：列、主键，以及建表语句
    /// </summary>
    public class DbTable
    {
        /// <summary>
        /// Process-wide cache keyed by entity type; only types that have a table mapping are stored
        /// in it.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, DbTable> _tables = new ConcurrentDictionary<Type, DbTable>();
        /// <summary>
        /// Maps each mapped property name to its column, including several names that point to one
        /// shared column; the keys match exact case.
        /// </summary>
        private readonly Dictionary<string, DbColumn> _byProperty = new Dictionary<string, DbColumn>();

        /// <summary>
        /// Called only from For. Column order is the order of the mapped properties followed by any
        /// added IS_PHANTOM and INV_ORG_ID, and GetCreateTableSql uses that order.
        /// </summary>
        private DbTable(EntityMeta meta)
        {
            this.Meta = meta;
            this.EntityType = meta.EntityType;
            this.Name = meta.TableMeta.TableName;
            var columns = new List<DbColumn>();
            foreach (var pm in meta.MappedProperties)
            {
                // 两个属性映射到同一列（如企业的 InvOrgId 与库存组织扩展列 INV_ORG_ID）：按任一属性都能查询这一列，列的值取实体自己的属性
                var same = columns.FirstOrDefault(c => string.Equals(c.Name, pm.ColumnMeta.ColumnName, StringComparison.OrdinalIgnoreCase));
                if (same != null)
                {
                    // The only swap is from an extension property to a non-extension one;
                    // otherwise the first property that claimed the column keeps it, along with
                    // its SqlType and flags.
                    if (same.Property != null && same.Property.IsExtension && !pm.ManagedProperty.IsExtension) same.PropertyMeta = pm;
                    _byProperty[pm.Name] = same;
                    continue;
                }
                // The key is recognised only by the exact property name Id.
                var isKey = pm.Name == "Id";
                var col = new DbColumn
                {
                    Table = this,
                    Name = pm.ColumnMeta.ColumnName,
                    PropertyMeta = pm,
                    ClrType = PropertyKinds.ValueType(meta.EntityType, pm.ManagedProperty),
                    IsPrimaryKey = isKey,
                    HasIndex = pm.ColumnMeta.HasIndexFlag || (pm.ManagedProperty is IRefIdProperty && !pm.ColumnMeta.IsIgnoreFK),
                    NoUpdate = pm.ColumnMeta.IsNoUpdate,
                    NoInsert = pm.ColumnMeta.IsNoInsert && !isKey,
                    UseDbTime = pm.ColumnMeta.IsUseDbTime && !isKey,
                    Kind = DbColumnKind.Property,
                };
                // SqlTypeOf needs ClrType, so SqlType is set after the initializer has assigned
                // it.
                col.SqlType = SqlTypeOf(pm, isKey, col.ClrType);
                // Identity only for a key whose type IsIntegerKey accepts, such as int or long;
                // string or Guid keys are not identity.
                col.IsIdentity = isKey && IsIntegerKey(col.ClrType);
                columns.Add(col);
                _byProperty[pm.Name] = col;
            }
            // Added only when no mapped property supplies IS_PHANTOM already; the added column is
            // indexed and defaults to 0.
            if (meta.IsPhantomEnabled && !columns.Any(c => c.Name == "IS_PHANTOM"))
                columns.Add(new DbColumn { Table = this, Name = "IS_PHANTOM", SqlType = "TINYINT(1) NOT NULL DEFAULT 0", ClrType = typeof(bool), Kind = DbColumnKind.Phantom, HasIndex = true });
            var phantom = columns.FirstOrDefault(c => c.Name == "IS_PHANTOM");
            // A mapped IS_PHANTOM column is re-tagged Phantom when the feature is on; with the
            // feature off its kind is left as it was.
            if (phantom != null) phantom.Kind = meta.IsPhantomEnabled ? DbColumnKind.Phantom : phantom.Kind;
            if (meta.IsInvOrgEnabled && !columns.Any(c => c.Name == "INV_ORG_ID"))
                columns.Add(new DbColumn { Table = this, Name = "INV_ORG_ID", SqlType = "INT NULL", ClrType = typeof(int?), Kind = DbColumnKind.InvOrg, HasIndex = true });
            // As with IS_PHANTOM, a property-mapped INV_ORG_ID column is re-tagged InvOrg so both
            // kinds of column are treated alike.
            if (meta.IsInvOrgEnabled)
            {
                var org = columns.FirstOrDefault(c => c.Name == "INV_ORG_ID");
                if (org != null) org.Kind = DbColumnKind.InvOrg;
            }
            // Runs after the extra columns are added, so their sizes count toward the row-size
            // estimate.
            FitRowSize(columns);
            this.Columns = columns;
            // Null when no property is named Id; GetCreateTableSql then leaves out the PRIMARY KEY
            // clause.
            this.PrimaryKey = columns.FirstOrDefault(c => c.IsPrimaryKey);
            // Null whenever the feature is off, even if a property maps a column named IS_PHANTOM;
            // the same holds for InvOrgColumn below.
            this.PhantomColumn = meta.IsPhantomEnabled ? columns.FirstOrDefault(c => c.Name == "IS_PHANTOM") : null;
            this.InvOrgColumn = meta.IsInvOrgEnabled ? columns.FirstOrDefault(c => c.Name == "INV_ORG_ID") : null;
        }

        /// <summary>
        /// 实体类型映射的表；未映射时返回 null
        /// </summary>
        public static DbTable For(Type entityType)
        {
            // Types without a table mapping are not cached, so GetMeta runs again on every call
            // for them. Two threads that miss at once each build an instance, and the later write
            // is kept.
            if (_tables.TryGetValue(entityType, out var t)) return t;
            var meta = EntityConfig.GetMeta(entityType);
            if (meta.TableMeta == null) return null;
            t = new DbTable(meta);
            _tables[entityType] = t;
            return t;
        }

        public EntityMeta Meta { get; }
        public Type EntityType { get; }
        public string Name { get; }

        /// <summary>表名（同 Name）</summary>
        public string TabelName => this.Name;

        /// <summary>表名（同 Name）</summary>
        public string TableName => this.Name;
        public IList<DbColumn> Columns { get; }
        public DbColumn PrimaryKey { get; }
        public DbColumn PhantomColumn { get; }
        public DbColumn InvOrgColumn { get; }
        public bool IsView => this.Meta.TableMeta.IsMappingView;

        /// <summary>
        /// 映射托管属性的列
        /// </summary>
        public DbColumn FindColumn(IManagedProperty property) => property == null ? null : this.FindColumn(property.Name);

        /// <summary>
        /// 按属性名找列
        /// </summary>
        public DbColumn FindColumn(string propertyName)
            => propertyName != null && _byProperty.TryGetValue(propertyName, out var c) ? c : null;

        /// <summary>
        /// 表在 SQL 中的来源：表名或视图子查询
        /// </summary>
        public string GetSource(string alias)
        {
            // Example: a plain table Orders with alias T gives `Orders` T.
            var tm = this.Meta.TableMeta;
            if (!tm.IsMappingView) return Quote(this.Name) + " " + alias;
            var sql = tm.ViewSql;
            // ViewSql takes precedence; when it is null the factory runs on every call, and its
            // result is not cached.
            if (sql == null && tm.ViewQueryFactory != null)
            {
                var q = tm.ViewQueryFactory();
                // A query provider is unwrapped first, so the SqlQuery and IQuery branches below
                // see the actual query object.
                if (q is CYVIVO.Domain.Query.IQueryProvider qp) q = qp.ToQuery();
                if (q is CYVIVO.Domain.Query.SqlQuery sq)
                {
                    // 建在另一视图上的视图：只取内层视图实际提供的列
                    if (sq.Main.Table.IsView) sq.AvailableColumns = sq.Main.Table.GetViewColumns(RepositoryFactory.Find(sq.EntityType).DbSetting);
                    return "(" + sq.ToInlineSql() + ") " + alias;
                }
                if (q is CYVIVO.Domain.Query.IQuery query) return "(" + query.ToSql(out var _) + ") " + alias;
                // Any other object is used through its ToString text; a null factory result leaves
                // sql null, and the table name is used.
                sql = q?.ToString();
            }
            if (string.IsNullOrWhiteSpace(sql)) return Quote(this.Name) + " " + alias;
            sql = sql.Trim();
            // 只是视图名时直接引用
            if (!sql.Any(char.IsWhiteSpace) && !sql.StartsWith("(")) return Quote(sql) + " " + alias;
            // Text already wrapped in parentheses is used as given; anything else, such as a bare
            // SELECT, is wrapped so the alias names a derived table.
            if (sql.StartsWith("(") && sql.EndsWith(")")) return sql + " " + alias;
            return "(" + sql + ") " + alias;
        }

        /// <summary>
        /// Keyed by connection string, so one view reached through different databases can report
        /// different columns.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, HashSet<string>> _viewColumns
            = new System.Collections.Concurrent.ConcurrentDictionary<string, HashSet<string>>();

        /// <summary>
        /// 视图实际提供的列（按连接缓存）；表时为 null
        /// </summary>
        public HashSet<string> GetViewColumns(DbSetting setting)
        {
            if (!this.IsView) return null;
            // GetOrAdd may run the factory more than once under contention. A null result from a
            // failed read is cached too, so that connection string is not queried again.
            return _viewColumns.GetOrAdd(setting.ConnectionString, _ =>
            {
                try
                {
                    using (var db = DbAccesserFactory.Create(setting))
                    {
                        // LIMIT 0 returns the result shape without rows, which is enough to read
                        // the column names; the source is aliased V.
                        var table = db.ExecuteDataTable("SELECT * FROM " + this.GetSource("V") + " LIMIT 0");
                        return new HashSet<string>(table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName), StringComparer.OrdinalIgnoreCase);
                    }
                }
                catch (Exception ex)
                {
                    AppRuntime.Logger.Warn("视图 " + this.EntityType.FullName + " 的列未能读出：" + ex.Message);
                    return null;
                }
            });
        }

        /// <summary>
        /// Wraps the name in backticks and doubles embedded backticks, so a`b becomes `a``b`.
        /// </summary>
        public static string Quote(string name) => "`" + name.Replace("`", "``") + "`";

        /// <summary>
        /// True for int, long, float, double and decimal after unwrapping Nullable; decides both
        /// IsIdentity and whether a key or reference column is typed BIGINT.
        /// </summary>
        private static bool IsIntegerKey(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type == typeof(double) || type == typeof(int) || type == typeof(long) || type == typeof(decimal) || type == typeof(float);
        }

        /// <summary>
        /// Key and reference-Id columns get fixed types first: INT for int, BIGINT for the other
        /// types IsIntegerKey accepts (a double key becomes BIGINT), else VARCHAR(64).
        /// </summary>
        private static string SqlTypeOf(EntityPropertyMeta pm, bool isKey, Type type)
        {
            var under = Nullable.GetUnderlyingType(type) ?? type;
            if (isKey)
            {
                if (under == typeof(int)) return "INT NOT NULL";
                if (IsIntegerKey(under)) return "BIGINT NOT NULL";
                return "VARCHAR(64) NOT NULL";
            }
            if (pm.ManagedProperty is IRefIdProperty)
            {
                if (under == typeof(int)) return "INT NULL";
                if (IsIntegerKey(under)) return "BIGINT NULL";
                return "VARCHAR(64) NULL";
            }
            string sql;
            // Enums are stored as INT, matching ToDbValue, which writes them through
            // Convert.ToInt32.
            if (under.IsEnum || under == typeof(int) || under == typeof(short) || under == typeof(byte) || under == typeof(sbyte) || under == typeof(ushort)) sql = "INT";
            else if (under == typeof(long) || under == typeof(uint) || under == typeof(ulong)) sql = "BIGINT";
            else if (under == typeof(bool)) sql = "TINYINT(1)";
            else if (under == typeof(double)) sql = "DOUBLE";
            else if (under == typeof(float)) sql = "FLOAT";
            else if (under == typeof(decimal)) sql = "DECIMAL(30,10)";
            else if (under == typeof(DateTime) || under == typeof(DateTimeOffset)) sql = "DATETIME(3)";
            else if (under == typeof(TimeSpan)) sql = "TIME(3)";
            else if (under == typeof(Guid)) sql = "CHAR(36)";
            else if (under == typeof(byte[])) sql = "LONGBLOB";
            else if (under == typeof(char)) sql = "CHAR(1)";
            else
            {
                // Strings and any type not listed above land here and are sized by DataTypeLength.
                // Null, negative or over 16000 gives LONGTEXT, 4001 to 16000 gives TEXT, otherwise
                // VARCHAR of at least 1, so 0 gives VARCHAR(1) and 255 gives VARCHAR(255).
                var len = pm.ColumnMeta.DataTypeLength;
                if (len == null || len < 0 || len > 16000) sql = "LONGTEXT";
                else if (len > 4000) sql = "TEXT";
                else sql = "VARCHAR(" + Math.Max(len.Value, 1) + ")";
            }
            // NOT NULL is written only together with a default, and only for a required,
            // non-nullable value type; example: a required bool defaulting to false gives
            // TINYINT(1) NOT NULL DEFAULT 0. Everything else, required strings included, is NULL.
            if (pm.ColumnMeta.IsRequired == true && type.IsValueType && Nullable.GetUnderlyingType(type) == null && pm.ColumnMeta.DefaultValue != null)
                return sql + " NOT NULL DEFAULT " + SqlLiteral(pm.ColumnMeta.DefaultValue);
            return sql + " NULL";
        }

        /// <summary>
        /// Renders a default value as SQL text: bools as 1 or 0, enums as their Int32 value,
        /// strings in single quotes with embedded quotes doubled, and anything else in invariant
        /// culture.
        /// </summary>
        private static string SqlLiteral(object value)
        {
            if (value is bool b) return b ? "1" : "0";
            if (value is Enum) return Convert.ToInt32(value).ToString();
            if (value is string s) return "'" + s.Replace("'", "''") + "'";
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 行大小超过 InnoDB 限制时，把较长的 VARCHAR 列改为 TEXT
        /// </summary>
        private static void FitRowSize(List<DbColumn> columns)
        {
            // Estimated bytes: VARCHAR(n) counts n*4+2 (four bytes per utf8mb4 character), CHAR
            // counts 144 and every other type 16, so VARCHAR(100) counts 402.
            int Size(DbColumn c)
            {
                var t = c.SqlType;
                if (t.StartsWith("VARCHAR(")) return int.Parse(t.Substring(8, t.IndexOf(')') - 8)) * 4 + 2;
                if (t.StartsWith("CHAR(")) return 144;
                return 16;
            }
            // The widest non-key VARCHARs come first, ordered before any change is made. The total
            // is recomputed on each pass; example: four VARCHAR(4000) columns count 64008, so the
            // first becomes TEXT, the total drops to 48022, and the loop stops.
            foreach (var c in columns.Where(c => c.SqlType.StartsWith("VARCHAR(") && !c.IsPrimaryKey).OrderByDescending(Size))
            {
                if (columns.Sum(Size) < 60000) break;
                // Only the type name is replaced; the suffix after the closing parenthesis, such
                // as NULL, is kept.
                c.SqlType = "TEXT" + c.SqlType.Substring(c.SqlType.IndexOf(')') + 1);
            }
        }

        /// <summary>
        /// 建表语句（表已存在时不做什么）
        /// </summary>
        public string GetCreateTableSql()
        {
            // Columns appear in Columns order with their SqlType; secondary indexes are not part
            // of this statement and come from EnsureCreated.
            var sb = new StringBuilder();
            sb.Append("CREATE TABLE IF NOT EXISTS ").Append(Quote(this.Name)).Append(" (");
            sb.Append(string.Join(", ", this.Columns.Select(c => Quote(c.Name) + " " + c.SqlType)));
            if (this.PrimaryKey != null) sb.Append(", PRIMARY KEY (").Append(Quote(this.PrimaryKey.Name)).Append(")");
            sb.Append(") ENGINE=InnoDB DEFAULT CHARSET=utf8mb4");
            return sb.ToString();
        }

        /// <summary>
        /// 使数据库中的表与映射一致：建表，补上缺少的列与索引
        /// </summary>
        public void EnsureCreated(IDbAccesser db) => this.EnsureCreated(db, DbSchema.Read(db));

        /// <summary>
        /// 使数据库中的表与映射一致（schema 为已读出的库结构，会随之更新）
        /// </summary>
        public void EnsureCreated(IDbAccesser db, DbSchema schema)
        {
            // Views are never created or altered.
            if (this.IsView) return;
            if (!schema.Columns.TryGetValue(this.Name, out var existing))
            {
                // After creating the table, the snapshot records every column as present. The loop
                // below then adds nothing, and later tables of the same name sharing this schema
                // see it as existing.
                db.ExecuteNonQuery(this.GetCreateTableSql());
                existing = new HashSet<string>(this.Columns.Select(c => c.Name), StringComparer.OrdinalIgnoreCase);
                schema.Columns[this.Name] = existing;
            }
            // ToList copies the missing columns first, because existing is changed inside the
            // loop.
            foreach (var c in this.Columns.Where(c => !existing.Contains(c.Name)).ToList())
            {
                // Only a VARCHAR that fails with MySQL's row-size message is retried as TEXT; any
                // other error propagates and stops the upgrade. The new SqlType stays on this
                // DbColumn for later SQL.
                try { db.ExecuteNonQuery("ALTER TABLE " + Quote(this.Name) + " ADD COLUMN " + Quote(c.Name) + " " + c.SqlType); }
                catch (Exception ex) when (c.SqlType.StartsWith("VARCHAR(") && ex.Message.StartsWith("Row size too large"))
                {
                    // 多个实体共用的表，补列后行大小超过 InnoDB 限制：这一列改为 TEXT
                    c.SqlType = "TEXT" + c.SqlType.Substring(c.SqlType.IndexOf(')') + 1);
                    db.ExecuteNonQuery("ALTER TABLE " + Quote(this.Name) + " ADD COLUMN " + Quote(c.Name) + " " + c.SqlType);
                }
                existing.Add(c.Name);
            }
            // Indexes are matched by name only, so an existing index whose columns differ is left
            // as it is.
            if (!schema.Indexes.TryGetValue(this.Name, out var indexes))
                schema.Indexes[this.Name] = indexes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var c in this.Columns.Where(c => c.HasIndex && !c.IsPrimaryKey))
            {
                // Example: IX_Orders_CustomerId; names longer than 64 characters are shortened by
                // IndexName.
                var name = IndexName("IX_" + this.Name + "_" + c.Name);
                if (indexes.Contains(name)) continue;
                // A failure is only logged, and the name is still recorded below, so this schema
                // snapshot does not retry it.
                TryCreateIndex(db, name, IndexColumn(c), c.PropertyMeta?.ColumnMeta?.IndexType == CYVIVO.MetaModel.IndexTypeMeta.Unique);
                indexes.Add(name);
            }
            var n = 0;
            foreach (var group in this.Meta.IndexGroups)
            {
                // Group members with no column in this table are dropped, and a group left empty
                // is skipped.
                var cols = group.Select(this.FindColumn).Where(c => c != null).ToList();
                // n counts every group, empty ones included, so the name IX_{table}_G{n} depends
                // only on the group's position in IndexGroups.
                n++;
                if (cols.Count == 0) continue;
                var name = IndexName("IX_" + this.Name + "_G" + n);
                if (indexes.Contains(name)) continue;
                TryCreateIndex(db, name, string.Join(", ", cols.Select(IndexColumn)));
                indexes.Add(name);
            }
            // Unique groups keep a separate counter and the UX_ prefix, so G1 can exist under both
            // prefixes.
            n = 0;
            foreach (var group in this.Meta.UniqueIndexGroups)
            {
                var cols = group.Select(this.FindColumn).Where(c => c != null).ToList();
                n++;
                if (cols.Count == 0) continue;
                var name = IndexName("UX_" + this.Name + "_G" + n);
                if (indexes.Contains(name)) continue;
                TryCreateIndex(db, name, string.Join(", ", cols.Select(IndexColumn)), true);
                indexes.Add(name);
            }
        }

        private void TryCreateIndex(IDbAccesser db, string name, string columns, bool unique = false)
        {
            try
            {
                db.ExecuteNonQuery((unique ? "CREATE UNIQUE INDEX " : "CREATE INDEX ") + Quote(name) + " ON " + Quote(this.Name) + " (" + columns + ")");
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Warn("表 " + this.Name + " 的索引 " + name + " 未能建立：" + ex.Message);
            }
        }

        /// <summary>
        /// Text and blob columns, and VARCHARs longer than 768, are indexed on a 191-character
        /// prefix; at four bytes per utf8mb4 character that is 764 bytes.
        /// </summary>
        private static string IndexColumn(DbColumn c)
        {
            var t = c.SqlType;
            if (t.StartsWith("TEXT") || t.StartsWith("LONGTEXT") || t.StartsWith("LONGBLOB")) return Quote(c.Name) + "(191)";
            if (t.StartsWith("VARCHAR("))
            {
                var len = int.Parse(t.Substring(8, t.IndexOf(')') - 8));
                if (len > 768) return Quote(c.Name) + "(191)";
            }
            return Quote(c.Name);
        }

        private static string IndexName(string name)
        {
            // Names up to 64 characters, MySQL's identifier limit, pass unchanged. Longer ones
            // keep 50 characters plus an underscore and an eight-digit hex hash of the full name,
            // 59 characters in all, so long names that share a start are told apart by the hash.
            if (name.Length <= 64) return name;
            uint hash = 2166136261;
            // FNV-1a style mixing, applied to each UTF-16 char of the name.
            foreach (var ch in name) hash = (hash ^ ch) * 16777619;
            return name.Substring(0, 50) + "_" + hash.ToString("X8");
        }
    }

    /// <summary>
    /// 当前数据库中已有的表、列与索引
    /// </summary>
    public class DbSchema
    {
        /// <summary>
        /// Table names map to their column names; keys and sets compare case-insensitively, like
        /// the names MySQL reports.
        /// </summary>
        public Dictionary<string, HashSet<string>> Columns { get; } = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, HashSet<string>> Indexes { get; } = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 读出连接所在数据库的结构
        /// </summary>
        public static DbSchema Read(IDbAccesser db)
        {
            var schema = new DbSchema();
            // Only the current database, given by DATABASE(), is read; views also appear in
            // COLUMNS.
            var cols = db.ExecuteDataTable("SELECT TABLE_NAME, COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE()");
            foreach (System.Data.DataRow row in cols.Rows)
            {
                var t = Convert.ToString(row[0]);
                if (!schema.Columns.TryGetValue(t, out var set)) schema.Columns[t] = set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                set.Add(Convert.ToString(row[1]));
            }
            // DISTINCT because STATISTICS has one row per indexed column, so a composite index
            // would otherwise repeat.
            var idx = db.ExecuteDataTable("SELECT DISTINCT TABLE_NAME, INDEX_NAME FROM information_schema.STATISTICS WHERE TABLE_SCHEMA = DATABASE()");
            foreach (System.Data.DataRow row in idx.Rows)
            {
                var t = Convert.ToString(row[0]);
                if (!schema.Indexes.TryGetValue(t, out var set)) schema.Indexes[t] = set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                set.Add(Convert.ToString(row[1]));
            }
            return schema;
        }
    }
}
