/*
 * Navigation page view model that also carries a bindable FormDataSet, created fresh per instance,
 * and starts with an empty confirm-button string.
 */
using RalraLor.Common.Navigation;
using RalraLor.Model;

namespace RalraLor.ViewModel
{
    class FormNavigatableViewModel : NavigatableViewModel, IFormNavigatable
    {
        public FormNavigatableViewModel()
        {
            FormDataSet = new FormDataSet();
            ConfirmButtonStr = string.Empty;
        }

        public FormDataSet FormDataSet
        {
            get { return GetValue(() => FormDataSet); }
            set { SetValue(() => FormDataSet, value); }
        }
    }
}
