/*
 * Extension helpers that read from objects shaped as string-keyed dictionaries, returning null
 * instead of throwing when the shape or the key does not match.
 */
namespace RemoteManagement.RemoteManageUtil
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;

    public static class JavaScriptSerializerObjectExtensions
    {
        /// <summary>
        /// Works on any IDictionary&lt;string, object&gt;, such as an ExpandoObject. A JObject does
        /// not match and gives null, as does a missing key.
        /// </summary>
        public static object JsonPropertyValue(this object obj, string key)
        {
            try
            {
                IDictionary<string, object> dictionary = obj as IDictionary<string, object>;
                if (dictionary == null)
                {
                    return null;
                }
                object obj2 = null;
                if (!dictionary.TryGetValue(key, out obj2))
                {
                    return null;
                }
                return obj2;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the object itself when it is a concrete Dictionary&lt;string, object&gt;, so its
        /// Keys give the property names. Other dictionary types, ExpandoObject included, give null.
        /// </summary>
        public static IDictionary<string, object> JsonPropertyNames(this object obj)
        {
            try
            {
                Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
                if (dictionary == null)
                {
                    return null;
                }
                return dictionary;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    internal class JsonFormatter
    {
    }
}
