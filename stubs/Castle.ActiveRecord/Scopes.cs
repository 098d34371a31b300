// Stand-in for Castle ActiveRecord's scopes: a SessionScope keeps one NHibernate session for the operations made
// inside it (on this thread) and flushes it at the end; a TransactionScope runs them in one transaction.
using System;
using System.Collections.Generic;
using NHibernate;

namespace Castle.ActiveRecord
{
    public enum FlushAction
    {
        Auto,
        Never
    }

    public class SessionScope : IDisposable
    {
        [ThreadStatic]
        private static Stack<SessionScope> _scopes;

        private readonly FlushAction _flushAction;
        private readonly SessionScope _parent;
        private ISession _session;

        public SessionScope()
            : this(FlushAction.Auto)
        {
        }

        public SessionScope(FlushAction flushAction)
        {
            _flushAction = flushAction;
            if (_scopes == null) _scopes = new Stack<SessionScope>();
            _parent = _scopes.Count > 0 ? _scopes.Peek() : null;
            _scopes.Push(this);
        }

        public static SessionScope Current
        {
            get { return _scopes != null && _scopes.Count > 0 ? _scopes.Peek() : null; }
        }

        internal ISession Session
        {
            get
            {
                if (_session == null)
                {
                    _session = _parent != null ? _parent.Session : ActiveRecordStarter.Holder.OpenSession();
                    OnSessionOpened(_session);
                }
                return _session;
            }
        }

        protected bool OwnsSession
        {
            get { return _parent == null; }
        }

        protected virtual void OnSessionOpened(ISession session)
        {
        }

        public void Flush()
        {
            Session.Flush();
        }

        public virtual void Dispose()
        {
            _scopes.Pop();
            if (_session == null || !OwnsSession) return;
            try
            {
                if (_flushAction == FlushAction.Auto && _session.IsOpen) _session.Flush();
            }
            finally
            {
                _session.Dispose();
            }
        }
    }

    public class TransactionScope : SessionScope
    {
        private ITransaction _transaction;
        private bool _rollBack;

        public void VoteRollBack()
        {
            _rollBack = true;
        }

        protected override void OnSessionOpened(ISession session)
        {
            _transaction = session.BeginTransaction();
        }

        public override void Dispose()
        {
            if (_transaction != null)
            {
                if (_rollBack)
                {
                    _transaction.Rollback();
                    Session.Clear();
                }
                else
                {
                    _transaction.Commit();
                }
                _transaction.Dispose();
            }
            base.Dispose();
        }
    }
}
