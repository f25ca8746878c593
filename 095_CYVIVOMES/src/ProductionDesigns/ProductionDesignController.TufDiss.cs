/*
 * Picks the tufting loss standard for a volume. It filters by the high-density and CYP flags in
 * the database, narrows by customer in memory, then returns the first standard whose limits
 * contain the volume length, or null.
 */
using System.Linq;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.TufDissStandards;

namespace CYVIVO.MES.ProductionDesigns
{
    public partial class ProductionDesignController
    {
        /// <summary>
        /// 取簇绒放耗标准：高密、CYP 相同，客户简称相同（为空取不分客户的通用标准），
        /// 卷长落在标准的上下限（按上下限符号比较）之内
        /// </summary>
        private TufDissStandard GetTufDissStandard(YesNo is52Mm, YesNo isPara, ProductionVolume volume, string customerShortName)
        {
            var standards = Query<TufDissStandard>().Where(p => p.GaoMi == is52Mm && p.IsCyp == isPara).ToList();
            if (customerShortName.IsNullOrEmpty())
            {
                // With no customer short name, only standards that have no customer qualify.
                standards = standards.Where(p => p.CustomerId == null).ToEntityList();
            }
            else
            {
                // Several customers can share a short name. The ids are cast to double? so
                // Contains can match the nullable CustomerId.
                var customerIds = Query<Customer>().Where(p => p.ShortName == customerShortName).ToList().Select(p => (double?)p.Id).ToList();
                standards = standards.Where(p => customerIds.Contains(p.CustomerId)).ToEntityList();
            }

            var length = volume.VolumeLong;
            // A null symbol means that side has no limit. LessThan and GreaterThan compare
            // strictly, and any other symbol compares inclusively. For example, with MaxLimit 50,
            // a length of 50 fails under LessThan.
            return standards.FirstOrDefault(p =>
                (p.MaxFuhao == null || (p.MaxFuhao == MaxFuhaoEnum.LessThan ? length < p.MaxLimit : length <= p.MaxLimit)) &&
                (p.MinFuhao == null || (p.MinFuhao == MinFuhaoEnum.GreaterThan ? length > p.MinLimit : length >= p.MinLimit)));
        }
    }
}
