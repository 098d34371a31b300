/*
 * Keeps per-property validation messages for a view model and ties them to the loaded view and to
 * a domain model. Errors come in through SetValidationError, keyed by property name, and IsValid
 * and ValidationErrors are both read from that same dictionary. ValidateAll empties the dictionary
 * and pushes every binding on the attached view back to its source, so only errors recorded again
 * after the clear decide its result. ValidateProperty asks an IModel for its messages and throws a
 * ValidationException with the first one for the mapped domain property.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.Utility;
using PELVELIO.Presentation.Views;
using StructureMap;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// Equality and hashing delegate to ValidationEntity, so two view models over equal entities
    /// compare equal.
    /// </summary>
    internal abstract class ValidationViewModel : WorkPaneViewModel
    {
        #region Properties
        public bool IsFrontPage { get { return false; } }

        public IModel ValidationEntity { get; set; }

        public string ValidationErrors
        {
            get
            {
                // Starts as null, so with no errors the property returns null rather than empty
                // text. Each message is followed by CRLF; for example, two messages A and B give
                // "A\r\nB\r\n".
                string errors = null;
                foreach (var item in _validationErrorList.Values)
                {
                    errors += item + "\r\n";
                }
                return errors;
            }
        }

        public bool IsValid { get { return _validationErrorList.Count == 0; } }

        private ViewBase View { get; set; }

        /// <summary>
        /// Holds one message per property name; a new message for the same name replaces the old
        /// one.
        /// </summary>
        private readonly Dictionary<string, string> _validationErrorList = new Dictionary<string, string>();
        #endregion

        #region Public Methods
        public bool ValidateAll()
        {
            _validationErrorList.Clear();
            // Without a loaded view no bindings are pushed, so the result is true right after the
            // clear.
            if (View != null)
            {
                ValidationHelper.UpdateSourceAll(View.Content as System.Windows.UIElement);
            }
            return _validationErrorList.Count == 0;
        }

        public virtual void SetValidationError(string propertyName, string error)
        {
            // A null or empty message clears any entry for the property. A property with no entry
            // is simply skipped.
            if (string.IsNullOrEmpty(error))
            {
                if (_validationErrorList.ContainsKey(propertyName))
                    _validationErrorList.Remove(propertyName);
            }
            else
            {
                if (!_validationErrorList.ContainsKey(propertyName))
                    _validationErrorList.Add(propertyName, error);
                else
                    _validationErrorList[propertyName] = error;
            }
            // Both notifications are raised on every call, even when nothing changed.
            NotifyOfPropertyChange(() => ValidationErrors);
            NotifyOfPropertyChange(() => IsValid);
        }

        public string GetValidationError(string propertyName)
        {
            if (_validationErrorList.ContainsKey(propertyName))
                return _validationErrorList[propertyName];
            return null;
        }

        public override void ViewLoaded(object view, object context)
        {
            if (view is ViewBase)
            {
                View = (ViewBase)view;
            }
            // For a window, a ViewBase set as its content replaces any view stored just above.
            if (view is System.Windows.Window)
            {
                object content = ((System.Windows.Window)view).Content;
                if (content is ViewBase)
                {
                    View = (ViewBase)content;
                }
            }
            base.ViewLoaded(view, context);
        }

        public override bool Equals(object obj)
        {
            ValidationViewModel vm = obj as ValidationViewModel;

            if (vm == null)
                return false;

            return this.ValidationEntity.Equals(vm.ValidationEntity);
        }

        public override int GetHashCode()
        {
            return this.ValidationEntity.GetHashCode();
        }

        public override void Shutdown()
        {
            if (View != null)
            {
                // The view is cleaned up before the base shutdown runs.
                View.Cleanup();
            }
            base.Shutdown();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Check IsValid to determine if the model has error messages.
        /// </summary>
        protected void ValidateProperty(IModel model, string propertyName)
        {
            string errMessage = null;
            // The return value is ignored. Only the messages read afterwards from
            // PropertiesValidationErrorMessages decide whether to throw.
            model.IsValid();
            string modelPropertyName = GetDomainValidationPropertyName(propertyName);
            PropertyInfo p = model.GetType().GetProperty(modelPropertyName);
            if (p != null && model.PropertiesValidationErrorMessages != null)
            {
                // Messages are keyed by the model's PropertyInfo, and only the first entry of the
                // list is reported.
                var list = model.PropertiesValidationErrorMessages[p] as System.Collections.ArrayList;
                if (list != null && list.Count > 0)
                {
                    errMessage = list[0] as string;
                }
            }
            // Nothing is thrown when the property is not found on the model, the message table is
            // null, or the list is empty.
            if (!string.IsNullOrEmpty(errMessage))
            {
                throw new ValidationException(errMessage);
            }
        }

        /// <summary>
        /// Validate current model's property.
        /// </summary>
        protected void ValidateProperty(string propertyName)
        {
            this.ValidateProperty(ValidationEntity, propertyName);
        }

        /// <summary>
        /// Update data-binding for current view.
        /// </summary>
        protected void UpdatePropertySource(string propertyName)
        {
            if (View != null)
            {
                // Only the binding for the named property is pushed, and nothing happens before a
                // view is loaded.
                ValidationHelper.UpdateSourceOne(View.Content as System.Windows.UIElement, propertyName);
            }
        }

        /// <summary>
        /// Get the corresponding attributes in Domain layer for current ViewModel.
        /// </summary>
        private string GetDomainValidationPropertyName(string viewModelPropertyName)
        {
            string modelPropertyName = viewModelPropertyName;
            PropertyInfo viewModelProperty = GetType().GetProperty(viewModelPropertyName);
            DomainValidationPropertyAttribute attribute =
                  Attribute.GetCustomAttribute(viewModelProperty, typeof(DomainValidationPropertyAttribute))
                    as DomainValidationPropertyAttribute;
            // A DomainValidationPropertyAttribute on the view model property redirects validation
            // to a differently named model property. Without the attribute, the same name is used.
            if (attribute != null)
            {
                modelPropertyName = attribute.Name;
            }
            return modelPropertyName;
        }
        #endregion
    }
}
