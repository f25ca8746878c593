/*
 * Carries an item id and an untyped declaration-flag value.
 */
namespace CYVIVO.Items.Items.Models
{
    class SaveItemParam
    {
        public object F_evtatro_bgbs { get; set; }
        public string FMATERIALID { get; set; }
    }
}
