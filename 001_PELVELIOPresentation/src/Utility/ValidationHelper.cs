/*
 * Pushes the values of a view's two-way bindings to their sources, so that the view model's validating setters run
 * and their errors reach the view's Validation.Error handler. A field that the view collapses writes nothing.
 */
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PELVELIO.Presentation.Utility
{
    public static class ValidationHelper
    {
        /// <summary>
        /// A null property name pushes every writing binding in the tree.
        /// </summary>
        public static void UpdateSourceAll(UIElement root)
        {
            UpdateSource(root, null);
        }

        /// <summary>
        /// Pushes only bindings whose path string equals propertyName exactly, so "Name" does not
        /// match a path "Person.Name".
        /// </summary>
        public static void UpdateSourceOne(UIElement root, string propertyName)
        {
            UpdateSource(root, propertyName);
        }

        /// <summary>
        /// Counts a binding as writing back when its mode is explicitly TwoWay or OneWayToSource.
        /// With Default mode, the property's framework metadata decides, as with DateEntry.Date.
        /// </summary>
        private static bool WritesBack(Binding binding, DependencyProperty property, DependencyObject element)
        {
            if (binding.Mode == BindingMode.TwoWay || binding.Mode == BindingMode.OneWayToSource)
                return true;
            var metadata = property.GetMetadata(element.GetType()) as FrameworkPropertyMetadata;
            return binding.Mode == BindingMode.Default && metadata != null && metadata.BindsTwoWayByDefault;
        }

        /// <summary>
        /// Recurses depth-first, first over the element's own bindings and then over its children.
        /// </summary>
        private static void UpdateSource(DependencyObject element, string propertyName)
        {
            if (element == null || element is UIElement && ((UIElement)element).Visibility == Visibility.Collapsed)
                return;
            // Bindings are local values, so the local value enumerator finds every bound property
            // on this element.
            var enumerator = element.GetLocalValueEnumerator();
            while (enumerator.MoveNext())
            {
                var property = enumerator.Current.Property;
                var expression = BindingOperations.GetBindingExpression(element, property);
                // Bindings without a Path are skipped.
                if (expression != null && WritesBack(expression.ParentBinding, property, element) && expression.ParentBinding.Path != null
                    && (propertyName == null || expression.ParentBinding.Path.Path == propertyName))
                    expression.UpdateSource();
            }
            // Visuals are walked through the visual tree, which includes template parts. Other
            // elements use logical children, keeping only the DependencyObjects.
            var children = element is Visual
                ? Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(element)).Select(i => VisualTreeHelper.GetChild(element, i))
                : LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>();
            // The children are copied into a list first, since pushing a value can run setters
            // that change the tree.
            foreach (var child in children.ToList())
                UpdateSource(child, propertyName);
        }
    }
}
