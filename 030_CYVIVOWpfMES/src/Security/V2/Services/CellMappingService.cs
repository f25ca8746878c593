/*
 * Tracks where the next scanned value goes in a grid of rows by nine columns. UpdateInputMatrix
 * builds an enabled mask from the input configuration, and every row gets the same mask. From that
 * mask it derives two things: a list of enabled cells in column-major order for vertical input or
 * row-major order for horizontal input, and a map from logical to visible column indexes. A cursor
 * into the list supplies CurrentRow and CurrentColumn. MoveToNext advances the cursor, Reset
 * rewinds it, and Resize rebuilds the grid and jumps to the first unfilled cell. UpdateInputMatrix
 * must run first, because GetVisibleColumnIndex reads the map it creates.
 */
using System;
using System.Collections.Generic;
using CYVIVO.MES.Securitys;
using CYVIVO.Wpf.MES.Security.V2.Models;

namespace CYVIVO.Wpf.MES.Security.V2.Services
{
    /// <summary>
    /// 单元格输入序列管理 & 坐标映射
    /// </summary>
    public class CellMappingService
    {
        /// <summary>
        /// Holds only enabled cells, in the order they are to be filled.
        /// </summary>
        private List<(int Row, int Column)> _inputSequence;
        /// <summary>
        /// -1 means there is no current position.
        /// </summary>
        private int _currentSequenceIndex = -1;

        // 列号 → 可见列索引
        private Dictionary<int, int> _logicalToVisibleColumnMap;

        /// <summary>
        /// Kept so that Resize can rebuild the grid with the same configuration.
        /// </summary>
        private InputInfoViewModel _inputConfig;

        /// <summary>
        /// InputMatrix[row][col] is true when that column is enabled. Every row holds the same
        /// values, because they come from the configuration rather than from the row.
        /// </summary>
        public List<List<bool>> InputMatrix { get; private set; }
        public bool IsVerticalInput { get; private set; }
        public int RowCount { get; private set; }
        public int ColumnCount => ColumnMetadataRegistry.ColumnCount;
        public int CurrentRow { get; private set; }
        public int CurrentColumn { get; private set; }
        public bool IsFinished { get; private set; }

        /// <summary>
        /// 根据 InputInfoViewModel 配置构建输入矩阵
        /// </summary>
        public void UpdateInputMatrix(InputInfoViewModel inputConfig, bool isVerticalInput, int rowCount)
        {
            _inputConfig = inputConfig;
            IsVerticalInput = isVerticalInput;
            RowCount = rowCount;
            IsFinished = false;
            // The cursor is cleared before the rebuild, so a matrix with no enabled cells leaves
            // it at -1.
            _currentSequenceIndex = -1;

            InputMatrix = new List<List<bool>>(rowCount);
            for (int r = 0; r < rowCount; r++)
            {
                var row = new List<bool>(ColumnCount);
                // All yields columns in index order, so row[i] lines up with column index i.
                foreach (var meta in ColumnMetadataRegistry.All())
                {
                    row.Add(meta.EnabledGetter(inputConfig));
                }
                InputMatrix.Add(row);
            }

            BuildInputSequence();
            BuildColumnMap();

            // 初始定位到第一个坐标
            if (_inputSequence.Count > 0)
            {
                // With zero rows or no enabled columns, this block is skipped. CurrentRow and
                // CurrentColumn then keep their previous values.
                _currentSequenceIndex = 0;
                var (row, col) = _inputSequence[0];
                CurrentRow = row;
                CurrentColumn = col;
            }
        }

        /// <summary>
        /// 行数变化时重建输入矩阵，并重新定位到第一个空的坐标
        /// </summary>
        public void Resize(int rowCount, Func<int, int, bool> isCellFilled)
        {
            // Does nothing until UpdateInputMatrix has been called at least once.
            if (_inputConfig == null) return;

            // This resets the cursor to the first cell, and the search below may move it.
            UpdateInputMatrix(_inputConfig, IsVerticalInput, rowCount);

            // 重新定位到第一个空坐标
            for (int i = 0; i < _inputSequence.Count; i++)
            {
                var (row, col) = _inputSequence[i];
                // The callback receives logical row and column indexes, in input order.
                if (!isCellFilled(row, col))
                {
                    _currentSequenceIndex = i;
                    CurrentRow = row;
                    CurrentColumn = col;
                    return;
                }
            }

            // 全部已填，停在最后一个
            if (_inputSequence.Count > 0)
            {
                // When every cell is filled, the cursor parks on the last cell. IsFinished is set
                // even when the sequence is empty.
                _currentSequenceIndex = _inputSequence.Count - 1;
                var (row, col) = _inputSequence[_currentSequenceIndex];
                CurrentRow = row;
                CurrentColumn = col;
            }
            IsFinished = true;
        }

