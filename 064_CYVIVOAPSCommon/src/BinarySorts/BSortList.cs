/*
 * Keeps a List<T> sorted under OperationComparer and searches it by binary search. Add finds the
 * insertion index. Remove deletes an element only when the comparer reports it equal at the found
 * index. IsIntersection asks whether an equal element exists, and GetPreData/GetNextData return
 * neighbours found with PreComparer and NextComparer. Setting OperationComparer also fills
 * PreComparer and NextComparer when they are still null, so one comparer can serve every lookup.
 * Insert and RemoveAt are virtual hooks that subclasses override to decide which of several equal
 * elements is touched. BSortTypeList repeats the search against a key of type D through
 * ICustomComparer, so the list can be searched by a value such as a time without building a T.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Common.BinarySorts
{
    /// <summary>
    /// 为二分类实现类， 即所有在此二分类中的数据保持着有序性，内部采用 List 进行模拟
    /// 专用于 IComparer,一般用于实体类的排序
    /// </summary>
    /// <typeparam name="T">排序的数据类型</typeparam>
    public class BSortList<T> : List<T> where T : class
    {
        /// <summary>
        /// Message for the ValidationException thrown whenever a search reports -1.
        /// </summary>
        protected readonly string _ErrMsg = "定位失败，请检查数据".L10N();
        #region portperty

        private IComparer<T> operationComparer;

        /// <summary>
        /// 运算比较器 （核心比较器：增删查）
        /// 如果排序的数据逻辑较为简单， 往往没有实现 ICustomComparer<T, D>接口 
        /// 此时需要手动设置一个可用的比较器， 并将此比较器设置为默认的比较器
        /// </summary>
        public virtual IComparer<T> OperationComparer
        {
            get { return operationComparer; }
            set
            {
                operationComparer = value;
                // Only an empty slot is filled, so a dedicated comparer set before
                // OperationComparer is kept, while one set afterwards replaces this default.
                if (PreComparer == null) //前提假设数据在插入前是一定的最好
                    PreComparer = operationComparer;
                if (NextComparer == null)
                    NextComparer = operationComparer;
            }
        }

        /// <summary>
        /// 获取前一个数据的比较器
        /// </summary>
        public virtual IComparer<T> PreComparer { get; set; }

        /// <summary>
        /// 获取后一个数据的比较器
        /// </summary>
        public virtual IComparer<T> NextComparer { get; set; }
        #endregion

        #region int locationIndex(T data, IComparer<T> comparer)
        /// <summary>
        /// 返回值 int: 返回数据需要插入的索引位置
        /// </summary>
        /// <param name="data"></param>
        public virtual int LocationIndex(T data, IComparer<T> comparer)
        {
            // Needs a non-empty list, because it reads the first and last elements directly; every
            // caller in this class checks Count first. Fast paths: a value above the last element
            // returns Count (append), one below the first returns 0. Example with keys [2,4,6]: 7
            // → 3, 1 → 0, 5 → binary search.
            List<T> dataList = this;

            //一大优点 直接返回0就行
            if (comparer.Compare(data, dataList[dataList.Count - 1]) > 0)
            {
                return dataList.Count;
            }
            else if (comparer.Compare(data, dataList[0]) < 0)
            {
                return 0;
            }
            return BinaryLocationIndex(data, dataList, 0, dataList.Count - 1, comparer);
        }
        /// <summary>
        /// 返回值 int: 返回数据需要插入的索引位置
        /// </summary>
        /// <param name="data"></param>
        /// <param name="leftIndex"></param>
        /// <param name="rightIndex"></param>
        protected virtual int BinaryLocationIndex(T data, List<T> dataList, int leftIndex, int rightIndex, IComparer<T> comparer)
        {
            // Trace for keys [2,4,6] and data 5: middle 1 (4) is smaller, so low becomes 2; middle
            // 2 (6) is larger, so high becomes 1; the loop ends and 2 is returned, placing 5
            // before 6.
            int low = leftIndex, high = rightIndex;
            try
            {
                while (low <= high)
                {
                    //取中间值
                    int middle = (low + high + 1) / 2;
                    int ret = comparer.Compare(data, dataList[middle]);
                    // An equal element returns its own index; among duplicates, which equal index
                    // comes back depends on where the halving lands.
                    if (ret == 0)
                    {
                        return middle;
                    }
                    //dataIndex>data
                    if (ret > 0)
                    {
                        low = middle + 1;
                    }
                    //dataIndex<data
                    else
                    {
                        high = middle - 1;
                    }
                }
                // When nothing matched, low is the first index whose element sorts after data.
                return low;
            }
            catch (Exception e)
            {
                // A comparer exception is only written to the console; the -1 below is what
                // callers turn into a ValidationException.
                Console.WriteLine(e.Message);
            }
            return -1;
        }
        #endregion

        #region void Add(T data)
        /// <summary>
        /// Declared without override, so it hides List&lt;T&gt;.Add. Code holding the list as
        /// List&lt;T&gt;, or using List&lt;T&gt;.Insert, skips the search and can break the order.
        /// </summary>
        public virtual void Add(T data)
        {
            List<T> dataList = this;
            if (dataList.Count == 0)
            {
                // dataList is typed List<T>, so this calls the base append rather than recursing;
                // the empty case is handled here because LocationIndex needs an element.
                dataList.Add(data);
                return;
            }
            int location = LocationIndex(data, OperationComparer);
            if (location < 0)
            {
                throw new Domain.Validation.ValidationException(_ErrMsg.L10N());
            }
            // The append position has no element to displace, so it is added directly; any other
            // position goes through the overridable Insert hook.
            if (location == dataList.Count)
            {
                dataList.Add(data);
                return;
            }
            Insert(dataList, location, data);
        }
        /// <summary>
        /// 注意：插入之前一定有 Intersection判断
        /// </summary>
        /// <returns></returns>
        protected virtual int Insert(List<T> dataList, int refIndex, T data)
        {
            // The base hook inserts exactly at the found index and returns where the element went.
            dataList.Insert(refIndex, data);
            return refIndex;
        }
        #endregion

        #region void Remove(T data)
        /// <summary>
        /// Does nothing on an empty list. It removes at most one element, and only if the element
        /// at the found index compares equal; otherwise the call does nothing.
        /// </summary>
        public virtual void Remove(T data)
        {
            List<T> dataList = this;
            if (dataList.Count == 0)
            {
                return;
            }
            int location = LocationIndex(data, OperationComparer);
            if (location < 0)
            {
                throw new Domain.Validation.ValidationException(_ErrMsg.L10N());
            }
            // The upper bound guards the append index Count, which has no element to compare.
            if (location >= 0 && location < dataList.Count)
            {
                if (OperationComparer.Compare(data, dataList[location]) == 0)
                {
                    //索引位置=0已经找到了对应值
                    RemoveAt(dataList, location, data);
                }
            }
        }

        protected virtual int RemoveAt(List<T> dataList, int refIndex, T data)
        {
            dataList.RemoveAt(refIndex);
            return refIndex;
        }
        #endregion

        #region bool IsIntersection(T data)
        /// <summary>
        /// 查找数据 是否有交集
        /// </summary>
        public virtual bool IsIntersection(T data)
        {
            // An index of Count is pulled back to the last element so there is something to
            // compare. Example with keys [2,4,6] and data 7: index 3 → 2, and 6 ≠ 7 gives false.
            List<T> dataList = this;
            if (dataList.Count == 0)
            {
                return false;
            }
            int index = LocationIndex(data, OperationComparer);//二分法寻找dataList中对应索引
            if (index == dataList.Count) index--;
            if (index < 0)
            {
                throw new Domain.Validation.ValidationException(_ErrMsg.L10N());
            }
            bool ret = CompareIntersectionData(dataList, index, data);
            return ret;
        }

        protected virtual bool CompareIntersectionData(List<T> dataList, int refIndex, T data)
        {
            return OperationComparer.Compare(dataList[refIndex], data) == 0;//相邻数据比较是否相同
        }
        #endregion

        #region 寻找前后数据
        /// <summary>
        /// 找到与data重合或最接近的工作的位置
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual T GetPreData(T data)
        {
            T ret = null;
            List<T> dataList = this;
            if (dataList.Count == 0)
                return ret;

            // Returns the element just before the insertion point under PreComparer, or null when
            // the list is empty or data sorts before everything. If an equal element is found, the
            // one before it is returned.
            int index = LocationIndex(data, this.PreComparer);
            if (index < 0)
            {
                throw new Domain.Validation.ValidationException(_ErrMsg.L10N());
            }
            if (index == 0)
            {
                return ret;
            }

            ret = dataList[index - 1];
            return ret;
        }

        public virtual T GetNextData(T data)
        {
            T ret = null;
            List<T> dataList = this;
            if (dataList.Count == 0)
                return ret;

            // Returns the element at the insertion point under NextComparer, which is the equal
            // element itself if one exists, or null when data sorts after everything.
            int index = LocationIndex(data, this.NextComparer);
            if (index < 0)
            {
                throw new Domain.Validation.ValidationException(_ErrMsg.L10N());
            }
            if (index == dataList.Count)
            {
                return ret;
            }
            ret = dataList[index];

            return ret;
        }
        #endregion

        #region Validate
        /// <summary>
        /// 检查列表的数据, dev 调试用动态验证 非必要可删除
        /// </summary>
        /// <returns></returns>
        public bool ValidateSortList()
        {
            // Compares each adjacent pair; at the first pair out of order it calls Debugger.Break
            // and returns false.
            bool ret = true;
            for (int i = 1; i < this.Count; i++)
            {
                if (this.OperationComparer.Compare(this[i - 1], this[i]) > 0)
                {
                    ret = false;
                    System.Diagnostics.Debugger.Break();
                    break;
                }
            }
            return ret;
        }
        #endregion
    }


    /// <summary>
    /// 二分数据类型列表 （动态接收比较器 重写对应方法）
    /// </summary>
    /// <typeparam name="T">排序的数组类型</typeparam>
    /// <typeparam name="D">比较的特定数据类型</typeparam>
    public class BSortTypeList<T, D> : BSortList<T> where T : class
    {
        #region ICustomComparer<T, D> method

        /// <summary>
        /// 返回值 int: 找比较位置的索引比data小的情况, 若比data小, 返回比data小的第一个值的索引,没有比data小的值则返回0
        /// </summary>
		/// <param name="data"></param>
		/// <param name="comparer"></param>
		/// <returns></returns>
		public virtual int LocationIndex(D data, ICustomComparer<T, D> comparer)
        {
            //Exist中  comparer为null
            if (comparer == null)
            {
                throw new Domain.Validation.ValidationException("传入的对比器为空");
            }
            // Unlike the base overload, this version takes a key instead of an element, rejects a
            // null comparer, and returns 0 for an empty list instead of reading missing elements.
            // The fast paths return Count or 0 as in the base.
            List<T> dataList = this;
            if (dataList.Count == 0)
            {
                return 0;
            }
            if (comparer.CompareData(data, dataList[dataList.Count - 1]) > 0)
            {
                return dataList.Count;
            }
            else if (comparer.CompareData(data, dataList[0]) < 0)
            {
                return 0;
            }
            return BinaryLocationIndex(data, dataList, 0, dataList.Count - 1, comparer);
        }

        /// <summary>
        /// 返回值 int: 找比较位置的索引 比data小的情况, 若比data小返回比data小的第一个值的索引,没有比data小的值则返回leftIndex
        /// </summary>
		/// <param name="data"></param>
		/// <param name="dataList"></param>
		/// <param name="leftIndex"></param>
		/// <param name="rightIndex"></param>
		/// <param name="comparer"></param>
		/// <returns></returns>
		protected virtual int BinaryLocationIndex(D data, List<T> dataList, int leftIndex, int rightIndex, ICustomComparer<T, D> comparer)
        {
            int low = leftIndex, high = rightIndex;
            try
            {
                while (low <= high)
                {
                    //取中间值
                    int middle = (low + high + 1) / 2;
                    int ret = comparer.CompareData(data, dataList[middle]);
                    if (ret == 0)
                    {
                        return middle;
                    }
                    //dataIndex>data
                    if (ret > 0)
                    {
                        low = middle + 1;
                    }
                    //dataIndex<data
                    else
                    {
                        high = middle - 1;
                    }
                }
                // Same halving as the base search: the result is the index of an element equal to
                // the key, or the first index whose element sorts after the key; a comparer
                // exception yields -1.
                return low;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return -1;
        }
        #endregion
    }
}
