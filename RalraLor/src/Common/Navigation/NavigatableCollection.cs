/*
 * Observable list of navigatable items with lookup by display name, an all-complete check and a
 * comma-joined list of names.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace RalraLor.Common.Navigation
{
    public class NavigatableCollection : ObservableCollection<INavigatable>
    {
        public INavigatable this[string key]
        {
            get
            {
                // Returns the first item whose name matches, or null when none does.
                return this.FirstOrDefault(n => n.DisplayName.Equals(key));
            }
        }

        public bool IsCompleted
        {
            get
            {
                // An empty collection counts as completed, because All is true when there are no
                // items.
                return this.All(n => n.IsCompleted);
            }
        }

        public override string ToString()
        {
            return string.Join(", ", this.Select(n => n.DisplayName));
        }
    }
}
