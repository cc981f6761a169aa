/*
 * Defines a transactional unit of work. Begin opens a transaction, and Commit or Rollback ends it,
 * while Save, SaveOrUpdate, Merge, ReplicateOrIgnore and Delete act on objects. Register stores an
 * action under a distinguisher for ExecuteRegisteredActions to run. Because it is IDisposable, an
 * instance belongs in a using block.
 */
using System;
using System.Data;

namespace IXNODEX {
    public interface IUnitOfWork : IDisposable {
        bool Valid { get; }
        int Depth { get; }
        int TransactionDepth { get; }

        void Flush();
        void Commit(bool ensureLastCommit = false);
        void Rollback();
        void Begin(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);
        void Begin(bool readOnly, IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);

        void Save(object o);
        void SaveOrUpdate(object o);
        object Merge(object o);
        void ReplicateOrIgnore(object o);
        void Delete(object o);

        void Register(object distinguisher, Action action);
        void ExecuteRegisteredActions();
    }
}
