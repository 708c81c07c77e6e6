/*
 * Wraps a model as a tree node. Its expanded and selected flags are not stored on the node but in
 * a shared dictionary passed in by the caller. Keys are built from the owner, the model Id and the
 * flag name. The state therefore outlives this wrapper, and any wrapper with the same owner, model
 * Id and dictionary finds it again.
 */
using System;
using System.Collections.Generic;

namespace Mitevik.Base.Application
{
    public class TreeViewVM : BaseModel
    {
        private BaseModel model;
        private Dictionary<string, Object> propertyBag;
        private string owner;

        public TreeViewVM(BaseModel model, Dictionary<string, Object> propertyBag, string owner)
        {
            this.model = model;
            this.propertyBag = propertyBag;
            this.owner = owner;
        }

        public BaseModel Model
        {
            get { return model; }
            set
            {
                // Replacing the model changes the keys, so the flags are then read for the new
                // model's Id.
                model = value;
                OnPropertyChanged("Model");
            }
        }

        public bool IsExpanded
        {
            get
            {
                Object result;
                // For example, owner "nav" and an Id that prints as 7 give the key
                // "nav7IsExpanded". A missing key reads as false.
                if (propertyBag.TryGetValue(owner + model.Id + "IsExpanded", out result))
                    return (bool)result;
                else
                    return false;
            }
            set
            {
                // Stores the flag and raises a notification even when the value is unchanged.
                propertyBag[owner + model.Id + "IsExpanded"] = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public bool IsSelected
        {
            get
            {
                Object result;
                if (propertyBag.TryGetValue(owner + model.Id + "IsSelected", out result))
                    return (bool)result;
                else
                    return false;
            }
            set
            {
                // Uses the same key scheme as IsExpanded, with "IsSelected" at the end.
                propertyBag[owner + model.Id + "IsSelected"] = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }
}
