using System.Windows;
using System.Windows.Controls;
using PELVELIO.Presentation.Utility;

namespace PELVELIO.Presentation.CustomControls
{
    /// <summary>
    /// Day, month and year boxes for a ValidatedDate. Each change of a box sets Date to a new ValidatedDate, so the
    /// view model's setter (which validates) runs; a box that holds no number counts as 0.
    /// </summary>
    public class DateEntry : StackPanel
    {
        public static readonly DependencyProperty DateProperty = DependencyProperty.Register("Date", typeof(ValidatedDate), typeof(DateEntry),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDateChanged));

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

        public ValidatedDate Date
        {
            get { return (ValidatedDate)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        private static void OnDateChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            var entry = (DateEntry)element;
            var date = (ValidatedDate)e.NewValue;
            if (entry._editing) return;
            entry._editing = true;
            entry._day.Text = date == null || date.Day == 0 ? "" : date.Day.ToString();
            entry._month.Text = date == null || date.Month == 0 ? "" : date.Month.ToString();
            entry._year.Text = date == null || date.Year == 0 ? "" : date.Year.ToString();
            entry._editing = false;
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
