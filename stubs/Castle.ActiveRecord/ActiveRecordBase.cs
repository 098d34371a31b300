// Stand-in for Castle ActiveRecord's base classes and mediator: each operation runs on the session of the current
// scope, or on a session of its own that is flushed and closed right after.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Castle.ActiveRecord.Framework;
using Castle.ActiveRecord.Queries;
using Castle.Components.Validator;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Type;

namespace Castle.ActiveRecord
{
    public abstract class ActiveRecordBase
    {
        /// <summary>
        /// Exceptions from the session pass out unchanged in this stub, unlike Castle ActiveRecord,
        /// which wraps failures of its operations in an ActiveRecordException that names the
        /// operation and the type.
        /// </summary>
        internal static T Execute<T>(Func<ISession, T> work, bool flush = false)
        {
            var scope = SessionScope.Current;
            if (scope != null)
            {
                var result = work(scope.Session);
                if (flush) scope.Session.Flush();
                return result;
            }
            using (var session = ActiveRecordStarter.Holder.OpenSession())
            {
                var result = work(session);
                session.Flush();
                return result;
            }
        }

        private void Run(Action<ISession> work, bool flush)
        {
            Execute(s => { work(s); return 0; }, flush);
        }

        public virtual void Create()
        {
            Run(s => s.Save(this), false);
        }

        public virtual void Save()
        {
            Run(s => s.SaveOrUpdate(this), false);
        }

        public virtual void SaveAndFlush()
        {
            Run(s => s.SaveOrUpdate(this), true);
        }

        public virtual void Delete()
        {
            Run(s => s.Delete(this), false);
        }

        public virtual void DeleteAndFlush()
        {
            Run(s => s.Delete(this), true);
        }

        public virtual void Refresh()
        {
            Run(s => s.Refresh(this), false);
        }

        public static object ExecuteQuery(IActiveRecordQuery query)
        {
            return ActiveRecordMediator.ExecuteQuery(query);
        }

        /// <summary>Called before the object is inserted.</summary>
        protected internal virtual bool BeforeSave(IDictionary state)
        {
            return false;
        }

        /// <summary>Called before the changes of a dirty object are written.</summary>
        protected internal virtual bool OnFlushDirty(object id, IDictionary previousState, IDictionary currentState, IType[] types)
        {
            return false;
        }

        /// <summary>Called before the object is deleted.</summary>
        protected internal virtual void BeforeDelete(IDictionary adapter)
        {
        }
    }

    public class ActiveRecordBase<T> : ActiveRecordBase where T : class
    {
        public static T[] FindAll()
        {
            return Execute(s => s.CreateCriteria(typeof(T)).List<T>().ToArray());
        }

        public static T[] FindAll(params ICriterion[] criteria)
        {
            return Execute(s =>
            {
                var c = s.CreateCriteria(typeof(T));
                foreach (var criterion in criteria) c.Add(criterion);
                return c.List<T>().ToArray();
            });
        }

        public static T[] FindAll(DetachedCriteria criteria, params Order[] orders)
        {
            return Execute(s =>
            {
                var c = criteria.GetExecutableCriteria(s);
                foreach (var order in orders) c.AddOrder(order);
                return c.List<T>().ToArray();
            });
        }

        public static T[] FindAllByProperty(string property, object value)
        {
            return FindAll(value == null ? Restrictions.IsNull(property) : Restrictions.Eq(property, value));
        }

        public static T Find(object id)
        {
            var found = Get(id);
            if (found == null)
                throw new NotFoundException(string.Format("Could not find {0} with id {1}", typeof(T).Name, id));
            return found;
        }

        private static T Get(object id)
        {
            return Execute(s => s.Get<T>(id));
        }

        public static bool Exists<PkType>(PkType id)
        {
            return Get(id) != null;
        }
    }

    public abstract class ActiveRecordValidationBase : ActiveRecordBase
    {
        private IDictionary _propertiesValidationErrorMessages = new Hashtable();
        private string[] _validationErrorMessages = new string[0];

        public IDictionary PropertiesValidationErrorMessages
        {
            get { return _propertiesValidationErrorMessages; }
        }

        public string[] ValidationErrorMessages
        {
            get { return _validationErrorMessages; }
        }

        /// <summary>Runs the validation attributes of the properties and the [ValidateSelf] methods.</summary>
        public virtual bool IsValid()
        {
            var byProperty = new Hashtable();
            var messages = new List<string>();
            var type = GetType();
            foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                foreach (AbstractValidationAttribute validator in property.GetCustomAttributes(typeof(AbstractValidationAttribute), true))
                {
                    if (validator.IsValid(property.GetValue(this, null))) continue;
                    Add(byProperty, messages, property, validator.BuildErrorMessage(property.Name));
                }
            }
            var summary = new ErrorSummary();
            foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (method.IsDefined(typeof(ValidateSelfAttribute), true))
                    method.Invoke(this, new object[] { summary });
            foreach (var error in summary.Errors)
                Add(byProperty, messages, type.GetProperty(error.Key), error.Value);
            _propertiesValidationErrorMessages = byProperty;
            _validationErrorMessages = messages.ToArray();
            return messages.Count == 0;
        }

        private static void Add(Hashtable byProperty, List<string> messages, PropertyInfo property, string message)
        {
            messages.Add(message);
            if (property == null) return;
            var list = byProperty[property] as ArrayList;
            if (list == null) byProperty[property] = list = new ArrayList();
            list.Add(message);
        }

        private void EnsureValid()
        {
            if (!IsValid())
                throw new ActiveRecordValidationException(GetType().Name + " is not valid: " + string.Join(" ", ValidationErrorMessages), ValidationErrorMessages);
        }

        protected internal override bool BeforeSave(IDictionary state)
        {
            EnsureValid();
            return base.BeforeSave(state);
        }

        protected internal override bool OnFlushDirty(object id, IDictionary previousState, IDictionary currentState, IType[] types)
        {
            EnsureValid();
            return base.OnFlushDirty(id, previousState, currentState, types);
        }
    }

    public static class ActiveRecordMediator
    {
        public static ISessionFactoryHolder GetSessionFactoryHolder()
        {
            return ActiveRecordStarter.Holder;
        }

        public static object ExecuteQuery(IActiveRecordQuery query)
        {
            return ActiveRecordBase.Execute(query.Execute);
        }
    }

    public class NotFoundException : Exception
    {
        public NotFoundException(string message)
            : base(message)
        {
        }
    }

    public class ActiveRecordValidationException : Exception
    {
        public ActiveRecordValidationException(string message, string[] validationErrorMessages)
            : base(message)
        {
            ValidationErrorMessages = validationErrorMessages;
        }

        public string[] ValidationErrorMessages { get; private set; }
    }
}
