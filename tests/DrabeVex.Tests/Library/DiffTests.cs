/*
 * Compares two Item lists with DiffHelper.GetListDiffs, pairing items by the key that GetKey
 * returns. Key 1 is in both lists and yields one update for each changed property, Title and Tags;
 * UpdatedOn is left out by DifferIgnore, and Title's display name comes from its Description
 * attribute. Key 3 is only new and goes to AddIds, and key 2 is only old and goes to RemoveIds.
 * Without options the call throws ArgumentNullException.
 */
using System.ComponentModel;
using NorvoRix.Diffs;

namespace DrabeVex.Tests.Library;

public class DiffTests
{
    public class Item
    {
        public string Key { get; set; }

        [Description("标题")]
        public string Title { get; set; }

        public string[] Tags { get; set; }

        [DifferIgnore]
        public DateTime UpdatedOn { get; set; }
    }

    [Fact]
    public void Changed_fields_are_reported_and_ignored_ones_left_out()
    {
        var old = new[]
        {
            new Item { Key = "1", Title = "Old", Tags = new[] { "a" }, UpdatedOn = DateTime.Today },
            new Item { Key = "2", Title = "Gone" },
        };
        var now = new[]
        {
            new Item { Key = "1", Title = "New", Tags = new[] { "a", "b" }, UpdatedOn = DateTime.Now },
            new Item { Key = "3", Title = "Added" },
        };

        var diffs = DiffHelper.GetListDiffs(now, old, o => o.GetKey = i => i.Key);

        Assert.Equal(new[] { "Tags", "Title" }, diffs.UpdateList.Select(d => d.Property).Order());
        var title = diffs.UpdateList.Single(d => d.Property == "Title");
        Assert.Equal(("标题", "New", "Old"), (title.PropertyName, title.NewContent, title.OldContent));
        Assert.Equal(new[] { "3" }, diffs.AddIds);
        Assert.Equal(new[] { "2" }, diffs.RemoveIds);
    }

    [Fact]
    public void A_list_diff_without_a_key_is_refused()
    {
        Assert.Throws<ArgumentNullException>(() => DiffHelper.GetListDiffs(new Item[0], new Item[0], null));
    }
}
