using System;
using System.ComponentModel;

namespace Mitevik.UnitConverter
{
  /// <summary>
  /// Representation of a single item in the unit converter.
  /// </summary>
  public class UnitItem : IComparable, INotifyPropertyChanged
  {
    private double numericValue;
    private string valueString;
    private bool isFromUnit;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Value of the enum this instance represents.
    /// </summary>
    public int EnumValue { get; set; }

    /// <summary>
    /// Name of the enum this instance represents.
    /// </summary>
    public string EnumName { get; set; }

    /// <summary>
    /// string representation of the unit (including prefix)
    /// </summary>
    public string UnitLabel { get; set; }

    /// <summary>
    /// Description of the unit.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// How many places should the result show?
    /// </summary>
    public Precision Precision { get; set; }

    /// <summary>
    /// Checks to see if the enum value is the base SI unit
    /// </summary>
    public bool IsSIUnit
    {
      get
      {
        return EnumValue == 0;
      }
    }

    /// <summary>
    /// Numeric conversion value in this unit system
    /// </summary>
    public double Value
    {
      get => numericValue;

      set
      {
        numericValue = value;
        // The backing field is set first because the formatting reads the Value getter. This is
        // the only place the text is refreshed, so changing Precision alone leaves the old text
        // until Value is set again.
        valueString = Precision.Apply(Value);

        OnPropertyChanged("Value");
        // ValueString has no setter, so its change notice is raised here together with Value's.
        OnPropertyChanged("ValueString");
      }
    }

    /// <summary>
    /// String representation of the converted value, with punctuation
    /// </summary>
    public string ValueString
    {
      get => valueString;
    }

    /// <summary>
    /// Is this the unit selected by the user?
    /// </summary>
    public bool IsFromUnit
    {
      get => isFromUnit;
      set
      {
        isFromUnit = value;
        // Bound views are notified even when the value is unchanged.
        OnPropertyChanged("IsFromUnit");
      }
    }

    public override string ToString()
    {
      // UnitLabel must be set before the item is displayed or converted to text.
      return UnitLabel.ToString();
    }

    int IComparable.CompareTo(object obj)
    {
      if (obj is UnitItem)
      {
        UnitItem item = (UnitItem)obj;
        // Items sort by EnumName rather than by UnitLabel, using the current culture's string
        // comparison. EnumName must not be null on this item.
        return EnumName.CompareTo(item.EnumName);
      }
      else
      {
        throw new ArgumentException("Object is not a UnitItem.");
      }
    }

    /// <summary>
    /// Notify the binding framework that an display-relevant property has changed
    /// </summary>
    /// <param name="propertyName"></param>
    protected void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }    
  }
}
