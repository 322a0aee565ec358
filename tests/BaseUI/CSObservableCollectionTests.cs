using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using BaseUI.Utils;
using Xunit;

namespace Tests.BaseUI
{
    public class CSObservableCollectionTests
    {
        [Fact]
        public void AddRangeAppendsAllItemsWithOneResetNotice()
        {
            var list = new CSObservableCollection<string>(new[] { "a" });
            int notices = 0;
            NotifyCollectionChangedAction action = NotifyCollectionChangedAction.Add;
            list.CollectionChanged += (s, e) => { notices++; action = e.Action; };

            list.AddRange(new[] { "b", "c", "d" });

            Assert.Equal(new[] { "a", "b", "c", "d" }, list);
            Assert.Equal(1, notices);
            Assert.Equal(NotifyCollectionChangedAction.Reset, action);
        }

        [Fact]
        public void AddRangeNotifiesCountAndIndexerForBoundViews()
        {
            var list = new CSObservableCollection<int>();
            var names = new List<string>();
            ((INotifyPropertyChanged)list).PropertyChanged += (s, e) => names.Add(e.PropertyName);

            list.AddRange(new[] { 1, 2 });
            Assert.Equal(new[] { "Count", "Item[]" }, names);

            names.Clear();
            list.AddRange(new ObservableCollection<int> { 3, 4, 5 }, 1, 2);
            Assert.Equal(new[] { "Count", "Item[]" }, names);
            Assert.Equal(new[] { 1, 2, 4, 5 }, list);
        }

        [Fact]
        public void AddRangeOfNullThrows()
        {
            var list = new CSObservableCollection<int>();
            Assert.Throws<ArgumentNullException>(() => list.AddRange(null));
            Assert.Throws<ArgumentNullException>(() => list.AddRange(null, 0, 1));
        }

        [Fact]
        public void SliceThatRunsPastTheEndStopsAtTheLastItem()
        {
            var source = new ObservableCollection<int> { 1, 2, 3, 4 };
            var list = new CSObservableCollection<int>();

            list.AddRange(source, 2, 10);

            Assert.Equal(new[] { 3, 4 }, list);
        }

        [Fact]
        public void SliceWithStartOutsideTheSourceOrZeroSizeIsRejected()
        {
            var source = new ObservableCollection<int> { 1, 2 };
            var list = new CSObservableCollection<int>();

            Assert.Throws<ArgumentOutOfRangeException>(() => list.AddRange(source, 2, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => list.AddRange(source, -1, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => list.AddRange(source, 0, 0));
            Assert.Empty(list);
        }
    }
}
