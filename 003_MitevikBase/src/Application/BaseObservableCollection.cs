using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mitevik.Base.Application
{
    /// <summary>
    /// Observable collection of the shell's plugins, reports and running applications.
    /// </summary>
    public class BaseObservableCollection<T> : ObservableCollection<T>
    {
        public BaseObservableCollection()
        {
        }

        public BaseObservableCollection(IEnumerable<T> items)
            : base(items)
        {
        }
    }
}
