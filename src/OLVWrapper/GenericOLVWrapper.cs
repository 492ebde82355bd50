/*
 * Base of the list-view row objects: wraps one model object and tells bound lists which of its
 * derived properties changed.
 */
using System.ComponentModel;

namespace OLVWrapper
{
    public class GenericOLVWrapper<T> : INotifyPropertyChanged
    {
        protected T _pmc;

        public event PropertyChangedEventHandler PropertyChanged;

        public T PrimeObject
        {
            get { return _pmc; }
        }

        public virtual void Update(T c)
        {
            _pmc = c;
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
