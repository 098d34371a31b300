// Stand-in for Caliburn.PresentationFramework's views: the view of a model is the type named by its [View] attribute,
// else PELVELIO-style naming (Namespace.ViewModels.XViewModel -> Namespace.Views.XView); View.Model shows a model's
// view inside an element of another view.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Caliburn.PresentationFramework.ApplicationModel;
using Microsoft.Practices.ServiceLocation;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.PresentationFramework.Views")]

namespace Caliburn.PresentationFramework.Views
{
    public interface IViewStrategy
    {
        object GetView(object model, object context);
    }

    public class DefaultViewStrategy : IViewStrategy
    {
        public object GetView(object model, object context)
        {
            var modelType = model.GetType();
            var attribute = (ViewAttribute)modelType.GetCustomAttributes(typeof(ViewAttribute), true).FirstOrDefault();
            var viewType = attribute != null ? attribute.ViewType : FindByName(modelType);
            if (viewType == null)
                return new TextBlock { Text = "No view for " + modelType.FullName };
            return Activator.CreateInstance(viewType);
        }

        private static Type FindByName(Type modelType)
        {
            for (var type = modelType; type != null && type != typeof(object); type = type.BaseType)
            {
                var name = type.FullName.Replace(".ViewModels.", ".Views.");
                if (name.EndsWith("ViewModel")) name = name.Substring(0, name.Length - "Model".Length);
                var viewType = type.Assembly.GetType(name);
                if (viewType != null) return viewType;
            }
            return null;
        }
    }

    /// <summary>View.Model on a content control shows the view of the model, bound to it.</summary>
    public static class View
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.RegisterAttached("Model", typeof(object), typeof(View), new PropertyMetadata(OnModelChanged));

        public static object GetModel(DependencyObject element)
        {
            return element.GetValue(ModelProperty);
        }

        public static void SetModel(DependencyObject element, object value)
        {
            element.SetValue(ModelProperty, value);
        }

        private static void OnModelChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            var host = (ContentControl)element;
            if (e.NewValue == null)
            {
                host.Content = null;
                return;
            }
            var view = ServiceLocator.Current.GetInstance<IViewStrategy>().GetView(e.NewValue, null);
            ServiceLocator.Current.GetInstance<IBinder>().Bind(e.NewValue, view, null);
            var presenter = e.NewValue as IPresenter;
            var viewElement = view as FrameworkElement;
            if (presenter != null && viewElement != null)
                viewElement.Loaded += delegate { presenter.ViewLoaded(view, null); };
            host.Content = view;
        }
    }
}
