/*
 * Checks the ObjectCollection events: Added and Removed report the item's index, and cancelling
 * Adding or Removing leaves the contents unchanged.
 */
using Xunit;
using VelmeTor.TreeView.Collections;

namespace Tests
{
    public class CollectionTests
    {
        [Fact]
        public void AddAndRemove_RaiseEvents()
        {
            var c = new ObjectCollection();
            int added = -1, removed = -1;
            c.Added += (s, e) => added = e.Index;
            c.Removed += (s, e) => removed = e.Index;
            c.Add("a");
            c.Add("b");
            // Index 1, because "b" went in after "a".
            Assert.Equal(1, added);
            Assert.True(c.Remove("a"));
            // "a" was at index 0 when it was removed.
            Assert.Equal(0, removed);
            Assert.Equal("b", Assert.Single(c));
        }

        [Fact]
        public void CancelledAddingAndRemoving_KeepCollection()
        {
            var c = new ObjectCollection();
            c.Add("a");
            c.Adding += (s, e) => e.Cancel = true;
            c.Removing += (s, e) => e.Cancel = true;
            // A cancelled Add returns -1 instead of an index.
            Assert.Equal(-1, c.Add("b"));
            // Insert is cancelled too, as the single remaining item shows.
            c.Insert(0, "c");
            // Remove still reports the item as found, but it stays.
            Assert.True(c.Remove("a"));
            Assert.Equal("a", Assert.Single(c));
        }
    }
}