        /// <summary>
        /// 根据输入方向构建坐标序列
        /// </summary>
        private void BuildInputSequence()
        {
            _inputSequence = new List<(int Row, int Column)>(RowCount * ColumnCount);

            // Example with two rows and columns 1 and 4 enabled: vertical order is
            // (0,1),(1,1),(0,4),(1,4), and horizontal order is (0,1),(0,4),(1,1),(1,4).
            if (IsVerticalInput)
            {
                // 纵向：按列优先
                for (int col = 0; col < ColumnCount; col++)
                {
                    for (int row = 0; row < RowCount; row++)
                    {
                        if (InputMatrix[row][col])
                            _inputSequence.Add((row, col));
                    }
                }
            }
            else
            {
                // 横向：按行优先
                for (int row = 0; row < RowCount; row++)
                {
                    for (int col = 0; col < ColumnCount; col++)
                    {
                        if (InputMatrix[row][col])
                            _inputSequence.Add((row, col));
                    }
                }
            }
        }

        /// <summary>
        /// 构建逻辑列号 → 可见列索引的映射
        /// </summary>
        private void BuildColumnMap()
        {
            _logicalToVisibleColumnMap = new Dictionary<int, int>(ColumnCount);
            // With no rows the map stays empty, so every lookup returns -1.
            if (InputMatrix == null || InputMatrix.Count == 0) return;

            // The first row is enough because all rows share the same mask. With columns 1, 4 and
            // 7 enabled, the map becomes {1:0, 4:1, 7:2}.
            var firstRow = InputMatrix[0];
            int visibleIndex = 0;
            for (int i = 0; i < firstRow.Count; i++)
            {
                if (firstRow[i])
                {
                    _logicalToVisibleColumnMap[i] = visibleIndex;
                    visibleIndex++;
                }
            }
        }

        /// <summary>
        /// 移动到下一个需要输入的列
        /// </summary>
        public bool MoveToNext()
        {
            if (_inputSequence == null || _inputSequence.Count == 0)
            {
                IsFinished = true;
                return false;
            }

            // Starting from -1, the first call lands on index 0.
            _currentSequenceIndex++;

            if (_currentSequenceIndex >= _inputSequence.Count)
            {
                IsFinished = true;
                // The cursor is clamped back to the last cell, and CurrentRow and CurrentColumn
                // keep that cell's values.
                _currentSequenceIndex = _inputSequence.Count - 1;
                return false;
            }

            var (row, col) = _inputSequence[_currentSequenceIndex];
            CurrentRow = row;
            CurrentColumn = col;
            return true;
        }

        /// <summary>
        /// 将逻辑列索引转换为可见列索引（跳过被隐藏的列）
        /// </summary>
        public int GetVisibleColumnIndex(int logicalColumnIndex)
        {
            // Disabled or unknown columns return -1.
            return _logicalToVisibleColumnMap.TryGetValue(logicalColumnIndex, out var visibleIndex) ? visibleIndex : -1;
        }

        /// <summary>
        /// 判断当前输入是否在行尾（当前列之后没有其他需要输入的列）
        /// </summary>
        public bool IsLastColumnInRow()
        {
            if (InputMatrix == null || CurrentRow >= InputMatrix.Count) return false;

            var row = InputMatrix[CurrentRow];
            // Only later columns of the current row are checked, whichever input direction is
            // used. With columns 1, 4 and 7 enabled, column 4 gives false and column 7 gives true.
            for (int col = CurrentColumn + 1; col < row.Count; col++)
            {
                if (row[col]) return false;
            }
            return true;
        }

        /// <summary>
        /// 重置输入序列到起始位置
        /// </summary>
        public void Reset()
        {
            // MoveToNext then moves from -1 onto the first cell. With an empty sequence the call
            // is skipped, so IsFinished stays false.
            _currentSequenceIndex = -1;
            IsFinished = false;
            if (_inputSequence != null && _inputSequence.Count > 0)
            {
                MoveToNext();
            }
        }
    }
}
