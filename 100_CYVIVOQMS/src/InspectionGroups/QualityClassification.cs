/*
 * Presents item categories of WorkBench type as tree-structured quality classifications. A SQL
 * view joins the category table to the level table, and a read-only property exposes the level's
 * number. InvOrg support and phantoms are enabled, and searches go through
 * QualityClassificationCriteria.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.QMS.InspectionGroups
{
    [Serializable, RootEntity]
    [DisplayMember("Code")]
    [Label("质量分类")]
    [ConditionQueryType(typeof(QualityClassificationCriteria))]
    public class QualityClassification : ItemCategory
    {
        [Label("层级数")]
        public static readonly Property<int> LevelNumberProperty = P<QualityClassification>.RegisterReadOnly(e => e.LevelNumber, p => p.Level.LevelNumber, ItemCategory.LevelProperty);
        public int LevelNumber { get { return GetProperty(LevelNumberProperty); } }

        public QualityClassification() { }
    }

    class QualityClassificationConfig : EntityConfig<QualityClassification>
    {
        protected override void ConfigMeta()
        {
            // Table and column names are read from the ItemCategory and ItemCategoryLevel
            // metadata, not written out, so the view follows their configured names.
            EntityMeta itemCategoryMeta = RepositoryFactory.Find<ItemCategory>().EntityMeta;
            EntityMeta itemCategoryLevelMeta = RepositoryFactory.Find<ItemCategoryLevel>().EntityMeta;
            string levelIdColumnName = itemCategoryMeta.Property(ItemCategory.LevelIdProperty).ColumnMeta.ColumnName;
            string levelIdColumnName1 = itemCategoryLevelMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            string viewSql = string.Empty;
            // While DbMigration.IsRuning is true the view text stays empty, and MapView is given
            // an empty string.
            if (!DbMigration.IsRuning)
            {
                // Builds a string of the form "(select q.* from <category table> q join <level
                // table> l on l.<id column>=q.<level id column> and q.type_ = '<n>')", where n is
                // the integer value of CategoryType.WorkBench. The inner join leaves out any
                // category whose level row is missing.
                viewSql = "(select q.* from " + itemCategoryMeta.TableMeta.TableName +
                    " q join " + itemCategoryLevelMeta.TableMeta.TableName + " l on l." + levelIdColumnName1 + "=q." + levelIdColumnName +
                              " and q.type_ = '" + ((int)CategoryType.WorkBench).ToString() + "')";
            }
            Meta.MapView(viewSql).MapAllProperties();
            Meta.EnablePhantoms();
            Meta.EnableInvOrg();
            // Marks the entity as a tree, matching the parent-child structure of item categories.
            Meta.IsTreeEntity = true;

        }
    }
}
