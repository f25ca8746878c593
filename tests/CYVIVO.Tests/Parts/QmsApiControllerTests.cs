/*
 * Checks that QmsApiController.GetCustomers applies the keyword to both the returned page and the
 * total count. Of two customers that share a random suffix, only the one whose code starts with A
 * should be listed and counted.
 */
using System;
using System.Linq;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.ApiModel;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 100 质量：接口按关键字查客户时，总数只数关键字留下的客户
    /// </summary>
    [Collection("DataTests")]
    public class QmsApiControllerTests
    {
        public QmsApiControllerTests()
        {
            PartTables.Migrate(typeof(Customer));
        }

        [Fact]
        public void Customers_searched_by_keyword_count_only_the_matching_ones()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            RF.Save(new Customer { Code = "A" + tag, Name = "客户A" + tag });
            RF.Save(new Customer { Code = "B" + tag, Name = "客户B" + tag });

            // Page 1 with size 10 is large enough that paging cannot hide any match.
            var result = AppRuntime.Service.Resolve<QmsApiController>().GetCustomers(new CustomerQueryInfo { Keyword = "A" + tag, PageNumber = 1, PageSize = 10 });

            Assert.Equal(new[] { "A" + tag }, result.CustomerList.Select(c => c.Code));
            // TotalCount must be the filtered count of 1, not the number of every customer in the
            // table.
            Assert.Equal(1, result.TotalCount);
        }
    }
}
