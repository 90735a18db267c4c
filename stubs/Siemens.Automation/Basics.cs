// Stand-in for the host framework of the engineering program: a plain replacement that lets the
// plug-in run, not the real product.
using System;

namespace Siemens.Automation.Basics
{
    /// <summary>An error raised by the host framework.</summary>
    [Serializable]
    public class AutomationException : Exception
    {
        public AutomationException(string message) : base(message)
        {
        }
    }
}

namespace Siemens.Automation.Basics.DataBinding
{
    /// <summary>Arguments of a property adapter's change.</summary>
    public class PropertyAdapterUpdateEventArgs : EventArgs
    {
    }

    /// <summary>One bindable property value.</summary>
    public interface IPropertyAdapter
    {
        object PropertyValue { get; set; }

        event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
    }

    /// <summary>Gives the property adapters of an object by key; null for a key the object lacks.</summary>
    public interface IPropertyContainer
    {
        IPropertyAdapter this[string key] { get; }
    }
}
