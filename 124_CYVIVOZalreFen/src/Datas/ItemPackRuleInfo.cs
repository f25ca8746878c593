/*
 * Describes an item's packaging rule. ItemPackRuleInfo ties one item to a package rule and holds a
 * list of ItemPackageRuleDetailInfo levels. Each level has its quantity, dimensions, label and
 * print flags, numbering and template references, and package unit. Neither class computes
 * anything, so Volume is stored next to Length, Width and Height rather than derived from them.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.ZalreFen.Datas
{
    public class ItemPackRuleInfo
    {
        public double Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsDefault { get; set; }

        public double PackageRuleId { get; set; }

        public string PackageRuleCode { get; set; }

        public double ItemId { get; set; }

        public string ItemCode { get; set; }

        /// <summary>
        /// DetailInfos is not created here and stays null until a caller assigns a list.
        /// </summary>
        public List<ItemPackageRuleDetailInfo> DetailInfos { get; set; }

        public bool IsDelete { get; set; }

        public DateTime UpdateDate { get; set; }
    }

    public class ItemPackageRuleDetailInfo
    {
        /// <summary>
        /// Index is a double kept separately from Id; nothing here sorts or validates the detail
        /// levels by it.
        /// </summary>
        public double Index { get; set; }

        public double Id { get; set; }

        public decimal Qty { get; set; }

        /// <summary>
        /// Qty and LevelQty are independent non-nullable decimals starting at 0; no level quantity
        /// is multiplied out here.
        /// </summary>
        public decimal LevelQty { get; set; }

        public string Description { get; set; }

        public bool IsPackage { get; set; }

        public bool IsOutStockLabel { get; set; }

        public bool IsInStockLabel { get; set; }


        public decimal Length { get; set; }


        public decimal Width { get; set; }


        public decimal Height { get; set; }


        public decimal Volume { get; set; }


        public decimal Weight { get; set; }


        public bool IsPrint { get; set; }


        public bool IsMinPacking { get; set; }


        public bool IsSequence { get; set; }


        public double? NumberRuleId { get; set; }

        public string NumberRuleCode { get; set; }


        public double? PrintTemplateId { get; set; }

        public string PrintTemplateName { get; set; }

        public double PackageUnitId { get; set; }

        public string PackageUnitCode { get; set; }

        public string PackageUnitName { get; set; }

        public bool IsMasterUnit { get; set; }
    }
}
