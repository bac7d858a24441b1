using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

namespace GarviNix.TCP
{
    /// <summary>
    /// Binder of the TCP link's BinaryFormatter: admits the types of this assembly (the messages) and the framework types
    /// the messages carry: primitives, string, enums, arrays, TimeSpan, StringBuilder, List, Dictionary (its pairs and comparer).
    /// Any other type throws SerializationException.
    /// </summary>
    public class TCPMessageBinder : SerializationBinder
    {
        private static readonly Assembly[] assemblies = { typeof(TCPMessage).Assembly, typeof(object).Assembly };
        private static readonly Type[] frameworkTypes = { typeof(string), typeof(TimeSpan), typeof(StringBuilder),
            typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>), Definition(EqualityComparer<string>.Default.GetType()) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, name => assemblies.FirstOrDefault(a => a.GetName().Name == name.Name), null, false);
            if (type == null || !Admits(type))
                throw new SerializationException("Type not admitted on the TCP link: " + typeName + ", " + assemblyName);
            return type;
        }

        private static bool Admits(Type type)
        {
            if (type.IsArray)
                return Admits(type.GetElementType());
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
                return Admits(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(Admits);
            return type.Assembly == assemblies[0] || type.IsPrimitive || type.IsEnum || frameworkTypes.Contains(type);
        }

        private static Type Definition(Type type)
        {
            return type.IsGenericType ? type.GetGenericTypeDefinition() : type;
        }
    }
}
