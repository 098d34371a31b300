// Stand-in for Castle.Components.Validator: the validation attributes the models carry and ErrorSummary, written
// from their callers. Messages come from ResourceType's ResourceManager under ErrorMessageKey.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;

namespace Castle.Components.Validator
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public abstract class AbstractValidationAttribute : Attribute
    {
        public string ErrorMessageKey { get; set; }
        public Type ResourceType { get; set; }

        public abstract bool IsValid(object fieldValue);

        protected abstract string DefaultMessage(string propertyName);

        public string BuildErrorMessage(string propertyName)
        {
            if (ErrorMessageKey != null && ResourceType != null)
            {
                var manager = (ResourceManager)ResourceType.GetProperty("ResourceManager",
                    BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null, null);
                return manager.GetString(ErrorMessageKey);
            }
            return DefaultMessage(propertyName);
        }
    }

    public class ValidateNonEmptyAttribute : AbstractValidationAttribute
    {
        public override bool IsValid(object fieldValue)
        {
            return fieldValue != null && fieldValue.ToString().Trim().Length > 0;
        }

        protected override string DefaultMessage(string propertyName)
        {
            return propertyName + " is required";
        }
    }

    public class ValidateLengthAttribute : AbstractValidationAttribute
    {
        private readonly int _min;
        private readonly int _max;

        public ValidateLengthAttribute(int min, int max)
        {
            _min = min;
            _max = max;
        }

        public override bool IsValid(object fieldValue)
        {
            if (fieldValue == null || fieldValue.ToString().Length == 0) return true;
            var length = fieldValue.ToString().Length;
            return length >= _min && length <= _max;
        }

        protected override string DefaultMessage(string propertyName)
        {
            return string.Format("{0} must be between {1} and {2} characters long", propertyName, _min, _max);
        }
    }

    public class ValidateSetAttribute : AbstractValidationAttribute
    {
        private readonly string[] _set;

        public ValidateSetAttribute(params string[] set)
        {
            _set = set;
        }

        public override bool IsValid(object fieldValue)
        {
            return _set.Contains(fieldValue == null ? null : fieldValue.ToString());
        }

        protected override string DefaultMessage(string propertyName)
        {
            return propertyName + " must be one of " + string.Join(", ", _set);
        }
    }

    public class ValidateEmailAttribute : AbstractValidationAttribute
    {
        private static readonly Regex Email = new Regex(@"^[\w!#$%&'*+/=?^`{|}~.-]+@([\w-]+\.)+[\w-]{2,}$");

        public override bool IsValid(object fieldValue)
        {
            if (fieldValue == null || fieldValue.ToString().Length == 0) return true;
            return Email.IsMatch(fieldValue.ToString());
        }

        protected override string DefaultMessage(string propertyName)
        {
            return propertyName + " is not a valid e-mail address";
        }
    }

    /// <summary>Marks a method taking an ErrorSummary that validates the whole object.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ValidateSelfAttribute : Attribute
    {
    }

    public class ErrorSummary
    {
        private readonly List<KeyValuePair<string, string>> _errors = new List<KeyValuePair<string, string>>();

        internal IEnumerable<KeyValuePair<string, string>> Errors
        {
            get { return _errors; }
        }

        public void RegisterErrorMessage(string property, string message)
        {
            _errors.Add(new KeyValuePair<string, string>(property, message));
        }
    }
}
