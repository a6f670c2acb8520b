/*
 * Singleton registry that maps a type to one repository instance. Entries are keyed by the generic
 * argument T, not by the object's runtime type. A repository registered as an interface type is
 * therefore found only by asking for that same interface. Asking for the concrete class returns
 * null.
 */
using System;
using System.Collections.Generic;

namespace Scout.Infrastructure.Repositories
{
	public class RepositoryController
	{
		public static RepositoryController Instance
		{
			get
			{
				if (_instance != null)
				{
					return _instance;
				}

				// Double-checked creation: an unlocked fast path, then a re-check under the lock
				// so that only one instance is ever stored.
				lock (Locker)
				{
					if (_instance == null)
					{
						_instance = new RepositoryController();
					}
				}

				return _instance;
			}
		}

		#region Fields

		private static RepositoryController _instance;

		private readonly Dictionary<Type, IRepository> _repositories;

		/// <summary>
		/// Guards both singleton creation and every dictionary access.
		/// </summary>
		private static readonly object Locker = new object();

		#endregion

		private RepositoryController()
		{
			_repositories = new Dictionary<Type, IRepository>();
		}

		public void RegisterRepository<T>(T repository) where T : class, IRepository
		{
			lock (Locker)
			{
				// Registering the same T again replaces the earlier repository without error.
				_repositories[typeof(T)] = repository;
			}
		}

		public void UnRegisterRepository<T>() where T : class, IRepository
		{
			Type type = typeof(T);

			lock (Locker)
			{
				if (_repositories.ContainsKey(type))
				{
					_repositories.Remove(type);
				}
			}
		}

		public T GetRepository<T>() where T : class, IRepository
		{
			Type type = typeof (T);

			IRepository repository;
			lock (Locker)
			{
				_repositories.TryGetValue(type, out repository);
			}

			// Null when nothing is registered for T.
			return repository as T;
		}
	}
}
