/*
 * Handles the rows of a pullout-force fixture bill: marking kept samples, creating ExtraDraw rows,
 * bulk-setting OK results and loading rows with their test data. It also holds a label printable
 * and an empty numbering config. Both ExtraDraw overloads take the same path: they look up
 * PulloutStandard limits by model and read all PulloutSample rows in GetIndex order. They then
 * build one Pending detail per source record with a generated Id, attach one test and one retest
 * row per sample location, and save all details in a single call. The printable joins each detail
 * with its FixtureBill header into one Separator-delimited string.
 */
namespace CYVIVO.PQC.Fixtures
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using CYVIVO.Domain;
    using System.Linq;
    using CYVIVO.Common;
    using CYVIVO.Common.Prints;
    using CYVIVO.Common.Sort;
    using CYVIVO.QMS.Common;
    using CYVIVO.PQC.PatrolInspBills;
    using CYVIVO.PQC.PatrolInspBills.Glue;
    using CYVIVO.PQC.PatrolInspBills.Glue.ViewModels;
    using CYVIVO.PQC.PulloutStandards;
    //新增拔脱力检验单明细控制器
    public class FixtureBillDetailController : DomainController
    {
        /// <summary>
        /// Reloads every detail of the bill named by the first item, so the list must not be empty
        /// and its items are expected to share that bill. Items whose own BillStatus is Cancel are
        /// skipped, as are items whose Id is not among the reloaded rows. The whole reloaded list
        /// is saved, including rows left unchanged.
        /// </summary>
        public virtual void KeepSamples(EntityList<FixtureBillDetail> list)
        {
            var entitys = this.Query<FixtureBillDetail>().Where(p => p.FixtureBillId == list[0].FixtureBillId).ToList();
            list.ForEach(p =>
            {
                if(p.BillStatus != InspectionStatus.Cancel)
                {
                    var entity = entitys.Where(q => q.Id == p.Id).FirstOrDefault();
                    if(entity != null)
                    {
                        entity.IsKeepSamples = true;
                    }
                }
            });
            RepositoryFactory.Save(entitys);
        }

        /// <summary>
        /// Only NG rows count, and each distinct GluePatrolInspDetailId yields one new detail, so
        /// two NG rows pointing at the same glue detail create a single row. With no NG rows, the
        /// loop never runs, so list[0] is not read and nothing is created.
        /// </summary>
        public virtual void ExtraDraw(EntityList<FixtureBillDetail> list)
        {
            var ids = list.Where(p => p.InspectionResult == InspectionResult.NG).Select(p => p.GluePatrolInspDetailId).Distinct().ToList().ToArray(); //去重复
            var gluePatrolInspDetails = this.Query<GluePatrolInspDetail>().Where(p => ids.Contains(p.Id))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Loads the standards for all involved models in one query instead of one query per
            // glue detail.
            var models = gluePatrolInspDetails.Select(p => p.Model).Distinct().ToList().ToArray();
            var standards = this.Query<PulloutStandard>().Where(p => models.Contains(p.Model))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Every new detail gets the same sample locations in GetIndex order, so test rows are
            // added in that order.
            var pulloutSamples = RF.GetAll<PulloutSample>();
            var pulloutSamplesOrder = pulloutSamples.OrderBy(f => f.GetIndex());
           
            var fixtureBillDetails = new EntityList<FixtureBillDetail>();
            gluePatrolInspDetails.ForEach(p =>
            {
                // When no standard exists for the model, standard is null and all six limits stay
                // null. If several exist, the first one found is used.
                var standard = standards.Where(q => q.Model == p.Model).FirstOrDefault();
                // A missing shift is filled from PatrolInspBillController.GetShiftByDbTime,
                // resolved anew for each detail that lacks one. Pullout is read through
                // GluePatrolInsp.ProductionNote.
                var fixtureBillDetail = new FixtureBillDetail()
                {
                    FixtureBillId = list[0].FixtureBillId,
                    GluePatrolInspDetailId = p.Id,
                    Line = p.LineName,//线别
                    Shift =p.Shift ?? AppRuntime.Service.Resolve<PatrolInspBillController>().GetShiftByDbTime(),//班次
                    VolumeNo = p.VolumeNo, //油墨组号
                    GlueName = p.GlueName,//胶水编码
                    SilkName = p.SilkName,//丝印编码
                    Model = p.Model,//型号
                    ItemId = p.ItemId,//款补ID
                    Color = p.Volume?.Color,//颜色
                    Pullout = p.GluePatrolInsp.ProductionNote.Pullout, //拔脱分类为真代表 正拔 
                    GlueMaxLimit = standard?.GlueMaxLimit,//胶水最大值
                    GlueMinLimit = standard?.GlueMinLimit,//胶水最小值
                    SingleMaxLimit = standard?.SingleMaxLimit,//单针最大值
                    SingleMinLimit = standard?.SingleMinLimit,//单针最小值
                    TuftingMaxLimit = standard?.TuftingMaxLimit,//簇状最大值
                    TuftingMinLimit = standard?.TuftingMinLimit,//簇状最小值
                    InspectionType = FixtureBillDetailType.ExtraDraw,//拔脱类型
                    InspectionStatus = InspectionStatus.Pending//检验状态
                };
                // The Id must be set here, because the child rows built next copy it into
                // FixtureBillDetailId.
                fixtureBillDetail.GenerateId();
                // For example, with three sample locations each detail gets three test rows and
                // three retest rows, each starting with AvgJudge true.
                pulloutSamplesOrder.ForEach(q =>
                 {
                     var fixtureBillTest = new FixtureBillTest()
                     {
                         FixtureBillDetailId = fixtureBillDetail.Id,
                         SampleLocation = q.SampleLocation,
                         AvgJudge = true
                     };
                     fixtureBillDetail.FixtureBillTestList.Add(fixtureBillTest);

                     var fixtureBillReTest = new FixtureBillReTest()
                     {
                         FixtureBillDetailId =  fixtureBillDetail.Id,
                         SampleLocation = q.SampleLocation,
                         AvgJudge = true
                     };
                     fixtureBillDetail.FixtureBillReTestList.Add(fixtureBillReTest);
                 });
                fixtureBillDetails.Add(fixtureBillDetail);

            });
            // All new details, with their test and retest lists, are saved together.
            RepositoryFactory.Save(fixtureBillDetails);
        }

        /// <summary>
        /// 领料自动创建拔脱力明细
        /// </summary>
        /// <param name="billId">拔脱力主表ID</param>
        /// <param name="data">抽检单信息</param>
        public virtual void ExtraDraw(double billId, List<GluePatrolInspDtlVM> data)
        {
            // Unlike the other overload, the standards go into a dictionary keyed by Model.
            // ToDictionary throws if two standards share a model, rather than picking the first.
            var models = data.Select(p => p.ProductModel).Distinct().ToArray(); //型号
            var standards = this.Query<PulloutStandard>().Where(p => models.Contains(p.Model))
                .ToList().ToDictionary(p => p.Model);
            var pulloutSamples = RF.GetAll<PulloutSample>();
            var pulloutSamplesOrder = pulloutSamples.OrderBy(f => f.GetIndex());
            // The default shift comes from BillBaseController and is resolved once, before the
            // loop, for every item without a WorkShift.
            var defaultShift = AppRuntime.Service.Resolve<BillBaseController>().GetShiftByDbTime();

            var fixtureBillDetails = new EntityList<FixtureBillDetail>();
            data.ForEach(p =>
            {
                // If the model has no standard, TryGetValue leaves standard null, so the limits
                // stay null.
                standards.TryGetValue(p.ProductModel, out var standard);
                var fixtureBillDetail = new FixtureBillDetail
                {
                    FixtureBillId = billId,
                    GluePatrolInspDetailId = p.Id,
                    Line = p.MachineName,//线别
                    Shift = p.WorkShift ?? defaultShift,//班次
                    VolumeNo = p.VolumeNoSortie, //油墨组号
                    Model = p.ProductModel,//型号
                    ItemId = p.ItemId,//款补ID
                    SilkName = p.SilkName,
                    Pullout = p.Pullout, //拔脱分类为真代表 正拔 
                    GlueMaxLimit = standard?.GlueMaxLimit,//胶水最大值
                    GlueMinLimit = standard?.GlueMinLimit,//胶水最小值
                    SingleMaxLimit = standard?.SingleMaxLimit,//单针最大值
                    SingleMinLimit = standard?.SingleMinLimit,//单针最小值
                    TuftingMaxLimit = standard?.TuftingMaxLimit,//簇状最大值
                    TuftingMinLimit = standard?.TuftingMinLimit,//簇状最小值
                    InspectionType = FixtureBillDetailType.ExtraDraw,//拔脱类型
                    InspectionStatus = InspectionStatus.Pending//检验状态
                };
                // The Id is generated before the child rows below copy it.
                fixtureBillDetail.GenerateId();
                pulloutSamplesOrder.ForEach(q =>
                {
                    var fixtureBillTest = new FixtureBillTest
                    {
                        FixtureBillDetailId = fixtureBillDetail.Id,
                        SampleLocation = q.SampleLocation,
                        AvgJudge = true
                    };
                    fixtureBillDetail.FixtureBillTestList.Add(fixtureBillTest);

                    var fixtureBillReTest = new FixtureBillReTest
                    {
                        FixtureBillDetailId = fixtureBillDetail.Id,
                        SampleLocation = q.SampleLocation,
                        AvgJudge = true
                    };
                    fixtureBillDetail.FixtureBillReTestList.Add(fixtureBillReTest);
                });
                fixtureBillDetails.Add(fixtureBillDetail);

            });
            RepositoryFactory.Save(fixtureBillDetails);
        }

        /// <summary>
        /// Runs one bulk UPDATE in the database without loading entities. Rows in detailIds get
        /// IsOneKeyOk true, status Doing and result OK, and ids that match no row change nothing.
        /// </summary>
        public virtual void OneKeyOk(List<double> detailIds)
        {
            DB.Update<FixtureBillDetail>()
                .Set(p => p.IsOneKeyOk, true)
                .Set(p => p.InspectionStatus, InspectionStatus.Doing)
                .Set(p=>p.InspectionResult,InspectionResult.OK)
                .Where(p => detailIds.Contains(p.Id)).Execute();
        }

        /// <summary>
        /// The query, with view properties loaded eagerly, runs for each id set that SplitContains
        /// passes in as splitIds.
        /// </summary>
        public virtual EntityList<FixtureBillDetail> GetFixtureBillDetails(List<double> ids)
        {
            return ids.SplitContains(splitIds =>
           {
               EagerLoadOptions eager = new EagerLoadOptions().LoadWithViewProperty();
               return this.Query<FixtureBillDetail>().Where(p => splitIds.Contains(p.Id)).ToList(null, eager);
           });
        }


        /// <summary>
        /// 根据限制条件 获取抽检拔脱力明细打印模版
        /// </summary>
        /// <returns></returns>
        public virtual PrintTemplate GetFixtureBillDetailPrintTemplate()
        {
            // Templates are looked up by the printable's "FullName,AssemblyName" key, and the
            // first is returned, or null when none exists.
            PrintTemplate template = AppRuntime.Service.Resolve<PrintsController>().GetPrintTemplates(typeof(FixtureBillDetailPrintable).FullName + "," + typeof(FixtureBillDetailPrintable).Assembly.GetName().Name, true)
                .FirstOrDefault();
            return template;
        }

        /// <summary>
        /// 获取拔脱力详细的测试数据 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual EntityList<FixtureBillTest> GetFixtureBillTest(double id)
        {
            // Rows are ordered by Id so the test data for one detail comes back in a fixed order.
            return this.Query<FixtureBillTest>().Where(p => p.FixtureBillDetailId == id)
                .OrderBy(p => p.Id)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取拔脱力详细的复测数据 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual EntityList<FixtureBillReTest> GetFixtureBillReTest(double id)
        {
            // Same lookup as GetFixtureBillTest, but for retest rows.
            return this.Query<FixtureBillReTest>().Where(p => p.FixtureBillDetailId == id)
                .OrderBy(p => p.Id)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

    }



    /// <summary>
    /// 拔脱力测试 样块贴纸打印
    /// </summary>
    [Serializable]
    [DisplayName("样块标签打印")]
    public class FixtureBillDetailPrintable : LabelPrintable<FixtureBillDetail>
    {
        /// <summary>
        /// Written after every value that ConverterData appends.
        /// </summary>
        public override char Separator => '▒';
        /// <summary>
        /// 返回属性Key List
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // The twelve extra column names are added after the base columns only when type is
            // exactly FixtureBillDetail. With the default null type, only the base columns come
            // back.
            var columns = base.GetPropertys(type).ToList();
            if (type == ((typeof(FixtureBillDetail))))
            {
                columns.Add("样块编码");
                columns.Add("合同号");
                columns.Add("客户名称");
                columns.Add("底背组合");
                columns.Add("行距");
                columns.Add("针距");
                columns.Add("取量位置(左)");
                columns.Add("取量位置(中)");
                columns.Add("取量位置(右)");
                columns.Add("干胶量(左)");
                columns.Add("干胶量(中)");
                columns.Add("干胶量(右)");
            }
            return columns;
        }
        /// <summary>
        /// 返回实体列表数据Value List
        /// </summary>
        public override string ConverterData(object data)
        {
            // Starts from the base string and appends each header or detail value followed by
            // Separator.
            string res = base.ConverterData(data);
            if (data is FixtureBillDetail)
            {
                var record = data as FixtureBillDetail;
                var fixture = record.FixtureBill;
                // If the detail has no FixtureBill loaded, nothing is appended and only the base
                // string is returned.
                if (record != null && fixture != null)
                {
                    res += fixture.SampleBlockNo + Separator;
                    res += fixture.ContractNo + Separator;
                    res += fixture.CustomerName + Separator;
                    res += record.ItemBaseCloth + Separator;
                    res += record.ItemGauge + Separator;
                    res += record.ItemStitchRate + Separator;
                    res += "整左" + Separator;
                    // First throws if no test row has the location "整左". A null DryGlueQty gives
                    // an empty value. The format "0.#####" keeps up to five decimals, so 1.234567
                    // prints as "1.23457" and 2 prints as "2".
                    res += record.FixtureBillTestList.Where(p => p.SampleLocation == "整左").First().DryGlueQty?.ToString("0.#####") + Separator;
                    res += "整中" + Separator;
                    // Same lookup and format for the "整中" location.
                    res += record.FixtureBillTestList.Where(p => p.SampleLocation == "整中").First().DryGlueQty?.ToString("0.#####") + Separator;
                    res += "整右" + Separator;
                    // Same lookup and format for the "整右" location.
                    res += record.FixtureBillTestList.Where(p => p.SampleLocation == "整右").First().DryGlueQty?.ToString("0.#####") + Separator;
                }
            }
            return res;
        }
        /// <summary>
        /// 可选打印数据
        /// </summary>
        public override IEnumerable<object> GetSimpleDatas()
        {
            // When the base yields null or nothing, one blank FixtureBillDetail is returned, so
            // callers always receive at least one item.
            var res = base.GetSimpleDatas();
            if (res == null || res.Count() == 0)
                res = new EntityList<FixtureBillDetail> { new FixtureBillDetail() };
            return res;
        }
    }

    /// <summary>
    /// 拔脱力测试 编码规则
    /// </summary>
    [DisplayName("工装拔脱力测试编码规则")]
    [Description("工装拔脱力测试编码规则")]
    public class FixtureBillNumberConfig : CYVIVO.Common.Configs.CommonConfigs.NoConfig
    {
    }

}
