/*
 * Adds scheduling-machine lookups, bill-generation config accessors, a colour-row calculator and a
 * conversion of small ("super") volume segments into big ones to the production design controller.
 * The machine lookups read SchedulingBase rows by work order numbers or scheduling No, reduce them
 * to distinct non-empty Machine codes, then load the matching WipResource records. The config
 * getters read BillGenerationConfig registered for ProductionDesign and throw ValidationException
 * when a required entry is missing. SuperToBig validates each selected volume, matches it to a
 * SuperToBigGood rule and builds a whole-box segment and a remainder segment. It then marks the
 * originals deleted and saves new and old lists inside one MES transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionDesigns.Configs;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.SuperToBigGoods;
using CYVIVO.SO.SaleOrders;
using CYVIVO.Tech.Processs;
using CYVIVO.Warehouses;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.ProductionDesigns
{
    public partial class ProductionDesignController : DomainController
    {
        /// <summary>
        /// 获取超簇工单对应排产记录的【生产机台】
        /// </summary>
        /// <param name="workOrderNoList">生产单号组合</param>
        /// <returns></returns>
        public virtual EntityList<WipResource> GetSchedulingMachines(List<string> workOrderNoList)
        {
            EntityList<WipResource> result = new EntityList<WipResource>();
            if (workOrderNoList != null && workOrderNoList.Count > 0)
            {
                // The order-number query is handed to SplitContains as a delegate, which passes
                // the order numbers in as pnos; the scheduling rows it returns are gathered in
                // schedulingEt.
                var schedulingEt = workOrderNoList.SplitContains<SchedulingBase, string>(pnos =>
                {
                    return this.Query<SchedulingBase>().Where(t => pnos.Contains(t.OrderNo)).ToList(null, LoadWithViewProperty());
                });
                if (schedulingEt.Count >= 0)
                {
                    // Blank machine codes are dropped and duplicates merged, so orders scheduled
                    // on the same machine yield one code; with no codes left the method returns an
                    // empty list rather than null.
                    List<string> machineCodeList = schedulingEt.Select(p => p.Machine).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
                    if (machineCodeList.Count > 0)
                    {
                        // Result is every resource whose Code appears among the scheduled
                        // machines, with no ordering tied to the input orders.
                        result = this.Query<WipResource>().Where(p => machineCodeList.Contains(p.Code)).ToList(null, LoadWithViewProperty());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 根据工单号组合获取排产的【生产机台】
        /// 当工单号组合对应的生产机置都是一样的，才返回【生产机台】，否则返回null
        /// </summary>
        /// <param name="workOrderNoList"></param>
        /// <returns></returns>
        public virtual WipResource GetSchedulingMachine(List<string> workOrderNoList)
        {
            WipResource result = null;
            if (workOrderNoList != null && workOrderNoList.Count > 0)
            {
                var schedulingEt = workOrderNoList.SplitContains<SchedulingBase, string>(pnos =>
                {
                    return this.Query<SchedulingBase>().Where(t => pnos.Contains(t.OrderNo)).ToList(null, LoadWithViewProperty());
                });
                if (schedulingEt.Count >= 0)
                {
                    // After Distinct, All(p == machineCode) holds only when exactly one distinct
                    // code remains. Example: machines "M1", "M1", "" give "M1" and that resource
                    // is returned; "M1", "M2" give null, as does a list with no machine codes.
                    List<string> machineCodeList = schedulingEt.Select(p => p.Machine).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
                    string machineCode = machineCodeList.FirstOrDefault();
                    if (!machineCode.IsNullOrEmpty() && machineCodeList.All(p => p == machineCode))
                    {
                        // Returns null as well when no WipResource has the shared code.
                        result = this.Query<WipResource>().Where(p => p.Code == machineCode).FirstOrDefault(LoadWithViewProperty());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取超簇工单对应排产记录的【生产机台】
        /// </summary>
        /// <param name="No"></param>
        /// <returns></returns>
        public virtual WipResource GetSchedulingMachineByNo(string No)
        {
            WipResource result = null;
            // Filters on the scheduling record's own No rather than OrderNo; several rows may
            // share it, and the same single-machine rule as above decides the result.
            var schedulingEt = this.Query<SchedulingBase>().Where(t=>t.No== No).ToList(null, LoadWithViewProperty());
            if (schedulingEt.Count >= 0)
            {
                List<string> machineCodeList = schedulingEt.Select(p => p.Machine).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
                string machineCode = machineCodeList.FirstOrDefault();
                if (!machineCode.IsNullOrEmpty() && machineCodeList.All(p => p == machineCode))
                {
                    result = this.Query<WipResource>().Where(p => p.Code == machineCode).FirstOrDefault(LoadWithViewProperty());
                }
            }
            return result;
        }

        /// <summary>
        /// 根据编码获取排产记录
        /// </summary>
        /// <param name="No">排产记录编号</param>
        /// <returns></returns>
        public virtual SchedulingBase GetSchedulingByNo(string No)
        {
            SchedulingBase result = null;
            // FirstOrDefault gives null when no scheduling record has this No.
            result = this.Query<SchedulingBase>().Where(t => t.No == No).FirstOrDefault(LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// 计算彩色轨迹段数
        /// </summary>
        /// <param name="Gauge"></param>
        /// <param name="Color"></param>
        /// <returns></returns>
        private string GetColorT(string Gauge, string Color)
        {
            // Only these six inch gauges are recognised; any other gauge string returns an empty
            // string without parsing Color.
            if (Gauge == "3/8" || Gauge == "3/4" || Gauge == "5/16" || Gauge == "5/8" || Gauge == "3/16" || Gauge == "1/2")
            {
                // Any failure while parsing, such as a non-numeric length or a segment without an
                // 'm' (c_[1] then does not exist), is caught below and turns the whole result into
                // an empty string.
                try
                {
                    string colorT = "";
                    // Color is a '-'-separated list of segments; each is split on 'm', where c_[0]
                    // is the length in metres and c_[1] is the text after the first 'm', and any
                    // further 'm' parts are dropped.
                    string[] colors = Color.Split('-');

                    foreach (var c in colors)
                    {
                        string[] c_ = c.Split('m');
                        // Converts metres to millimetres so it can be divided by the gauge, which
                        // is given in millimetres.
                        double tgc = System.Convert.ToDouble(c_[0]) * 1000;
                        double Gauge_ = 0;
                        // Each gauge is the inch fraction times 25.4 mm, e.g. 3/8 in = 9.525 mm.
                        if (Gauge == "3/8")
                        {
                            Gauge_ = 9.525;
                        }
                        if (Gauge == "3/4")
                        {
                            Gauge_ = 19.05;
                        }
                        if (Gauge == "5/16")
                        {
                            Gauge_ = 7.9375;
                        }
                        if (Gauge == "5/8")
                        {
                            Gauge_ = 15.875;
                        }
                        if (Gauge == "3/16")
                        {
                            Gauge_ = 4.7625;
                        }
                        if (Gauge == "1/2")
                        {
                            Gauge_ = 12.7;
                        }

                        // Rows = length in mm / gauge, rounded with Math.Round's default to-even
                        // midpoint rule. Example: "0.5mX" at 3/8 gives 500 / 9.525 = 52.49, so 52
                        // rows and "0.5m(参考:52行)X".
                        int line = System.Convert.ToInt32(Math.Round(tgc / Gauge_));
                        // Override for 5/8 at 0.1 m: 100 / 15.875 = 6.3 would round to 6, but 7 is
                        // used.
                        if (Gauge == "5/8" && System.Convert.ToDouble(c_[0]) == 0.1)
                        {
                            line = 7;
                        }
                        // A very short segment that rounds to 0 rows still reports 1.
                        if (line == 0)
                        {
                            line = 1;
                        }
                        // Rebuilt segments are joined with '-' in the same order as the input.
                        if (colorT == "")
                        {
                            colorT = c_[0] + "m(参考:" + line.ToString() + "行)" + c_[1];
                        }
                        else
                        {
                            colorT = colorT + "-" + c_[0] + "m(参考:" + line.ToString() + "行)" + c_[1];
                        }
                    }
                    return colorT;
                }
                catch
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 获取创建生产单配置
        /// 使用场景：超簇、圈簇生产单创建配置：默认单位、首道、返工(异常)工位
        /// </summary>
        /// <returns></returns>
        public virtual BillGenerationConfigValue GetBillGenConfig()
        {
            // The config is looked up keyed by the ProductionDesign type, so all three getters
            // below read the same settings.
            var billGenConfig = ConfigService.GetConfig(new BillGenerationConfig(), typeof(ProductionDesign));
            if (billGenConfig == null) throw new Domain.Validation.ValidationException("未找到创建生产单配置项，请在【生产设计】的配置项进行配置".L10N());

            // Unit, first process and rework process IDs are all required, so callers can use
            // .Value on them without further checks.
            if (!billGenConfig.UnitId.HasValue) throw new Domain.Validation.ValidationException("未找到创建生产单默认单位，请在【生产设计】的配置项进行配置".L10N());
            if (!billGenConfig.ProcessId.HasValue) throw new Domain.Validation.ValidationException("未找到创建生产单首道工序，请在【生产设计】的配置项进行配置".L10N());
            if (!billGenConfig.ReworkProcessId.HasValue) throw new Domain.Validation.ValidationException("未找到创建生产单返工工序，请在【生产设计】的配置项进行配置".L10N());

            return billGenConfig;
        }

        /// <summary>
        /// 获取【生产车间首工序(簇绒)】配置（通过配置维护的工序ID）
        /// (【生产车间首工序(簇绒)】用于新工序）
        /// </summary>
        /// <returns></returns>
        public virtual Process GetTuftingProcess()
        {
            var billGenConfig = ConfigService.GetConfig(new BillGenerationConfig(), typeof(ProductionDesign));
            if (billGenConfig == null)
                throw new Domain.Validation.ValidationException("【生产车间首工序(簇绒)】没有配置，请在【生产设计】的配置项进行配置".L10N());
            // Both the loaded Process and a positive ProcessId are required; the Process entity
            // itself is returned, not its ID.
            if (billGenConfig.Process == null || !billGenConfig.ProcessId.HasValue || billGenConfig.ProcessId.Value <= 0)
                throw new Domain.Validation.ValidationException("【生产车间首工序(簇绒)】没有配置，请在【生产设计】的配置项进行配置".L10N());

            return billGenConfig.Process;
        }

        /// <summary>
        /// 获取【生产车间背胶工序】配置（通过配置维护的工序ID）
        /// (【生产车间背胶工序】用于新工序）
        /// </summary>
        /// <returns></returns>
        public virtual Process GetBackGlueProcess()
        {
            var billGenConfig = ConfigService.GetConfig(new BillGenerationConfig(), typeof(ProductionDesign));
            if (billGenConfig == null)
                throw new Domain.Validation.ValidationException("未找到创建生产单配置项，请在【生产设计】的配置项进行配置".L10N());
            // Same rule for the back-glue step: the entity must be present and its ID positive.
            if (billGenConfig.BackGlueProcess == null || !billGenConfig.BackGlueProcessId.HasValue || billGenConfig.BackGlueProcessId.Value <= 0)
                throw new Domain.Validation.ValidationException("未找到创建背胶生产单的【背胶工序】，请在【生产设计】的配置项进行配置".L10N());

            return billGenConfig.BackGlueProcess;
        }

        /// <summary>
        /// Loads every production design whose OANo appears in oaNos, in a single Contains query
        /// with no batching.
        /// </summary>
        public virtual EntityList<ProductionDesign> GetProductionDesignByOANo(List<string> oaNos)
        {
            var ProductionDesignEt = Query<ProductionDesign>().Where(m => oaNos.Contains(m.OANo));
            return ProductionDesignEt.ToList(null, LoadWithViewProperty());
        }

        /// <summary>
        /// Each selected volume segment is replaced by up to two segments sized by its
        /// SuperToBigGood rule: one covering whole big boxes and one for the leftover area. Any
        /// validation error throws before anything is saved.
        /// </summary>
        public virtual void SuperToBig(List<double> prodVolumeIds)
        {
            // Production quantity given to the remainder segment; it is never changed.
            int ltg = 1;
            var ProductionVolumes = this.Resolve<VolumeNoSortieController>().GetProductionVolumes(prodVolumeIds);
            // The list must not be empty; the design of the first volume is used for every volume
            // in the duplicate-number checks.
            var unit = ProductionVolumes.FirstOrDefault().ProductionDesignId;//根据订单带出大货
            // Existing volumes of that design, used below to reject volume numbers that already
            // exist.
            var BigProductionVolumes = this.Resolve<ProductionDesignController>().GetProductionVolume(unit);
            EntityList<ProductionVolume> ProductionVolumeList = new EntityList<ProductionVolume>();
            //开始转换参数
            foreach (var ProductionVolume in ProductionVolumes)
            {
                var prefix = ProductionVolume.Prefix;
                var startBoxNum = ProductionVolume.StartBoxNum;
                var smallLong = ProductionVolume.VolumeLong;
                var smallWidth = ProductionVolume.Width;
                var boxQty = ProductionVolume.BoxQty;
                var area = ProductionVolume.Area;
                

                // A segment already referenced by work order details cannot be converted.
                if (ProductionVolume.ProductionWorkOrderDtlList.Count!=0)
                {
                    throw new Domain.Validation.ValidationException("卷号段【{0}】已关联工单,请先删除后再转换".L10nFormat(ProductionVolume.VolumeNo));
                }

                // Only an area of exactly zero is rejected here; the area drives the box count
                // below.
                if (area==0)
                {
                    throw new Domain.Validation.ValidationException("卷号段【{0}】面积必须大于0".L10nFormat(ProductionVolume.VolumeNo));
                }

                var ContractNo = ProductionVolume.ProductionDesign.ContractNo;
                var ContractLineNo = ProductionVolume.ContractLineNo;
                // Contract number and line number identify the sale order detail whose item name
                // selects the conversion rule.
                if (ContractNo == "" || ContractLineNo == "")
                {
                    throw new Domain.Validation.ValidationException("获取合同号、合同行号失败！".L10N());
                }
                var saleOrderDetailN = this.Query<SaleOrderDetail>().Where(p => p.SaleOrder.Code==ContractNo && p.LineNo == ContractLineNo).FirstOrDefault();
                if (saleOrderDetailN == null)
                {
                    throw new Domain.Validation.ValidationException("获取销售订单失败！".L10N());
                }
                int boxNum = 0;//箱数
                int yushu = 0;//余数
                //获取超市转大货对应的产品的规则转大货
                var itemName = saleOrderDetailN.Item.Name;
                //计算需要转的箱数和剩余的加到另外一列
                var superToBigGoodEt = this.Query<SuperToBigGood>().Where(p =>p.SmallLong==smallLong && p.SmallWidth== smallWidth&&p.ItemName== itemName).OrderBy(p=>p.BigLong).FirstOrDefault();
                if (superToBigGoodEt == null)
                {
                    throw new Domain.Validation.ValidationException("卷号段【{0}】关联大货信息失败，请配置超市草转大货规则".L10nFormat(ProductionVolume.VolumeNo));
                }
                var bigLong = superToBigGoodEt.BigLong;
                var bigWidth = superToBigGoodEt.BigWidth;
                // Guards the division below, since the ratio divides by big length × big width.
                if(bigLong * bigWidth == 0)
                {
                    throw new Domain.Validation.ValidationException("卷号段【{0}】关联的大货长宽不可为0".L10nFormat(ProductionVolume.VolumeNo));

                }
                // Ratio of the segment area to one big box. Example: big box 25 × 2 = 50; an area
                // of 100 gives 2.0, so 2 boxes and no remainder; an area of 120 gives 2.4, so 2
                // boxes and a remainder segment.
                var command = Convert.ToDecimal(area) / (bigLong * bigWidth);//计算比例
                boxNum = Convert.ToInt32(Math.Floor(command));//取箱数整数
                yushu = 0;
                if (command>boxNum)//取箱数剩余小于1
                {
                    yushu = 1;
                }
                // When the area is smaller than one big box (boxNum 0), only the remainder segment
                // is created.
                if (boxNum>0)
                {
                    //开始转换卷号段
                    decimal endBoxNum = 0;//结束箱号
                    if (boxNum > 0)
                    {
                        // Whole boxes take consecutive numbers from the original start. Example:
                        // prefix "A", start 5, 2 boxes gives end 6 and volume number "A5-6".
                        endBoxNum = startBoxNum + boxNum - 1;
                        var productionVolumeN = new CYVIVO.MES.ProductionVolumes.ProductionVolume();


                        //判断是否已存在箱号,需要唯一性
                        var everl = BigProductionVolumes
                            .Where(p => p.VolumeNo == prefix + System.Convert.ToInt32(startBoxNum).ToString() + "-" + System.Convert.ToInt32(endBoxNum).ToString()).FirstOrDefault();
                        // The new volume number must not already exist among the design's volumes,
                        // or the conversion stops.
                        if (everl != null)
                        {
                            throw new Domain.Validation.ValidationException(("已存在重复卷号段" + prefix + System.Convert.ToInt32(startBoxNum).ToString() + "-" + System.Convert.ToInt32(endBoxNum).ToString() + "，请修改现有卷号段之后再转换！").L10N());
                        }
                        // Clone copies the original's fields first; the assignments below then
                        // overwrite size and quantity, and OldVolumeId keeps the link to the
                        // segment being replaced.
                        productionVolumeN.Clone(ProductionVolume);
                        productionVolumeN.OldVolumeId = ProductionVolume.Id;
                        productionVolumeN.VolumeNo = prefix + System.Convert.ToInt32(startBoxNum).ToString() + "-" + System.Convert.ToInt32(endBoxNum).ToString();
                        productionVolumeN.StartBoxNum = startBoxNum;
                        productionVolumeN.EndBoxNum = endBoxNum;
                        productionVolumeN.VolumeLong = bigLong;
                        productionVolumeN.Width = bigWidth;
                        productionVolumeN.BoxQty = boxNum;
                        productionVolumeN.SingleBoxQty = 0;
                        productionVolumeN.BoxTotalQty = 0;
                        productionVolumeN.ProductionVolumeLong = bigLong;
                        productionVolumeN.ProductionWidth = bigWidth;
                        productionVolumeN.ProductionVolumeQty = boxNum;
                        productionVolumeN.ProductionVolumeNo = prefix + System.Convert.ToInt32(startBoxNum).ToString() + "-" + System.Convert.ToInt32(endBoxNum).ToString();
                        productionVolumeN.SingleRollLen = Math.Round(bigLong, 3);
                        productionVolumeN.SingleRollArea = Math.Round(bigLong * bigWidth, 3);
                        // Area here is whole big boxes only, so any leftover area goes to the
                        // remainder segment.
                        productionVolumeN.Area = bigLong * bigWidth * boxNum;
                        productionVolumeN.OldSupLong = smallLong;
                        productionVolumeN.OldSupWidth = smallWidth;
                        productionVolumeN.SuperToBig = YesNo.Yes;//是否超市转大货
                        ProductionVolumeList.Add(productionVolumeN);
                    }
                }
                // The leftover area becomes one extra box numbered right after the whole boxes.
                // Example: start 5 with 2 boxes gives box 7, "A7-7".
                if (yushu == 1)
                {
                    //锁定卷号启始至结束
                    var VolumeNo = startBoxNum + boxNum;
                    // Area left after the whole boxes. Example: 120 - 50 × 2 = 20.
                    decimal totalLong = Convert.ToDecimal(area - bigLong * bigWidth * boxNum);//扣减箱数后剩余的面积
                    // Length of that leftover at the big width. Example: 20 / 2 = 10.
                    decimal tstotal = Convert.ToDecimal(totalLong / bigWidth);//扣减箱数后剩余的长度
                    // Production length is rounded up to a whole multiple of the small length.
                    // Example: with small length 4, ceil(10 / 4) × 4 = 12.
                    decimal volumeLong = Math.Ceiling(tstotal / smallLong) * smallLong;//从长度至最接近的倍数
                    var productionVolumeN = new CYVIVO.MES.ProductionVolumes.ProductionVolume();
                    //判断是否已存在箱号,需要唯一性
                    var everl = BigProductionVolumes
                        .Where(p => p.VolumeNo == prefix + Convert.ToInt32(VolumeNo).ToString() + "-" + Convert.ToInt32(VolumeNo).ToString()).FirstOrDefault();
                    
                    if (everl != null)
                    {
                        throw new Domain.Validation.ValidationException(("已存在重复卷号段" + prefix + System.Convert.ToInt32(VolumeNo).ToString() + "-" + System.Convert.ToInt32(VolumeNo).ToString() + "，请修改现有卷号段之后再转换！").L10N());
                    }
                    productionVolumeN.Clone(ProductionVolume);
                    productionVolumeN.OldVolumeId = ProductionVolume.Id;
                    productionVolumeN.VolumeNo = prefix + System.Convert.ToInt32(VolumeNo).ToString() + "-" + System.Convert.ToInt32(VolumeNo).ToString();
                    productionVolumeN.StartBoxNum = VolumeNo;
                    productionVolumeN.EndBoxNum = VolumeNo;
                    // VolumeLong keeps the exact leftover length (10 in the example), while
                    // ProductionVolumeLong holds the rounded-up length (12).
                    productionVolumeN.VolumeLong = tstotal;
                    productionVolumeN.Width = bigWidth;
                    productionVolumeN.BoxQty = 1;
                    productionVolumeN.SingleBoxQty = 0;
                    productionVolumeN.BoxTotalQty =0;
                    productionVolumeN.ProductionVolumeLong = volumeLong;
                    productionVolumeN.ProductionWidth = bigWidth;
                    productionVolumeN.ProductionVolumeQty = ltg;
                    productionVolumeN.ProductionVolumeNo = prefix + System.Convert.ToInt32(VolumeNo).ToString() + "-" + System.Convert.ToInt32(VolumeNo).ToString();
                    productionVolumeN.SingleRollLen = Math.Round(tstotal, 3);//单卷长
                    productionVolumeN.SingleRollArea = Math.Round(totalLong, 3);//单卷面积
                    productionVolumeN.Area = totalLong;
                    productionVolumeN.OldSupLong = smallLong;
                    productionVolumeN.OldSupWidth = smallWidth;
                    productionVolumeN.SuperToBig = YesNo.Yes;//是否超市转大货
                    ProductionVolumeList.Add(productionVolumeN);
                }

                // The original is only marked deleted here; the delete happens when
                // ProductionVolumes is saved below.
                ProductionVolume.PersistenceStatus = PersistenceStatus.Deleted;
            }
            // New segments are saved first, then the deleted originals, both inside one MES
            // transaction scope. Complete is reached only after both saves return.
            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(ProductionVolumeList);
                RepositoryFactory.Save(ProductionVolumes);
                scope.Complete();
            }
        }
    }
}
