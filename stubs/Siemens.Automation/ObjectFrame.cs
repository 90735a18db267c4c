// Stand-in for the host framework of the engineering program: a plain in-memory object frame that
// lets the plug-in run, not the real product.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.ObjectFrame
{
    [Flags]
    public enum GetLinkedObjectsFlags
    {
        None = 0,
        GetSources = 1,
        OnlyDirectedLinks = 2,
        OnlySiblings = 4
    }

    /// <summary>The attributes every object has.</summary>
    public interface ICoreAttributes
    {
        string Name { get; set; }

        string Version { get; set; }
    }

    /// <summary>An object of the engineering project.</summary>
    public interface ICoreObject
    {
        object GetAttributeSet(Type attributeSet);

        object GetAttributeSet(Type attributeSet, bool create);

        ICoreObject GetParent();

        ICoreObject GetLinkedObject(string linkName, GetLinkedObjectsFlags flags);
    }

    /// <summary>
    /// An in-memory object: its type name, parent, children and named links, and one value store
    /// keyed "interface full name.property" behind both its attribute sets and its property adapters.
    /// </summary>
    public class CoreObject : ICoreObject, IPropertyContainer
    {
        private readonly Dictionary<string, Type> m_Properties = new Dictionary<string, Type>();
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        private readonly Dictionary<string, Adapter> m_Adapters = new Dictionary<string, Adapter>();
        private readonly Dictionary<string, ICoreObject> m_Links = new Dictionary<string, ICoreObject>();
        private readonly List<Type> m_AttributeSets = new List<Type>();

        public CoreObject(string typeName, CoreObject parent, IEnumerable<Type> attributeSets)
        {
            TypeName = typeName;
            Parent = parent;
            Children = new List<CoreObject>();
            m_AttributeSets.Add(typeof(ICoreAttributes));
            m_AttributeSets.AddRange(attributeSets);
            foreach (Type attributeSet in m_AttributeSets)
            {
                foreach (PropertyInfo property in attributeSet.GetProperties())
                {
                    m_Properties[attributeSet.FullName + "." + property.Name] = property.PropertyType;
                }
            }

            if (parent != null)
            {
                parent.Children.Add(this);
            }
        }

        public string TypeName { get; private set; }

        public CoreObject Parent { get; private set; }

        public List<CoreObject> Children { get; private set; }

        public string Name
        {
            get { return (string)GetValue(typeof(ICoreAttributes).FullName + ".Name"); }
            set { SetValue(typeof(ICoreAttributes).FullName + ".Name", value); }
        }

        public IPropertyAdapter this[string key]
        {
            get
            {
                if (!m_Properties.ContainsKey(key))
                {
                    return null;
                }

                Adapter adapter;
                if (!m_Adapters.TryGetValue(key, out adapter))
                {
                    adapter = new Adapter(this, key);
                    m_Adapters[key] = adapter;
                }

                return adapter;
            }
        }

        public object GetAttributeSet(Type attributeSet)
        {
            return GetAttributeSet(attributeSet, true);
        }

        public object GetAttributeSet(Type attributeSet, bool create)
        {
            return m_AttributeSets.Contains(attributeSet) ? new AttributeSetProxy(attributeSet, this).GetTransparentProxy() : null;
        }

        public ICoreObject GetParent()
        {
            return Parent;
        }

        /// <summary>Links an object under a name.</summary>
        public void Link(string linkName, ICoreObject target)
        {
            m_Links[linkName] = target;
        }

        public ICoreObject GetLinkedObject(string linkName, GetLinkedObjectsFlags flags)
        {
            ICoreObject target;
            return m_Links.TryGetValue(linkName, out target) ? target : null;
        }

        private object GetValue(string key)
        {
            object value;
            if (m_Values.TryGetValue(key, out value))
            {
                return value;
            }

            Type type = m_Properties[key];
            return type == typeof(string) ? string.Empty : (type.IsValueType ? Activator.CreateInstance(type) : null);
        }

        private void SetValue(string key, object value)
        {
            if (Equals(GetValue(key), value))
            {
                return;
            }

            m_Values[key] = value;
            Adapter adapter;
            if (m_Adapters.TryGetValue(key, out adapter))
            {
                adapter.RaiseChanged();
            }
        }

        /// <summary>The adapter of one key, over the object's value store.</summary>
        private sealed class Adapter : IPropertyAdapter
        {
            private readonly CoreObject m_Owner;
            private readonly string m_Key;

            public Adapter(CoreObject owner, string key)
            {
                m_Owner = owner;
                m_Key = key;
            }

            public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

            public object PropertyValue
            {
                get { return m_Owner.GetValue(m_Key); }
                set { m_Owner.SetValue(m_Key, value); }
            }

            public void RaiseChanged()
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyAdapterUpdateEventArgs());
                }
            }
        }

        /// <summary>Implements an attribute-set interface over the object's value store.</summary>
        private sealed class AttributeSetProxy : RealProxy
        {
            private readonly CoreObject m_Owner;
            private readonly string m_Prefix;

            public AttributeSetProxy(Type attributeSet, CoreObject owner) : base(attributeSet)
            {
                m_Owner = owner;
                m_Prefix = attributeSet.FullName + ".";
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                string key = m_Prefix + call.MethodName.Substring(4);
                object result = null;
                if (call.MethodName.StartsWith("set_", StringComparison.Ordinal))
                {
                    m_Owner.SetValue(key, call.InArgs[0]);
                }
                else
                {
                    result = m_Owner.GetValue(key);
                }

                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
