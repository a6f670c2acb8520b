/*
 * Wraps a byte array that can be built from, or turned into, Base64. The string path first removes
 * every backslash and any leading and trailing double quotes, then decodes. Any decoding failure
 * becomes a SerializationException that keeps the original as the inner exception. Null, empty or
 * quotes-only input gives an empty byte array rather than an error.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace Scout.Infrastructure.Serialization
{
	public class SerializedObject
	{
		private readonly byte[] _bytes;

		private SerializedObject(byte[] bytes)
		{
			// A null input becomes an empty array. A non-null array is stored as given, not
			// copied.
			_bytes = bytes ?? new byte[0];
		}

		private SerializedObject(string base64String)
		{
			if(string.IsNullOrEmpty(base64String))
			{
				_bytes = new byte[0];
				return;
			}

			var sb = new StringBuilder(base64String, base64String.Length);
			// Removes backslashes anywhere in the string, not only in front of quotes.
			sb = sb.Replace("\\", string.Empty);

			// Skips quotes at the beginning and at the end.
			int startIndex = 0;
			int endIndex = sb.Length - 1;
			// The string can be empty here if it held only backslashes.
			if (sb.Length == 0)
			{
				_bytes = new byte[0];
				return;
			}

			while (startIndex < sb.Length && sb[startIndex] == '\"')
			{
				startIndex++;
			}
			while (endIndex >= 0 && sb[endIndex] == '\"')
			{
				endIndex--;
			}

			// A quotes-only input such as two quote characters gives startIndex 2 and endIndex -1,
			// so length is -2 and the result is empty.
			int length = endIndex - startIndex + 1;
			if (length <= 0)
			{
				_bytes = new byte[0];
				return;
			}

			try
			{
				string str = sb.ToString(startIndex, length);

				// Creates bytes.
				_bytes = Convert.FromBase64String(str);
			}
			catch (ArgumentException ex)
			{
				// All three catch blocks wrap the failure the same way, so callers only need to
				// handle SerializationException.
				throw new SerializationException(ex.Message, ex);
			}
			catch (FormatException ex)
			{
				throw new SerializationException(ex.Message, ex);
			}
			catch (Exception ex)
			{
				throw new SerializationException(ex.Message, ex);
			}
		}

		public static SerializedObject FromBase64String(string base64String)
		{
			return new SerializedObject(base64String);
		}

		public static SerializedObject FromByteArray(byte[] bytes)
		{
			return new SerializedObject(bytes);
		}

		public byte[] ToByteArray()
		{
			// Returns the internal array itself, so a caller's changes to it are seen by this
			// object.
			return _bytes;
		}

		public string ToBase64String()
		{
			// Empty bytes produce an empty string.
			return Convert.ToBase64String(_bytes ?? new byte[0]);
		}
	}
}
