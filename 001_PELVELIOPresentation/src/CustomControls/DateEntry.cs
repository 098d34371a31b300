using System.Windows;
using System.Windows.Controls;
using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.CustomControls
{
    /// <summary>
    /// Day, month and year boxes for a ValidatedDate. Each change of a box sets Date to a new ValidatedDate, so the
    /// view model's setter (which validates) runs; a box that holds no number counts as 0. The boxes show the date
    /// again at each value the binding hands over, also when the view model hands back the same date changed in place.
    /// </summary>
    public class DateEntry : StackPanel
    {
        public static readonly DependencyProperty DateProperty = DependencyProperty.Register("Date", typeof(ValidatedDate), typeof(DateEntry),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, ShowDate));

        private readonly TextBox _day = new TextBox { Width = 30 };
        private readonly TextBox _month = new TextBox { Width = 30 };
        private readonly TextBox _year = new TextBox { Width = 45 };
        private bool _editing;

        public DateEntry()
        {
            Orientation = Orientation.Horizontal;
            foreach (var box in new[] { _day, _month, _year })
            {
                Children.Add(box);
                box.TextChanged += delegate { OnBoxChanged(); };
            }
        }

        /// <summary>Whether the date must have a year.</summary>
        public bool YearRequired { get; set; }

        /// <summary>Whether the date is a month and year only: the day box is not shown.</summary>
        public bool MonthAndYearOnly
        {
            get { return _day.Visibility == Visibility.Collapsed; }
            set { _day.Visibility = value ? Visibility.Collapsed : Visibility.Visible; }
        }

        public ValidatedDate Date
        {
            get { return (ValidatedDate)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        /// <summary>
        /// WPF coerces every value that it works out for Date, the same one included, where it raises a change only
        /// for another one; so the boxes are filled here.
        /// </summary>
        private static object ShowDate(DependencyObject element, object value)
        {
            var entry = (DateEntry)element;
            var date = (ValidatedDate)value;
            if (entry._editing) return value;
            entry._editing = true;
            entry._day.Text = date == null || date.Day == 0 ? "" : date.Day.ToString();
            entry._month.Text = date == null || date.Month == 0 ? "" : date.Month.ToString();
            entry._year.Text = date == null || date.Year == 0 ? "" : date.Year.ToString();
            entry._editing = false;
            return value;
        }

        private void OnBoxChanged()
        {
            if (_editing) return;
            _editing = true;
            Date = new ValidatedDate(YearRequired ? RequiredDateFields.Year : RequiredDateFields.None, false)
                       {
                           Day = Number(_day.Text),
                           Month = Number(_month.Text),
                           Year = Number(_year.Text)
                       };
            _editing = false;
        }

        private static int Number(string text)
        {
            int number;
            return int.TryParse(text, out number) ? number : 0;
        }
    }
}
