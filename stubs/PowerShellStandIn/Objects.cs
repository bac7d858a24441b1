// Stand-in for the object model of Windows PowerShell's System.Management.Automation: PSObject and
// its properties, data collections, error and warning records. Only the members the product calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

[assembly: AssemblyVersion("3.0.0.0")]

namespace System.Management.Automation
{
    public abstract class PSMemberInfo
    {
        public string Name { get; protected set; }

        public abstract object Value { get; set; }
    }

    public abstract class PSPropertyInfo : PSMemberInfo
    {
    }

    public class PSNoteProperty : PSPropertyInfo
    {
        private object value;

        public PSNoteProperty(string name, object value)
        {
            Name = name;
            this.value = value;
        }

        public override object Value
        {
            get => value;
            set => this.value = value;
        }
    }

    /// <summary>A public property of the object a PSObject wraps.</summary>
    internal sealed class PSAdaptedProperty : PSPropertyInfo
    {
        private readonly object target;
        private readonly PropertyInfo property;

        internal PSAdaptedProperty(object target, PropertyInfo property)
        {
            this.target = target;
            this.property = property;
            Name = property.Name;
        }

        public override object Value
        {
            get => property.GetValue(target, null);
            set => property.SetValue(target, value, null);
        }
    }

    public abstract class PSMemberInfoCollection<T> : IEnumerable<T> where T : PSMemberInfo
    {
        public abstract T this[string name] { get; }

        public abstract void Add(T member);

        public abstract IEnumerator<T> GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal sealed class PSMemberList<T> : PSMemberInfoCollection<T> where T : PSMemberInfo
    {
        private readonly List<T> members = new List<T>();

        /// <summary>Names compare without case; a missing name gives null, as in PowerShell.</summary>
        public override T this[string name] => members.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));

        public override void Add(T member)
        {
            members.RemoveAll(m => string.Equals(m.Name, member.Name, StringComparison.OrdinalIgnoreCase));
            members.Add(member);
        }

        public override IEnumerator<T> GetEnumerator() => members.GetEnumerator();
    }

    public class PSObject
    {
        private readonly PSMemberList<PSPropertyInfo> properties = new PSMemberList<PSPropertyInfo>();

        public PSObject()
        {
            BaseObject = this;
        }

        /// <summary>Wraps obj; its public properties become the object's properties.</summary>
        public PSObject(object obj)
        {
            BaseObject = obj;
            if (obj is IDictionary<string, object> values)
            {
                foreach (var pair in values)
                {
                    properties.Add(new PSNoteProperty(pair.Key, pair.Value));
                }
            }
            else if (!(obj is string) && !obj.GetType().IsPrimitive)
            {
                foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0))
                {
                    properties.Add(new PSAdaptedProperty(obj, property));
                }
            }
        }

        public object BaseObject { get; }

        public object ImmediateBaseObject => BaseObject;

        public PSMemberInfoCollection<PSPropertyInfo> Properties => properties;

        public PSMemberInfoCollection<PSMemberInfo> Members
        {
            get
            {
                var members = new PSMemberList<PSMemberInfo>();
                foreach (PSPropertyInfo property in properties)
                {
                    members.Add(property);
                }
                return members;
            }
        }

        public static PSObject AsPSObject(object obj) => obj as PSObject ?? new PSObject(obj);

        public override string ToString()
        {
            if (!ReferenceEquals(BaseObject, this))
            {
                return BaseObject.ToString();
            }
            return "@{" + string.Join("; ", properties.Select(p => p.Name + "=" + p.Value)) + "}";
        }
    }

    public class ErrorRecord
    {
        public ErrorRecord(Exception exception, string errorId, ErrorCategory errorCategory, object targetObject)
        {
            Exception = exception;
            FullyQualifiedErrorId = errorId;
            TargetObject = targetObject;
        }

        public Exception Exception { get; }

        public string FullyQualifiedErrorId { get; }

        public object TargetObject { get; }

        public override string ToString() => Exception.Message;
    }

    public enum ErrorCategory
    {
        NotSpecified = 0,
        ObjectNotFound = 13,
        InvalidArgument = 5,
        InvalidOperation = 7
    }

    public class InformationalRecord
    {
        public string Message { get; set; }

        public override string ToString() => Message;
    }

    public class WarningRecord : InformationalRecord
    {
    }

    public class PSDataCollection<T> : IList<T>, IList, IDisposable
    {
        private readonly List<T> items = new List<T>();

        public T this[int index]
        {
            get { lock (items) return items[index]; }
            set { lock (items) items[index] = value; }
        }

        public int Count
        {
            get { lock (items) return items.Count; }
        }

        public bool IsReadOnly => false;

        public void Add(T item)
        {
            lock (items) items.Add(item);
        }

        public void Clear()
        {
            lock (items) items.Clear();
        }

        public bool Contains(T item)
        {
            lock (items) return items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (items) items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (items) return items.ToList().GetEnumerator();
        }

        public int IndexOf(T item)
        {
            lock (items) return items.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            lock (items) items.Insert(index, item);
        }

        public bool Remove(T item)
        {
            lock (items) return items.Remove(item);
        }

        public void RemoveAt(int index)
        {
            lock (items) items.RemoveAt(index);
        }

        public void Dispose()
        {
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        object IList.this[int index]
        {
            get => this[index];
            set => this[index] = (T)value;
        }

        bool IList.IsFixedSize => false;
        bool ICollection.IsSynchronized => true;
        object ICollection.SyncRoot => items;

        int IList.Add(object value)
        {
            Add((T)value);
            return Count - 1;
        }

        bool IList.Contains(object value) => value is T t && Contains(t);
        int IList.IndexOf(object value) => value is T t ? IndexOf(t) : -1;
        void IList.Insert(int index, object value) => Insert(index, (T)value);
        void IList.Remove(object value) => Remove((T)value);
        void ICollection.CopyTo(Array array, int index) => items.ToArray().CopyTo(array, index);
    }

    public sealed class PSDataStreams
    {
        public PSDataCollection<ErrorRecord> Error { get; set; } = new PSDataCollection<ErrorRecord>();

        public PSDataCollection<WarningRecord> Warning { get; set; } = new PSDataCollection<WarningRecord>();
    }
}
