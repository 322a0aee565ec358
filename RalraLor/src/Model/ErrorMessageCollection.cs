/*
 * List of validation error strings. After every collection change it also re-announces First: the
 * first message, or an empty string when the list is empty.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace RalraLor.Model
{
	internal class ErrorMessageCollection : ObservableCollection<string>
	{
		public string First => this.FirstOrDefault() ?? string.Empty;

		protected override void OnCollectionChanged(global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			base.OnCollectionChanged(e);
			OnPropertyChanged(new PropertyChangedEventArgs("First"));
		}
	}
}
