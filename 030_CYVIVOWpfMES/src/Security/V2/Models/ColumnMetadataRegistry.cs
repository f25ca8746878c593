/*
 * A fixed table describing the nine scan columns of the security grid. For each column it holds
 * the display label, the WOSecurity property it reads and writes, and two functions that read from
 * the input configuration whether the column is enabled and how many scans it needs. The table is
 * built once when the type is first used and is only read afterwards. Lookups by enum or by
 * integer index return null for a column with no entry, and GetValue and GetLabel pass that null
 * through. All walks the integer indexes in order, so grid code that indexes columns by number
 * gets the same order.
 */
using System;
using System.Collections.Generic;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.MES.Securitys;

namespace CYVIVO.Wpf.MES.Security.V2.Models
{
    public static class ColumnMetadataRegistry
    {
        /// <summary>
        /// Must equal the number of entries built in BuildMap. All and CellMappingService both loop
        /// from 0 to this value and cast each index to CellColumn, so the enum's numeric values
        /// must run from 0 to 8.
        /// </summary>
        public const int ColumnCount = 9;

        private static readonly Dictionary<CellColumn, ColumnMetadata> _map = BuildMap();

        public static ColumnMetadata Get(CellColumn column)
        {
            // A column with no entry returns null instead of throwing, and every caller below
            // relies on that.
            return _map.TryGetValue(column, out var meta) ? meta : null;
        }

        public static ColumnMetadata Get(int columnIndex)
        {
            // The cast has no range check. An index with no matching entry, such as 12, reaches
            // the lookup and returns null.
            return Get((CellColumn)columnIndex);
        }

        public static IEnumerable<ColumnMetadata> All()
        {
            // The loop walks numeric indexes rather than the dictionary, so the order is 0..8
            // whatever order the list in BuildMap uses. An index with no entry yields null.
            for (int i = 0; i < ColumnCount; i++)
                yield return Get(i);
        }

        public static string GetValue(WOSecurity data, int columnIndex)
        {
            // An unknown column gives null. For a known column, data must not be null, because the
            // getter dereferences it.
            return Get(columnIndex)?.Getter(data);
        }

        public static string GetLabel(int columnIndex)
        {
            // An unknown column gives an empty string rather than null, so labels can be bound
            // directly.
            return Get(columnIndex)?.Label ?? string.Empty;
        }

        private static Dictionary<CellColumn, ColumnMetadata> BuildMap()
        {
            // The WOSecurity field names do not follow the column names. PipePrint uses
            // UnionCodeC, BendMachine uses UnionCodeA and Motor uses UnionCodeB, so check this
            // table when changing any of them. Each ScanTimesGetter falls back to 1 when the
            // configured count is null.
            var list = new List<ColumnMetadata>
            {
                new ColumnMetadata
                {
                    Column = CellColumn.PipePrint,
                    Label = "球管/脚踏号",
                    FieldName = nameof(WOSecurity.UnionCodeC),
                    Getter = d => d.UnionCodeC,
                    Setter = (d, v) => d.UnionCodeC = v,
                    EnabledGetter = c => c.RelationCode3,
                    ScanTimesGetter = c => c.RelationCode3Num ?? 1,
                },
                new ColumnMetadata
                {
                    Column = CellColumn.HostCode,
                    Label = "主机号",
                    FieldName = nameof(WOSecurity.HostCodeStr),
                    Getter = d => d.HostCodeStr,
                    Setter = (d, v) => d.HostCodeStr = v,
                    EnabledGetter = c => c.MainNo,
                    ScanTimesGetter = c => c.MainNoNum ?? 1,
                },
                new ColumnMetadata
                {
                    Column = CellColumn.Handle1,
                    Label = "一类手柄号",
                    FieldName = nameof(WOSecurity.HandleCodeStr),
                    Getter = d => d.HandleCodeStr,
                    Setter = (d, v) => d.HandleCodeStr = v,
                    EnabledGetter = c => c.Handler1,
                    ScanTimesGetter = c => c.Handler1Num ?? 1,
                },
                new ColumnMetadata
                {
                    Column = CellColumn.Handle2,
                    Label = "二类手柄号",
                    FieldName = nameof(WOSecurity.HandleCodeStrB),
                    Getter = d => d.HandleCodeStrB,
                    Setter = (d, v) => d.HandleCodeStrB = v,
                    EnabledGetter = c => c.Handler2,
                    ScanTimesGetter = c => c.Handler2Num ?? 1,
                },
                new ColumnMetadata
                {
                    Column = CellColumn.BendMachine,
                    Label = "三类手柄号/弯机号",
                    FieldName = nameof(WOSecurity.UnionCodeA),
                    Getter = d => d.UnionCodeA,
                    Setter = (d, v) => d.UnionCodeA = v,
                    EnabledGetter = c => c.RelationCode1,
                    ScanTimesGetter = c => c.RelationCode1Num ?? 1,
                },
                new ColumnMetadata
                {
                    Column = CellColumn.Motor,
                    Label = "马达号",
                    FieldName = nameof(WOSecurity.UnionCodeB),
                    Getter = d => d.UnionCodeB,
                    Setter = (d, v) => d.UnionCodeB = v,
                    EnabledGetter = c => c.RelationCode2,
                    ScanTimesGetter = c => c.RelationCode2Num ?? 1,
                },
                new ColumnMetadata
                {
                    Column = CellColumn.InnerCode,
                    Label = "内置码",
                    FieldName = nameof(WOSecurity.HideCode),
                    Getter = d => d.HideCode,
                    Setter = (d, v) => d.HideCode = v,
                    EnabledGetter = c => c.InnerCode,
                    ScanTimesGetter = c => c.InnerCodeNum ?? 1,
                },
                new ColumnMetadata
                {
                    Column = CellColumn.SecurityCode,
                    Label = "防伪码",
                    FieldName = nameof(WOSecurity.SecurityCode),
                    Getter = d => d.SecurityCode,
                    Setter = (d, v) => d.SecurityCode = v,
                    EnabledGetter = c => c.SecurityCode,
                    ScanTimesGetter = c => c.SecurityCodeNum ?? 1,
                },
                new ColumnMetadata
                {
                    Column = CellColumn.Accessories,
                    Label = "额外配件",
                    FieldName = nameof(WOSecurity.AccessoriesSn),
                    Getter = d => d.AccessoriesSn,
                    Setter = (d, v) => d.AccessoriesSn = v,
                    EnabledGetter = c => c.AdditionalAccessories,
                    ScanTimesGetter = c => c.AdditionalAccessoriesNum ?? 1,
                },
            };

            // Indexer assignment means that a second entry for the same Column silently replaces
            // the first instead of throwing as Add would.
            var result = new Dictionary<CellColumn, ColumnMetadata>(list.Count);
            foreach (var m in list)
                result[m.Column] = m;
            return result;
        }
    }
}
