using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace RemoteManagement.Channels
{
	public static class JavaScriptSerializerObjectExtensions
	{
		/// <summary>
		/// Извлекает дочерний узел по имени, если он существует
		/// </summary>
		/// <param name="obj">объект</param>
		/// <param name="key">имя дочернего узла</param>
		/// <returns>найденный дочерний узел или null, в случае если он не найден</returns>
		public static object JsonPropertyValue(this object obj, string key)
		{
			// Any exception from the lookup, such as one for a null key, becomes null.
			try
			{
				// Arrays, scalars and null are not dictionaries and yield null.
				var d = obj as IDictionary<string, object>;
				if (d == null) return null;
				object val;
				if (!d.TryGetValue(key, out val)) return null;
				return val;
			}
			catch (Exception)
			{
			}
			return null;
		}

		public static IDictionary<string, object> JsonPropertyNames(this object obj)
		{
			try
			{
				var d = obj as IDictionary<string, object>;
				if (d == null) return null;
				// Returns the same instance, not a copy, so changes to the result change obj.
				return d;
			}
			catch (Exception)
			{
			}
			return null;
		}
	}
}
