/*
 * Contract for the object that owns the current database session. It opens units of work and
 * commits or rolls back, optionally beginning a new transaction or session. It also evicts,
 * attaches and refreshes objects, processes items in batches and raises domain events. The
 * StructureMap container is exposed alongside GetWithThisSession.
 */
using System;
using System.Collections.Generic;
using System.Data;
using StructureMap;

namespace IXNODEX
{
	/// <summary>
	/// Session Manager for NHibernate-Sessions
	/// </summary>
	public interface ICoreSessionManager : IDisposable
	{
		IContainer Container
		{
			get;
		}

		event SessionManagerEvent Cleared;
		event SessionManagerEvent Commiting;
		event SessionManagerEvent Commited;

		/// <summary>
		/// Both overloads default to ReadCommitted; the second also takes a read-only flag.
		/// </summary>
		IUnitOfWork BeginUnitOfWork(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);
		IUnitOfWork BeginUnitOfWork(bool readOnly, IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);

		void CloseSession();

		/// <summary>
		/// Use this to specify "With(this)"-parameters to the container to create an object.
		/// Example: sessionManager.GetWithThisSession().With(session).GetInstance<MySession>();
		/// </summary>
		/// <returns>The instance that was created</returns>
		ExplicitArgsExpression GetWithThisSession();
		object GetWithThisSession(Type typeToGet);
		TypeToGet GetWithThisSession<TypeToGet>();

		bool ReplaceSessionIfDead();

		void AssertNoTransaction();

		void ClearSecondLevelCache();

		/// <summary>
		/// Evicts by type alone, by a params array, or by any sequence of objects.
		/// </summary>
		void EvictAll<T>();
		void EvictAll<T>(params T[] sessionObjects);
		void EvictAll<T>(IEnumerable<T> sessionObjects);

		void Flush();

		bool IsSessionOK
		{
			get;
		}


		IXNODEXDatabaseTypes DatabaseType { get; }
		void ClearSession();
		void RefreshObject(object o);
		void DetachObject(object o);
		bool IsAttached(object o);
		void EnsureAttached(object o);
		void EnsureSameSession(object o, bool allowUnattached = false);

		void Commit(bool assertFinalCommit = false);
		void CommitAndBegin(bool clearSession = false, IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);
		void CommitAndBeginNewSession(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);

		void RollbackEndSession();
		void RollbackAndBeginNewSession(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);

		/// <summary>
		/// The longer overload adds an isolation level, a flag to reopen session and connection,
		/// and an optional action that defaults to null.
		/// </summary>
		void DoBatch<T>(IEnumerable<T> listToProcess, int batchSize, Action<IList<T>> actionWithDetachedObjects);
		void DoBatch<T>(IEnumerable<T> listToProcess, int batchSize, IsolationLevel isolationLevel, bool reopenSessionAndConnection,
			Action<IList<T>> actionWithDetachedObjects, Action actionAfterEachBatch = null);


		/// <summary>
		/// The first overload can create the event itself because of the new() constraint. Both
		/// default allowDeferral to true, a flag with the same name that IEventDispatcher.Dispatch
		/// takes.
		/// </summary>
		void Raise<EventType>(bool allowDeferral=true) where EventType : IDomainEvent, new();
		void Raise<EventType>(EventType e, bool allowDeferral=true) where EventType : IDomainEvent;

	}
}
