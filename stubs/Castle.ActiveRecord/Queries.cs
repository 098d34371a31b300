// Stand-in for Castle ActiveRecord's queries: HQL with positional and named parameters, run through NHibernate.
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;

namespace Castle.ActiveRecord.Queries
{
    public interface IActiveRecordQuery
    {
        object Execute(ISession session);
    }

    public abstract class HqlBasedQuery : IActiveRecordQuery
    {
        private readonly object[] _positionalParameters;
        private readonly Dictionary<string, object> _namedParameters = new Dictionary<string, object>();

        protected HqlBasedQuery(string query, params object[] positionalParameters)
        {
            Query = query;
            _positionalParameters = positionalParameters ?? new object[0];
        }

        public string Query { get; private set; }

        public void SetParameter(string parameterName, object value)
        {
            _namedParameters[parameterName] = value;
        }

        protected IQuery CreateQuery(ISession session)
        {
            var query = session.CreateQuery(Query);
            for (int i = 0; i < _positionalParameters.Length; i++)
                query.SetParameter(i, _positionalParameters[i]);
            foreach (var parameter in _namedParameters)
                query.SetParameter(parameter.Key, parameter.Value);
            return query;
        }

        public abstract object Execute(ISession session);
    }

    public class SimpleQuery : HqlBasedQuery
    {
        private readonly Type _returnType;

        public SimpleQuery(Type targetType, Type returnType, string query, params object[] positionalParameters)
            : base(query, positionalParameters)
        {
            _returnType = returnType;
        }

        public override object Execute(ISession session)
        {
            var results = CreateQuery(session).List();
            var array = Array.CreateInstance(_returnType, results.Count);
            results.CopyTo(array, 0);
            return array;
        }
    }

    public class SimpleQuery<T> : HqlBasedQuery
    {
        public SimpleQuery(string query, params object[] positionalParameters)
            : base(query, positionalParameters)
        {
        }

        public override object Execute(ISession session)
        {
            return CreateQuery(session).List<T>().ToArray();
        }

        public T[] Execute()
        {
            return (T[])ActiveRecordMediator.ExecuteQuery(this);
        }
    }

    /// <summary>Counts the objects of a type that match an HQL condition.</summary>
    public class CountQuery : HqlBasedQuery
    {
        public CountQuery(Type targetType, string filter, params object[] parameters)
            : base("select count(*) from " + targetType.Name + " where " + filter, parameters)
        {
        }

        public override object Execute(ISession session)
        {
            return Convert.ToInt32(CreateQuery(session).UniqueResult());
        }
    }
}
