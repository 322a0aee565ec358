/*
 * Adds a settable FormDataSet property to the navigation page contract, for pages that hold form
 * data.
 */
using System.ComponentModel;
using RalraLor.Common.Navigation;
using RalraLor.Model;

namespace RalraLor
{
    namespace ViewModel
    {
        internal interface IFormNavigatable : INavigatable, INotifyPropertyChanged
        {
            FormDataSet FormDataSet { get; set; }
        }
    }
}
