// Stand-in for Caliburn.PresentationFramework's actions: the Preview and Dependencies filters, and the binder that joins
// a view to its model. A button or hyperlink named after a public method of its data context runs that method; the
// method's guard (named by [Preview], else the method or property Can + the method's name) enables it, and is asked again when the model
// raises a change notice (only for the names in [Dependencies] where the method has them) and when WPF requeries.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Caliburn.PresentationFramework.ApplicationModel;
using Caliburn.PresentationFramework.Commands;
using Caliburn.PresentationFramework.Filters;

namespace Caliburn.PresentationFramework.Filters
{
    /// <summary>Names the method that must return true before the action runs.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class PreviewAttribute : Attribute
    {
        public PreviewAttribute(string methodName)
        {
            MethodName = methodName;
        }

        public string MethodName { get; private set; }
    }

    /// <summary>Names the properties whose change notices make the action's guard be asked again.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DependenciesAttribute : Attribute
    {
        public DependenciesAttribute(params string[] propertyNames)
        {
            PropertyNames = propertyNames;
        }

        public string[] PropertyNames { get; private set; }
    }
}

namespace Caliburn.PresentationFramework.ApplicationModel
{
    public interface IBinder
    {
        void Bind(object viewModel, object view, object context);
    }
}

namespace Caliburn.PresentationFramework.Commands
{
    /// <summary>Runs a public method of a model; a method with one parameter takes the element's CommandParameter.</summary>
    public class ActionCommand : ICommand
    {
        private readonly object _target;
        private readonly MethodInfo _method;
        private readonly MethodInfo _guard;
        private readonly PropertyInfo _guardProperty;
        private readonly string[] _dependencies;

        public ActionCommand(object target, MethodInfo method)
        {
            _target = target;
            _method = method;
            var preview = (PreviewAttribute)Attribute.GetCustomAttribute(method, typeof(PreviewAttribute));
            _guard = target.GetType().GetMethod(preview != null ? preview.MethodName : "Can" + method.Name, Type.EmptyTypes);
            if (_guard == null && preview == null) _guardProperty = target.GetType().GetProperty("Can" + method.Name, typeof(bool));
            var dependencies = (DependenciesAttribute)Attribute.GetCustomAttribute(method, typeof(DependenciesAttribute));
            if (dependencies != null) _dependencies = dependencies.PropertyNames;
            var notifying = target as INotifyPropertyChanged;
            if (notifying != null) notifying.PropertyChanged += OnPropertyChanged;
        }

        private EventHandler _canExecuteChanged;

        /// <summary>Raised on the model's change notices, and whenever WPF suggests that commands be asked again.</summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                _canExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                _canExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_dependencies != null && !_dependencies.Contains(e.PropertyName)) return;
            var handler = _canExecuteChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            if (_guard != null) return (bool)_guard.Invoke(_target, null);
            return _guardProperty == null || (bool)_guardProperty.GetValue(_target, null);
        }

        public void Execute(object parameter)
        {
            if (!CanExecute(parameter)) return;
            _method.Invoke(_target, _method.GetParameters().Length == 0 ? null : new[] { parameter });
        }
    }
}

namespace Caliburn.PresentationFramework.DefaultConventions
{
    public class DefaultBinder : IBinder
    {
        private static readonly DependencyProperty IsBoundProperty =
            DependencyProperty.RegisterAttached("IsBound", typeof(bool), typeof(DefaultBinder));

        static DefaultBinder()
        {
            // Elements made later, as those of item templates, are joined to their data context when they are clicked:
            // WPF raises Click on the button or hyperlink itself, then runs its command.
            EventManager.RegisterClassHandler(typeof(ButtonBase), ButtonBase.ClickEvent, new RoutedEventHandler(OnClick));
            EventManager.RegisterClassHandler(typeof(Hyperlink), Hyperlink.ClickEvent, new RoutedEventHandler(OnClick));
        }

        public void Bind(object viewModel, object view, object context)
        {
            var element = view as FrameworkElement;
            if (element != null) element.DataContext = viewModel;
            var root = view as DependencyObject;
            if (root == null) return;
            root.SetValue(IsBoundProperty, true);
            Attach(root, viewModel);
        }

        private static void Attach(DependencyObject element, object target)
        {
            AttachOne(element, target);
            foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>())
                if (!(bool)child.GetValue(IsBoundProperty)) Attach(child, target);
        }

        private static bool AttachOne(DependencyObject element, object target)
        {
            var name = NameOf(element);
            if (string.IsNullOrEmpty(name) || target == null || !(element is ButtonBase || element is Hyperlink)) return false;
            var method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            if (method == null) return false;
            var command = new ActionCommand(target, method);
            if (element is ButtonBase) ((ButtonBase)element).Command = command;
            else ((Hyperlink)element).Command = command;
            return true;
        }

        /// <summary>
        /// A named element of a bound view that was made later (as one of an item template) gets, at its first click, the
        /// command of the nearest data context, from its own up to that of the view, that has a method of its name.
        /// </summary>
        private static void OnClick(object sender, RoutedEventArgs e)
        {
            var element = (DependencyObject)sender;
            var command = element is ButtonBase ? ((ButtonBase)element).Command : ((Hyperlink)element).Command;
            if (sender != e.OriginalSource || command != null || string.IsNullOrEmpty(NameOf(element))) return;
            var contexts = new List<object>();
            for (var ancestor = element; ancestor != null; ancestor = ParentOf(ancestor))
            {
                var context = ancestor.GetValue(FrameworkElement.DataContextProperty);
                if (context != null && !contexts.Contains(context)) contexts.Add(context);
                if ((bool)ancestor.GetValue(IsBoundProperty))
                {
                    foreach (var candidate in contexts)
                        if (AttachOne(element, candidate)) break;
                    return;
                }
            }
        }

        private static string NameOf(DependencyObject element)
        {
            return element is FrameworkElement ? ((FrameworkElement)element).Name
                 : element is FrameworkContentElement ? ((FrameworkContentElement)element).Name : null;
        }

        private static DependencyObject ParentOf(DependencyObject element)
        {
            return (element is Visual ? VisualTreeHelper.GetParent(element) : null) ?? LogicalTreeHelper.GetParent(element);
        }
    }
}
