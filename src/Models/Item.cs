/*
 * Plain data holder with a string identifier, display text and a longer description.
 */
namespace ZENTETOR.APP.Models
{
    public class Item
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
