/*
 * Holds an observable list of view models tied to one application model. After every collection
 * change it also raises change notifications for the derived CountSqrt and HasItems values.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Mitevik.Base.Application
{
    public class BaseViewModelList : ObservableCollection<BaseViewModel>
    {
        private BaseApplicationModel applicationModel;

        public BaseViewModelList(BaseApplicationModel session)
        {
            applicationModel = session;
        }

        public BaseViewModelList(BaseApplicationModel session, BaseViewModel sessionObject)
        {
            applicationModel = session;

            Add(sessionObject);
        }

        public BaseViewModelList(BaseApplicationModel session, IEnumerable<BaseViewModel> sessionObjects)
            : base(sessionObjects)
        {
            applicationModel = session;
        }

        public BaseApplicationModel ApplicationModel
        {
            get { return applicationModel; }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            // CountSqrt and HasItems are computed from Count and have no setters, so these
            // notifications are how bound views learn that they changed.
            OnPropertyChanged(new PropertyChangedEventArgs("CountSqrt"));
            OnPropertyChanged(new PropertyChangedEventArgs("HasItems"));
        }

        public int CountSqrt
        {
            // Rounds the square root up: 10 items give 3.16, so 4; 9 items give 3; an empty list
            // gives 0.
            get { return (int)Math.Ceiling(Math.Sqrt(Count)); }
        }

        public bool HasItems
        {
            get { return Count > 0; }
        }
    }
}
