/*
 * Turns TCPMessage objects into protobuf-net bytes and back, and sends or receives them on a
 * stream with a 4-byte Fixed32 length prefix. The static constructor sets up the shared default
 * RuntimeTypeModel before first use. It registers TCPMessage and, through reflection, every
 * derived type in the executing assembly as a protobuf subtype, plus a set of response types and
 * lists. Serialize and SendAsync write the prefixed form, and ReceiveAsync reads it back from a
 * stream. Deserialize reads a bare message from a whole byte array. Send failures are logged and
 * reported as false, while serialization and deserialization failures are logged and rethrown.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

namespace GarviNix.TCP
{
    public static class TCPMessageSerializer
    {
        private static readonly RuntimeTypeModel model;
        private const int MAX_MESSAGE_SIZE = 10 * 1024 * 1024;

        /// <summary>
        /// Because this is a static constructor, an exception here surfaces as
        /// TypeInitializationException on first use, and the class stays unusable for the rest of
        /// the process.
        /// </summary>
        static TCPMessageSerializer()
        {
            try
            {
                model = RuntimeTypeModel.Default;
                InitTypes();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to initialize TCPMessageSerializer.", ex);
            }
        }

        public static byte[] Serialize(TCPMessage message)
        {
            // Rejects the message before anything is written if its runtime type carries no
            // ProtoContract attribute.
            if (message.GetType().GetCustomAttribute<ProtoContractAttribute>() == null)
            {
                throw new SerializationException("Did you forget to add ProtoContract for type: " + message.GetType().FullName);
            }

            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Use WithLengthPrefix to ensure size is included in serialized bytes
                    Serializer.SerializeWithLengthPrefix<TCPMessage>(ms, message, PrefixStyle.Fixed32);
                    // The array holds the 4-byte length prefix followed by the payload, so a
                    // 20-byte payload gives 24 bytes.
                    return ms.ToArray();
                }
            }
            catch (Exception e)
            {
                TCPServer.WriteLog($"SERIALIZATION FAILED for {message.GetType().Name}: {e.Message}");
                throw new SerializationException("Error Serializing type to byte stream: " + message.GetType().FullName, e);
            }
        }

        public static TCPMessage Deserialize(byte[] data)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(data))
                {
                    // Reads the whole array as one message with no length prefix expected.
                    return Serializer.Deserialize<TCPMessage>(ms);
                }
            }
            catch (ProtoException protoEx)
            {
                if (protoEx.Message.Contains("Invalid wire-type"))
                {
                    TCPServer.WriteLog($"MessageLength: {data.Length},Invalid wire-type DESERIALIZATION FAILED: {protoEx.Message}");

                    // Log inner exception if available
                    if (protoEx.InnerException != null)
                    {
                        TCPServer.WriteLog("Inner Exception: " + protoEx.InnerException.Message);
                    }
                }
                TCPServer.WriteLog($"MessageLength: {data.Length},Invalid wire-type DESERIALIZATION FAILED: {protoEx.Message}");

                // Log inner exception if available
                if (protoEx.InnerException != null)
                {
                    TCPServer.WriteLog("Inner Exception: " + protoEx.InnerException.Message);
                }
                // ProtoException reaches the caller as-is, while any other failure below is
                // wrapped in SerializationException.
                throw protoEx; // Rethrow the exception to indicate a serialization failure
            }
            catch (Exception e)
            {
                // Log the length of the data to help diagnose deserialization issues
                TCPServer.WriteLog($"MessageLength: {data.Length}, DESERIALIZATION FAILED: {e.Message}");

                // Log inner exception if available
                if (e.InnerException != null)
                {
                    TCPServer.WriteLog("Inner Exception: " + e.InnerException.Message);
                }

                // Throwing a SerializationException or a custom one helps upstream handling
                throw new SerializationException("Error Deserializing byte stream to TCPMessage.", e);
            }
        }

        /// <summary>
        /// The write and flush run synchronously and the task is already complete on return. Any
        /// failure, including a missing ProtoContract, is logged and returned as false instead of
        /// thrown.
        /// </summary>
        public static async Task<bool> SendAsync(Stream stream, TCPMessage message, string senderName = "")
        {
            try
            {
                byte[] bytes = Serialize(message);
                stream.Write(bytes, 0, bytes.Length);
                stream.Flush();

                return await Task.FromResult(true);
            }
            catch (Exception ex)
            {
                TCPServer.WriteLog("SEND FAILED: " + ex.Message);
                return await Task.FromResult(false);
            }
        }

        public static async Task<TCPMessage> ReceiveAsync(Stream stream, string receiverName = "")
        {
            // Blocks on the stream until the prefix and payload are read. Nothing is caught here,
            // so read or decode errors reach the caller.
            return await Task.FromResult(Serializer.DeserializeWithLengthPrefix<TCPMessage>(stream, PrefixStyle.Fixed32));
        }

        private static void InitTypes()
        {
            // Set first so that the model can add types it meets that were not registered
            // explicitly.
            model.AutoAddMissingTypes = true;

            // Register the base type
            model.Add(typeof(TCPMessage), true);

            Type baseType = typeof(TCPMessage);
            // Subtype field numbers are 100, 110, 120 and so on, assigned in the order the types
            // are found. Adding or removing a derived class can shift the numbers of others, so
            // both ends of a connection need the same set of types.
            int fieldNumber = 100;
            // Derived types are grouped by their direct base type, and the smallest groups come
            // first. For example, if one intermediate class has one subclass and TCPMessage has
            // three direct subclasses, the lone subclass gets 100 and the three get 110, 120 and
            // 130.
            foreach (var t in (from x in GetLoadableTypes(Assembly.GetExecutingAssembly())
                               where baseType.IsAssignableFrom(x)
                               select x)
                                   .Except(new[] { baseType })
                                   .ToList()
                                   .GroupBy(x => x.BaseType)
                                   .OrderBy(y => y.Count()))
            {
                foreach (var type in t)
                {
                    // Each type is registered as a subtype of its own direct base, which keeps
                    // multi-level hierarchies intact.
                    model[t.Key].AddSubType(fieldNumber, type);
                    fieldNumber += 10;
                }
            };

            // Register concrete response types
            RegisterResponseType<AdvanceBackup.SQLUserDefinedTypes.DatabaseDetail>();
            RegisterResponseType<AdvanceBackup.SQLUserDefinedTypes.DMPDetails>();
            RegisterResponseType<AdvanceBackup.HyperV.VMDetails>();
            RegisterResponseType<AdvanceBackup.SQLUserDefinedTypes.SQLRestoreStatus>();
            RegisterResponseType<AdvanceBackup.DiskImage.DriveInfoDetails>();
            RegisterResponseType<LDB.DBDelete>();

            // Register lists of concrete types
            RegisterResponseType<System.Collections.Generic.List<AdvanceBackup.SQLUserDefinedTypes.DatabaseDetail>>();
            RegisterResponseType<System.Collections.Generic.List<AdvanceBackup.HyperV.VMDetails>>();
            RegisterResponseType<System.Collections.Generic.List<AdvanceBackup.DiskImage.DriveInfoDetails>>();
            RegisterResponseType<System.Collections.Generic.List<System.String>>();
        }

        private static IEnumerable<TypeInfo> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                // If some types cannot be loaded, the types that did load are still returned, with
                // null entries dropped.
                return assembly.DefinedTypes;
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).Select(t => t.GetTypeInfo());
            }
        }

        private static void RegisterResponseType<T>()
        {
            // The check keeps repeated calls, or types already added by the discovery loop, from
            // being added a second time.
            if (!model.IsDefined(typeof(T)))
            {
                model.Add(typeof(T), true);
            }
        }
    }
}
