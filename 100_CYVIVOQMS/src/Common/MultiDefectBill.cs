/*
 * Gives bills that can carry several defects a comma-separated list of defect ids in DefectCodes,
 * plus text fields that are filled from that list. MultiDefectBillEntityConfig sets four of the
 * string columns to 2000 characters. MultiDefectBillController.SetDefects collects the DefectCodes
 * of every bill in a list and turns them into one distinct id list through ConvertDefectIds. It
 * then fetches all those defects in a single DefectController call and writes each bill's joined
 * codes and category descriptions back onto that bill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    [Serializable, RootEntity]
    [Label("多缺陷单据基类")]
    public class MultiDefectBill : DataEntity
    {
        /// <summary>
        /// 缺陷描述
        /// </summary>
        [Label("缺陷描述"), MaxLength(2000)]
        public static readonly Property<string> DefectDescriptionProperty
            = P<MultiDefectBill>.Register(e => e.DefectDescription);

        public string DefectDescription
        {
            get { return GetProperty(DefectDescriptionProperty); }
            set { this.SetProperty(DefectDescriptionProperty, value); }
        }

        /// <summary>
        /// 缺陷代码
        /// </summary>
        [Label("缺陷代码"), MaxLength(2000)]
        public static readonly Property<string> DefectCodesProperty
            = P<MultiDefectBill>.Register(e => e.DefectCodes);

        public string DefectCodes
        {
            get { return GetProperty(DefectCodesProperty); }
            set { this.SetProperty(DefectCodesProperty, value); }
        }


        [Label("缺陷代码")]
        public static readonly Property<string> JoinDefectCodesProperty = P<MultiDefectBill>.Register(e => e.JoinDefectCodes);

        public string JoinDefectCodes
        {
            get { return GetProperty(JoinDefectCodesProperty); }
            set { this.SetProperty(JoinDefectCodesProperty, value); }
        }


        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<MultiDefectBill>.Register(e => e.JoinDefectCodeDescriptions);

        [Label("缺陷代码描述")]
        public string JoinDefectCodeDescriptions
        {
            get { return GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { this.SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }


        [Label("缺陷分类描述")]
        public static readonly Property<string> JoinCategoryDescriptionsProperty = P<MultiDefectBill>.Register(e => e.JoinCategoryDescriptions);

        public string JoinCategoryDescriptions
        {
            get { return GetProperty(JoinCategoryDescriptionsProperty); }
            set { this.SetProperty(JoinCategoryDescriptionsProperty, value); }
        }
    }

    public class MultiDefectBillEntityConfig<T> : EntityConfig<T> where T : MultiDefectBill
    {
        protected void InitConfigMeta()
        {
            // DefectDescription is not listed here; its length comes only from its MaxLength
            // attribute.
            Meta.Property(MultiDefectBill.DefectCodesProperty).ColumnMeta.HasLength(2000);
            Meta.Property(MultiDefectBill.JoinDefectCodesProperty).ColumnMeta.HasLength(2000);
            Meta.Property(MultiDefectBill.JoinDefectCodeDescriptionsProperty).ColumnMeta.HasLength(2000);
            Meta.Property(MultiDefectBill.JoinCategoryDescriptionsProperty).ColumnMeta.HasLength(2000);
        }
    }

    public class MultiDefectBillController : DomainController
    {
        public virtual void SetDefects<T>(EntityList<T> list) where T : MultiDefectBill
        {
            // Bills without defect ids are dropped first, so a list where every DefectCodes is
            // empty makes no lookup at all.
            var noteBills = list.Where(p => StringExtension.IsNotEmpty(p.DefectCodes)).ToList();
            if (!noteBills.Any()) return;

            // All bills share one lookup: for example, DefectCodes "3,5" and "5,7" become ids 3, 5
            // and 7 and a single query.
            var defects = GetDefects(noteBills.Select(p => p.DefectCodes).ToList());
            if (defects.Any())
            {
                foreach (var noteBill in noteBills)
                {
                    if (StringExtension.IsNullOrEmpty(noteBill.DefectCodes))
                    {
                        continue;
                    }

                    // Throws if any part is not numeric; empty parts, as in "12,,15", are skipped.
                    var tempIds = noteBill.DefectCodes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList().ConvertAll(Convert.ToDouble);
                    if (tempIds.Any())
                    {
                        // Joined codes follow the order of the fetched defects, not the order
                        // written in DefectCodes. Ids with no matching defect are left out, so a
                        // bill whose ids all miss gets an empty string.
                        noteBill.JoinDefectCodes = string.Join(",",
                            defects.Where(p => tempIds.Contains(p.Id)).Select(p => p.Code));
                        noteBill.JoinCategoryDescriptions = string.Join(",",
                            defects.Where(p => tempIds.Contains(p.Id)).Select(p => p.CategoryDescription));
                    }
                }
            }
        }

        /// <summary>
        /// The strings are parsed before DefectController is resolved, so an unparsable id throws
        /// before any query runs.
        /// </summary>
        public virtual EntityList<Defect> GetDefects(List<string> defectIds)
        {
            var defectIdList = ConvertDefectIds(defectIds);
            return AppRuntime.Service.Resolve<DefectController>().GetDefectsByIds(defectIdList);
        }

        public virtual EntityList<Defect> GetDefects(List<double> defectIds)
        {
            // Skips parsing and passes the ids straight to DefectController.
            return AppRuntime.Service.Resolve<DefectController>().GetDefectsByIds(defectIds);
        }


        /// <summary>
        /// Wraps one comma-separated id string, such as "3,5", in a one-item list.
        /// </summary>
        public virtual EntityList<Defect> GetDefects(string defectIds)
        {
            return GetDefects(new List<string>() {defectIds});
        }

        public virtual List<double> ConvertDefectIds(List<string> defectIds)
        {

            var returnValues = new List<double>();
            // Null or empty input returns an empty list instead of throwing.
            if (defectIds == null || defectIds.Count <= 0)
            {
                return returnValues;
            }
            var idsArrayList = defectIds
                .Select(p => p.Split(',')).Distinct().Where(p => p.IsNotEmpty()).ToList();

            foreach (var idsArray in idsArrayList)
            {
                foreach (var idString in idsArray)
                {
                    if (!string.IsNullOrEmpty(idString))
                    {
                        var id = Convert.ToDouble(idString);
                        returnValues.Add(id);
                    }
                }
            }

            if (defectIds != null || defectIds.Count > 0)
            {
                // Duplicates across strings are removed here: "3,5" and "5,7" give 3, 5, 7, in the
                // order first seen.
                returnValues = returnValues.Distinct().ToList();
            }
            return returnValues;
        }

        public virtual List<double> ConvertDefectIds(string defectIds)
        {
            return ConvertDefectIds(new List<string>() { defectIds });
        }

    }
}
