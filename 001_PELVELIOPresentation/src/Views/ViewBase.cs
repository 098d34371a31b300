using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PELVELIO.Presentation.ViewModels;

namespace PELVELIO.Presentation.Views
{
    /// <summary>
    /// Handles the error display for bindings in views of type UserControl in a WPF based application.
    /// Inherits for UserControl and is then inherited by all the views, so that all the views can display
    /// error messages for data bindings.
    /// </summary>
    public class ViewBase : UserControl
    {
        #region Protected Variables
        protected RoutedEventHandler ObjErrorEventRoutedEventHandler;
        #endregion

        #region Public Methods
        /// <summary>
        /// Constructor
        /// </summary>
        public ViewBase()
        {            
            this.Loaded += new RoutedEventHandler(UserControlBase_Loaded);
        }

        /// <summary>
        /// Exception raised by binder needs to handled at the view level.
        /// Whenever called, it will notify the associated ViewModel's
        /// SetValidationError method. This method will populate a dictionary with Validation
        /// messages for the entire application.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ExceptionValidationErrorHandler(object sender, RoutedEventArgs e)
        {                        
          
            ValidationErrorEventArgs valError = e as ValidationErrorEventArgs;            
            ValidationViewModel vm = this.DataContext as ValidationViewModel;
            if (vm != null)
            {
                BindingExpression be = (BindingExpression)valError.Error.BindingInError;
                string propName = be.ParentBinding.Path.Path;
                
                //reset state for this property
                vm.SetValidationError(propName, null);
                
                // whenever a new error occurs add to global error dictionary
                foreach (ValidationError validation in Validation.GetErrors((DependencyObject)valError.OriginalSource))
                {                    
                    vm.SetValidationError(propName, validation.ErrorContent.ToString());
                }
            }

        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Performs initialization.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlBase_Loaded(object sender, RoutedEventArgs e)
        {
            // load on for all properties
            ObjErrorEventRoutedEventHandler = new RoutedEventHandler(ExceptionValidationErrorHandler);
            this.AddHandler(Validation.ErrorEvent, ObjErrorEventRoutedEventHandler, true);
        }

        /// <summary>
        /// clean up
        /// </summary>
        public void Cleanup()
        {
            this.RemoveHandler(Validation.ErrorEvent, ObjErrorEventRoutedEventHandler);
            ObjErrorEventRoutedEventHandler = null;
        }

        #endregion
    }
}
