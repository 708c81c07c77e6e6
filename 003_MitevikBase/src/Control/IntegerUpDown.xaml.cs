/*
 * A WPF user control that holds an integer Value and keeps it inside the optional MinValue and
 * MaxValue bounds, with OnAdd and OnSubtract stepping it by one. All three properties share a
 * single static change callback. Moving a bound past the current Value pulls Value onto that
 * bound. Setting Value out of range makes the callback assign the bound, which re-enters the
 * callback once more with an in-range value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mitevik.Base.Control
{
    /// <summary>
    /// Interaction logic for IntegerUpDown.xaml
    /// </summary>
    public partial class IntegerUpDown : UserControl
    {
        /// <summary>
        /// Value starts at 0. A change to any of the three properties runs
        /// DependencyPropertyChanged, which branches on the registered property name.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(IntegerUpDown), new UIPropertyMetadata(0, new PropertyChangedCallback(DependencyPropertyChanged)));
        /// <summary>
        /// A null bound means that side is unlimited. Both bounds default to null.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(int?), typeof(IntegerUpDown), new UIPropertyMetadata(null, new PropertyChangedCallback(DependencyPropertyChanged)));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(int?), typeof(IntegerUpDown), new UIPropertyMetadata(null, new PropertyChangedCallback(DependencyPropertyChanged)));

        #region Constructor

        public IntegerUpDown()
        {
            this.InitializeComponent();
        }

        #endregion //Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the Value.
        /// A dependency property that sets the current value of this user control.
        /// </summary>
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }  
        }
        /// <summary>
        /// Gets or sets the Min Value.
        /// A dependency property that sets the min value integer allowed.
        /// </summary>
        public int? MinValue
        {
            get { return (int?)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Max Value.
        /// A dependency property that sets the max value integer allowed.
        /// </summary>
        public int? MaxValue
        {
            get { return (int?)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        #endregion //Properties

        #region Callbacks
        #region DependencyPropertyCallbacks

        /// <summary>
        /// The "is int" tests skip a bound that was cleared to null, so clearing a bound never
        /// moves Value.
        /// </summary>
        private static void DependencyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            IntegerUpDown self = (IntegerUpDown)sender;
            switch (args.Property.Name)
            {
                case "MinValue":
                    // Example: Value is 3 and MinValue is set to 5, so Value becomes 5. That
                    // assignment re-enters this callback under "Value", where 5 passes the checks
                    // and nothing more changes.
                    if (args.NewValue is int && (int)args.NewValue > self.Value)
                        self.Value = (int)args.NewValue;
                    break;
                case "MaxValue":
                    if (args.NewValue is int && (int)args.NewValue < self.Value)
                        self.Value = (int)args.NewValue;
                    break;
                case "Value":
                    // Example: MinValue 0, MaxValue 10, Value set to 15. The max check assigns 10,
                    // the callback runs again with 10, both checks pass and the recursion ends.
                    if (self.MinValue.HasValue && self.MinValue > (int)args.NewValue)
                        self.Value = (int)self.MinValue;
                    if (self.MaxValue.HasValue && self.MaxValue < (int)args.NewValue)
                        self.Value = (int)self.MaxValue;
                    break;
                default:
                    break;
            }
        }
        #endregion //DependencyPropertyCallbacks

        /// <summary>
        /// Increments only while Value is below MaxValue. With no MaxValue set it always
        /// increments.
        /// </summary>
        public void OnAdd(object sender, RoutedEventArgs e)
        {
            if (MaxValue == null || Value < (int)MaxValue)
                Value+=1;
        }
        /// <summary>
        /// Mirrors OnAdd: it decrements only while Value is above MinValue, or always when MinValue
        /// is null.
        /// </summary>
        public void OnSubtract(object sender, RoutedEventArgs e)
        {
            if (MinValue == null || Value > (int)MinValue)
                Value -= 1;
        }
        #endregion //Callbacks
    }
}
