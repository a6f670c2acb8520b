/*
 * Keeps one process-wide map from custom-data type guid to its serializer, created on first access
 * and shared by the DTO reader and writer. Registering a type that is already present replaces its
 * serializer, and unregistering removes it. A lookup for an unknown type returns null, which sends
 * the reader and writer to their raw-bytes path.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.DomainObjectCustomData.Serialization
{
	public class CustomDataSerializationController
	{
		#region singleton

		/// <summary>
		/// Lazy in its default thread-safe mode builds the instance once, even when threads race on
		/// first access.
		/// </summary>
		private static readonly Lazy<CustomDataSerializationController> InstanceFactory =
			new Lazy<CustomDataSerializationController>(() => new CustomDataSerializationController());

		public static CustomDataSerializationController Instance
		{
			get { return InstanceFactory.Value; }
		}

		private CustomDataSerializationController()
		{
			_customDataSerializers = new Dictionary<Guid, ICustomDataSerializer>();
			_lockObject = new object();
		}

		#endregion

		private readonly Dictionary<Guid, ICustomDataSerializer> _customDataSerializers;
		private readonly object _lockObject;

		public void RegisterCustomDataSerializer(Guid customDataType, ICustomDataSerializer serializer)
		{
			if (_customDataSerializers == null)
				return;
			lock (_lockObject)
			{
				_customDataSerializers[customDataType] = serializer;
			}
		}

		public void UnregisterCustomDataSerializer(Guid customDataType)
		{
			if (_customDataSerializers == null)
				return;
			lock (_lockObject)
			{
				_customDataSerializers.Remove(customDataType);
			}
		}

		/// <summary>
		/// Lookups take the same lock as register and unregister.
		/// </summary>
		public ICustomDataSerializer GetCustomDataSerializer(Guid customDataType)
		{
			if (_customDataSerializers == null)
				return null;
			ICustomDataSerializer serializer;
			lock (_lockObject)
			{
				if (_customDataSerializers.TryGetValue(customDataType, out serializer))
				{
					return serializer;
				}
			}
			return null;
		}
	}
}
