// Stand-in for Castle ActiveRecord's start-up and session factory holder: builds an NHibernate configuration from
// the configuration source and the mapped classes, and the session factory on first use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Castle.ActiveRecord.Framework;
using Castle.ActiveRecord.Framework.Config;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Type;

namespace Castle.ActiveRecord.Framework.Config
{
    public interface IConfigurationSource
    {
        IDictionary<string, string> GetProperties(Type type);
    }

    public class InPlaceConfigurationSource : IConfigurationSource
    {
        private readonly Dictionary<Type, IDictionary<string, string>> _properties = new Dictionary<Type, IDictionary<string, string>>();

        public void Add(Type type, IDictionary<string, string> properties)
        {
            _properties[type] = properties;
        }

        public IDictionary<string, string> GetProperties(Type type)
        {
            return _properties[type];
        }
    }
}

namespace Castle.ActiveRecord.Framework
{
    public interface ISessionFactoryHolder
    {
        Configuration GetConfiguration(Type type);
        ISessionFactory GetSessionFactory(Type type);
        ISession CreateSession(Type type);
    }

    internal class SessionFactoryHolder : ISessionFactoryHolder
    {
        private readonly Configuration _configuration;
        private ISessionFactory _factory;

        internal SessionFactoryHolder(Configuration configuration)
        {
            _configuration = configuration;
        }

        internal bool FactoryBuilt
        {
            get { return _factory != null; }
        }

        public Configuration GetConfiguration(Type type)
        {
            return _configuration;
        }

        public ISessionFactory GetSessionFactory(Type type)
        {
            lock (this)
                return _factory ?? (_factory = _configuration.BuildSessionFactory());
        }

        /// <summary>The session of the current scope, or a new one.</summary>
        public ISession CreateSession(Type type)
        {
            var scope = SessionScope.Current;
            return scope != null ? scope.Session : OpenSession();
        }

        internal ISession OpenSession()
        {
            return GetSessionFactory(typeof(ActiveRecordBase)).WithOptions().Interceptor(new HookDispatcher()).OpenSession();
        }
    }

    /// <summary>Calls the hooks of ActiveRecordBase when NHibernate saves, updates or deletes an object.</summary>
    internal class HookDispatcher : EmptyInterceptor
    {
        private static IDictionary State(string[] names, object[] values)
        {
            var state = new Hashtable();
            for (int i = 0; i < names.Length; i++) state[names[i]] = values[i];
            return state;
        }

        public override bool OnSave(object entity, object id, object[] state, string[] propertyNames, IType[] types)
        {
            var record = entity as ActiveRecordBase;
            return record != null && record.BeforeSave(State(propertyNames, state));
        }

        public override bool OnFlushDirty(object entity, object id, object[] currentState, object[] previousState, string[] propertyNames, IType[] types)
        {
            var record = entity as ActiveRecordBase;
            return record != null && record.OnFlushDirty(id, State(propertyNames, previousState ?? new object[propertyNames.Length]), State(propertyNames, currentState), types);
        }

        public override void OnDelete(object entity, object id, object[] state, string[] propertyNames, IType[] types)
        {
            var record = entity as ActiveRecordBase;
            if (record != null) record.BeforeDelete(State(propertyNames, state));
        }
    }
}

namespace Castle.ActiveRecord
{
    public static class ActiveRecordStarter
    {
        internal static SessionFactoryHolder Holder { get; private set; }

        public static void Initialize(Assembly assembly, IConfigurationSource source)
        {
            if (Holder != null) throw new InvalidOperationException("ActiveRecord was already initialized");
            var cfg = new Configuration();
            cfg.SetProperty(NHibernate.Cfg.Environment.Hbm2ddlKeyWords, "none");
            foreach (var property in source.GetProperties(typeof(ActiveRecordBase)))
                cfg.SetProperty(property.Key, property.Value);
            foreach (var xml in Mapping.Build(assembly))
                cfg.AddXmlString(xml);
            Holder = new SessionFactoryHolder(cfg);
        }

        public static void ResetInitializationFlag()
        {
            var holder = Holder;
            Holder = null;
            if (holder != null && holder.FactoryBuilt) holder.GetSessionFactory(null).Dispose();
        }

        /// <summary>Runs a script, statement by statement (split on ';', or on GO lines where it has none); a failing
        /// statement is written to the console and the rest still run.</summary>
        public static void CreateSchemaFromFile(string scriptFileName)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, scriptFileName);
            var script = File.ReadAllText(path);
            var statements = script.Contains(";") ? script.Split(';') : Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            // A connection of the configuration's own: the session factory is built only when records are first used.
            using (var provider = NHibernate.Connection.ConnectionProviderFactory.NewConnectionProvider(Holder.GetConfiguration(null).Properties))
            using (var connection = provider.GetConnection())
            {
                foreach (var statement in statements)
                {
                    if (statement.Trim().Length == 0) continue;
                    try
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.CommandText = statement;
                            command.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
            }
        }
    }
}
