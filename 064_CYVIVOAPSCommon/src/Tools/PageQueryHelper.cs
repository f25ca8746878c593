/*
 * Loads a whole data set through caller-supplied delegates, either with one query or with parallel
 * page queries. GetAllDatas gets the row count from GetDataCount and uses GetDataList when the
 * count fits in one page. Otherwise it starts one thread per page calling
 * GetPageDataList(pageIndex, PageSize), joins them all and concatenates the pages in page order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.ExceptionServices;
namespace CYVIVO.APS.Common.Tools
{
    /// <summary>
    /// 大数据集分页查询辅助类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PageQueryHelper<T>
    {
        /// <summary>
        /// 查询数据库数据条数
        /// </summary>
        public Func<int> GetDataCount { get; set; }
        /// <summary>
        /// 查询数据库文件数据
        /// </summary>
        public Func<List<T>> GetDataList { get; set; }
        /// <summary>
        /// 分页查询
        /// </summary>
        public Func<int, int, List<T>> GetPageDataList { get; set; }
        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageSize { get; set; }
        public PageQueryHelper(int pageSize = 50000)
        {
            PageSize = pageSize;
        }
        /// <summary>
        /// 查询所有数据,如果数据库数据比较少直接查出来，如果数据比较多按照分页查询
        /// </summary>
        /// <returns></returns>
        public List<T> GetAllDatas()
        {
            if (null == GetDataCount || GetPageDataList == null)
                throw new CYVIVO.Domain.Validation.ValidationException("PageQueryHelper对应的委托还没有实现");
            int count = GetDataCount();
            List<T> result = new List<T>();
            // GetDataList is optional. When it is null, even a small count takes the paged path.
            if (count <= PageSize && GetDataList != null)
            {
                var ods = GetDataList();
                result.AddRange(ods);
            }
            else
            {
                // The page count is rounded up, and pages are numbered from 1. For example, 120000
                // rows with PageSize 50000 give pages 1 to 3. PageSize must be positive, or the
                // division throws.
                int pagecount = count / PageSize;
                if (count % PageSize != 0)
                    pagecount++;
                List<Thread> listThread = new List<Thread>();
                ExceptionDispatchInfo firstError = null;
                List<List<T>> listList = new List<List<T>>(pagecount);
                for (int i = 1; i <= pagecount; i++)
                {
                    // A per-iteration copy is needed because a lambda capturing the for variable i
                    // would see its later values.
                    int tmpIndex = i;
                    // Each thread fills only its own list, which is added here in page order.
                    // Threads share no list, and the final order doesn't depend on which thread
                    // finishes first.
                    List<T> tmpDatas = new List<T>();
                    listList.Add(tmpDatas);
                    Thread t = new Thread(() =>
                    {
                        try
                        {
                            var ods = GetPageDataList(tmpIndex, PageSize);
                            tmpDatas.AddRange(ods);
                        }
                        catch (Exception ex)
                        {
                            // Keeps only the first failure. After every thread has joined, that
                            // failure is rethrown with its original stack trace, and no partial
                            // result is returned.
                            Interlocked.CompareExchange(ref firstError, ExceptionDispatchInfo.Capture(ex), null);
                        }
                    });
                    listThread.Add(t);
                    t.Start();
                }
                listThread.ForEach(p => p.Join());
                if (firstError != null)
                    firstError.Throw();
                listList.ForEach(p => result.AddRange(p));
                listThread.Clear();
            }
            return result;
        }
    }
}
