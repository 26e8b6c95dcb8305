using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RenvoTro.ViewModel
{
    /// <summary>
    /// Base of the view models: property change notification and the message delegate through which
    /// they talk to their windows.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public delegate void MessagesHandler(object sender, object model, object obj);

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
