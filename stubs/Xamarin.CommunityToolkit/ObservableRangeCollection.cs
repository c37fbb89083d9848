// Stand-in for Xamarin.CommunityToolkit's ObservableRangeCollection<T> (the package is not served by any
// registry here): an ObservableCollection that adds a range of items with one change notice.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            CheckReentrancy();

            var startIndex = Count;
            var changedItems = new List<T>(collection);
            if (changedItems.Count == 0)
                return;
            foreach (var item in changedItems)
                Items.Add(item);

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, changedItems, startIndex));
        }
    }
}
