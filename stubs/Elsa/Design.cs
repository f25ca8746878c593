// Stand-in for the Elsa workflow engine, which is not served here: designer option items.
namespace Elsa.Design
{
    /// <summary>One choice of a designer drop-down: the text shown and the value stored.</summary>
    public class SelectListItem
    {
        public SelectListItem()
        {
        }

        public SelectListItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }

        public string Value { get; set; }
    }
}
