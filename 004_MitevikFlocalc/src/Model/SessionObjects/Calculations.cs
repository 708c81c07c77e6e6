/*
 * An observable list of calculations, so bound views see additions and removals.
 */
namespace Mitevik.Flocalc.Model.SessionObjects
{
    using System.Collections.ObjectModel;

    public class Calculations : ObservableCollection<Calculation>
    {
        public Calculations()
        {
        }
    }
}
