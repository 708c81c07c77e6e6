/*
 * Gives derived models a serializable Guid identity, property-change notification and empty edit
 * hooks for IEditableObject. Assigning Id raises PropertyChanged with the name "Id".
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Mitevik.UncertaintyPlus.Model
{
    [DataContract]
    public abstract class BaseModel : INotifyPropertyChanged, IEditableObject
    {
        /// <summary>
        /// Only this private field is marked for the data contract, so serialization reads and
        /// writes the field directly and does not go through the Id setter.
        /// </summary>
        [DataMember]
        private Guid id;

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Id
        {
            get => this.id;
            set
            {
                // The event is raised on every assignment, even when the new Guid equals the old
                // one.
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// Lets a caller pick the sender of the event instead of this object.
        /// </summary>
        protected void OnPropertyChanged(object sender, string name)
        {
            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(sender, new PropertyChangedEventArgs(name));
            }
        }

        protected void OnPropertyChanged(string name)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// These do nothing by default; derived classes override them to snapshot, restore or
        /// commit edits.
        /// </summary>
        public virtual void BeginEdit() { }
        public virtual void CancelEdit() { }
        public virtual void EndEdit() { }
    }
}
