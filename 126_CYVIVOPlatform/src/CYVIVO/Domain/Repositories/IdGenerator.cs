/*
 * Hands out numeric keys per table from in-memory blocks of 100. Next keeps a Block per connection
 * string and table name and serves Next++ until it reaches End. Reserve then claims the next range
 * from the sequence table in an autonomous transaction. The sequence table is created once per
 * connection string, and a table's first range starts just above its current maximum key.
 */
using System;
using System.Collections.Concurrent;
using CYVIVO.Data;
using CYVIVO.Domain.ORM;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 主键生成：每个表一个序列（表 CYVIVO_ID_SEQUENCE），每次在自治事务中取一段号，
    /// 起点不小于表中已有的最大主键。
    /// </summary>
    public static class IdGenerator
    {
        private const int BlockSize = 100;
        private const string SequenceTable = "CYVIVO_ID_SEQUENCE";

        private class Block
        {
            public long Next;
            public long End;
        }

        private static readonly ConcurrentDictionary<string, Block> _blocks = new ConcurrentDictionary<string, Block>();
        /// <summary>
        /// Connection strings whose sequence table was already ensured in this process.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> _created = new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// 为实体类型生成下一个主键
        /// </summary>
        public static double Next(Type entityType)
        {
            var table = DbTable.For(entityType);
            var repo = RepositoryFactory.Find(entityType);
            var name = table?.Name ?? entityType.Name;
            var key = repo.DbSetting.ConnectionString + "|" + name;
            var block = _blocks.GetOrAdd(key, _ => new Block());
            // Locking the per-key block serialises callers for the same table, while other tables
            // proceed in parallel. Example: if Reserve returns 201, this process serves 201
            // through 300, then reserves again.
            lock (block)
            {
                if (block.Next >= block.End)
                {
                    var start = Reserve(repo.DbSetting, name, table);
                    block.Next = start;
                    block.End = start + BlockSize;
                }
                return block.Next++;
            }
        }

        private static long Reserve(DbSetting setting, string name, DbTable table)
        {
            // The flag is set only after CREATE succeeds, so a failed attempt is retried on the
            // next reservation.
            if (!_created.ContainsKey(setting.ConnectionString))
            {
                // 建表语句会隐式提交事务，因此用独立的连接执行
                using (var conn = new MySqlConnector.MySqlConnection(setting.ConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "CREATE TABLE IF NOT EXISTS " + SequenceTable + " (NAME VARCHAR(128) NOT NULL PRIMARY KEY, NEXT_ID BIGINT NOT NULL) ENGINE=InnoDB";
                        cmd.ExecuteNonQuery();
                    }
                }
                _created[setting.ConnectionString] = true;
            }
            // The reservation runs in its own autonomous scope, so it doesn't depend on the
            // caller's transaction. SELECT ... FOR UPDATE locks the row, so two processes can't
            // read the same NEXT_ID.
            using (var scope = DbAccesserFactory.AutonomousTransactionScope(setting))
            using (var db = DbAccesserFactory.Create(setting))
            {
                var current = db.ExecuteScalar("SELECT NEXT_ID FROM " + SequenceTable + " WHERE NAME = @n FOR UPDATE", db.ParameterFactory.CreateParameter("n", name));
                long next;
                if (current == null || current is DBNull)
                {
                    next = 1;
                    // First reservation for a name: if the table's largest key is 57, the range
                    // starts at 58 and NEXT_ID is stored as 158. An error while reading the
                    // maximum is caught, and the range then starts at 1.
                    if (table?.PrimaryKey != null && !table.IsView)
                    {
                        try
                        {
                            var max = db.ExecuteScalar("SELECT MAX(" + DbTable.Quote(table.PrimaryKey.Name) + ") FROM " + DbTable.Quote(table.Name));
                            if (max != null && !(max is DBNull)) next = Convert.ToInt64(max) + 1;
                        }
                        catch (Exception) { }
                    }
                    db.ExecuteNonQuery("INSERT INTO " + SequenceTable + " (NAME, NEXT_ID) VALUES (@n, @v)",
                        db.ParameterFactory.CreateParameter("n", name), db.ParameterFactory.CreateParameter("v", next + BlockSize));
                }
                else
                {
                    // Existing rows hand out NEXT_ID and advance it by one block; the stored value
                    // is always the start of the next unclaimed range.
                    next = Convert.ToInt64(current);
                    db.ExecuteNonQuery("UPDATE " + SequenceTable + " SET NEXT_ID = @v WHERE NAME = @n",
                        db.ParameterFactory.CreateParameter("n", name), db.ParameterFactory.CreateParameter("v", next + BlockSize));
                }
                scope.Complete();
                return next;
            }
        }
    }
}
