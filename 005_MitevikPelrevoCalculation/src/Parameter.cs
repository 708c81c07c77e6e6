/*
 * Generic base for named, switchable parameters that hold a value of type T and can fan out into
 * numbered copies of their concrete type U. Activation is counted per activator: Activate records
 * the caller and switches the parameter on, and Deactivate switches it off only once no activator
 * remains. MakeMultiple resizes the list of copies through the subclass's CreateMultiple. Value
 * changes raise PropertyChanged so that listeners, such as the Option class, can react.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation
{
    public abstract class Parameter<T, U> : IParameter<T>, IActivate, IMultiply, INotifyPropertyChanged
        where U : Parameter<T, U>
    {
        #region Fields
        string id, name;
        bool isActive;
        T value;
        bool isMultiple;
        List<U> multiples;
        /// <summary>
        /// Distinct callers currently keeping this parameter active.
        /// </summary>
        List<object> activators;
        #endregion

        #region Constructors
        public Parameter(string id, bool isActive)
        {
            this.id = id;
            this.isActive = isActive;
            this.UseIndexForMultipleName = false;
            this.multiples = new List<U>();
            this.activators = new List<object>();
        }
        public Parameter(string id, string name, bool isActive)
            : this(id, isActive)
        {
            this.name = name;
        }
        #endregion

        #region IParameter Members
        public string Id
        {
            get { return this.id; }
        }
        public string Name
        {
            // Falls back to the id when no name is set and keeps that fallback as the name.
            get
            {
                if (string.IsNullOrEmpty(this.name))
                {
                    this.name = this.id;
                }
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public bool IsActive
        {
            get { return this.isActive; }
            set
            {
                this.isActive = value;
            }
        }
        public virtual T Value
        {
            get { return this.value; }
            set
            {
                // Assigning an equal value raises no PropertyChanged.
                if (!value.Equals(this.value))
                {
                    this.value = value;
                    this.OnPropertyChanged("Value");
                }
            }
        }
        public void Activate(object activator)
        {
            this.isActive = true;
            if (!this.activators.Contains(activator))
            {
                this.activators.Add(activator);
            }
        }
        /// <summary>
        /// Example: after activation by A and B, Deactivate(A) keeps the parameter active and
        /// Deactivate(B) switches it off. With no activators recorded, any call switches it off,
        /// even one from a caller that never activated it.
        /// </summary>
        public void Deactivate(object activator)
        {
            this.activators.Remove(activator);
            if (this.activators.Count == 0)
            {
                this.isActive = false;
            }
        }
        #endregion

        #region IMultiple
        public bool IsMultiple
        {
            get
            {
                return this.isMultiple;
            }
        }
        public bool UseIndexForMultipleName { get; set; }
        public List<U> Multiples
        {
            get { return this.multiples; }
            set { this.multiples = value; }
        }

        public abstract U CreateMultiple(int index);

        /// <summary>
        /// Keeps existing copies: growing from 2 to 5 calls CreateMultiple(3), (4) and (5),
        /// shrinking from 5 to 3 removes the last two, and zero or less clears all of them.
        /// IsMultiple becomes true in every case.
        /// </summary>
        public void MakeMultiple(int number)
        {
            this.isMultiple = true;
            if (number <= 0)
            {
                this.multiples.Clear();
            }
            else if (number > this.multiples.Count)
            {
                for (int i = this.multiples.Count + 1; i <= number; i++)
                {
                    this.multiples.Add(this.CreateMultiple(i));
                }
            }
            else if (number < this.multiples.Count)
            {
                int length = this.multiples.Count - number;
                this.multiples.RemoveRange(number, length);
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
