/*
 * Sets up the list view for color recipe records. The default commands are replaced by export
 * alone, and the record's columns are then declared in one ordered sequence, with nearly every
 * column read-only.
 */
using Microsoft.Win32;
using CYVIVO.MES;
using System.Windows;

namespace CYVIVO.Wpf.MES.ColorRecipeRecords
{
    public class ColorRecipeRecordViewConfig : WPFViewConfig<global::CYVIVO.MES.ColorRecipeRecords.ColorRecipeRecord>
    {
        /// <summary>
        /// Overrides the base hook for list configuration. It only registers commands and columns
        /// and reads no data.
        /// </summary>
        protected override void ConfigListView()
        {
            // The commands are cleared before Export is added; otherwise Export would sit
            // alongside whatever commands the view already had.
            this.View.ClearCommands(true);
            this.View.UseCommands(WPFCommandNames.Export);
            // The properties declared inside this block form an ordered group starting from 1, and
            // disposing the returned object closes the group, so reordering these lines reorders
            // the group.
            using (this.View.OrderProperties(1))
            {
                this.View.Property(p => p.ProductionNoteNo).Readonly();
                this.View.Property(p => p.Shift).Readonly();
                this.View.Property(p => p.CheckValue).Readonly();
                this.View.Property(p => p.JudgmentDesc).Readonly();
                this.View.Property(p => p.CheckTime).Readonly();
                this.View.Property(p => p.MachineNo).Readonly();
                this.View.Property(p => p.ChildEquipCode).Readonly();
                // Unlike its neighbours, ChildEquipName has no Readonly call, so it keeps the
                // view's default editability.
                this.View.Property(p => p.ChildEquipName);
                this.View.Property(p => p.BatchRecipeVersion).Readonly();
                this.View.Property(p => p.StandardRecipeCode).Readonly();
                this.View.Property(p => p.StandardRecipeName).Readonly();
                this.View.Property(p => p.Year).Readonly();
                this.View.Property(p => p.StandardRecipeVersion).Readonly();
                this.View.Property(p => p.BatchUnit).Readonly();
                this.View.Property(p => p.StandardWeigh).Readonly();
                this.View.Property(p => p.ActualQuantity).Readonly();
                this.View.Property(p => p.EquipModelName).Readonly();
                this.View.Property(p => p.ProductRange).Readonly();
                // ProductCategory likewise omits Readonly.
                this.View.Property(p => p.ProductCategory);
                this.View.Property(p => p.StandardRecipeColor).Readonly();
                this.View.Property(p => p.WarehousCode).Readonly();
                this.View.Property(p => p.ItemCode).Readonly();
                this.View.Property(p => p.ItemName).Readonly();
                this.View.Property(p => p.ItemType).Readonly();
                this.View.Property(p => p.Rate).Readonly();
                this.View.Property(p => p.UnitName).Readonly();
                this.View.Property(p => p.ActualWeigh).Readonly();
            }
        }
    }
}
