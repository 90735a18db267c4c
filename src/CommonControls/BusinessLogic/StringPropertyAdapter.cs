using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.BusinessLogic
{
    /// <summary>
    /// An edit buffer for a property: it starts with the source's value as a string and never
    /// writes the source back itself. The name says which property it buffers.
    /// </summary>
    public class StringPropertyAdapter : IPropertyAdapter
    {
        private object m_Value;

        public StringPropertyAdapter(string name, IPropertyAdapter source)
        {
            m_Value = source == null ? string.Empty : Convert.ToString(source.PropertyValue, CommonConstants.FormatProviderCultureInfo);
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        public object PropertyValue
        {
            get
            {
                return m_Value;
            }

            set
            {
                if (Equals(m_Value, value))
                {
                    return;
                }

                m_Value = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyAdapterUpdateEventArgs());
                }
            }
        }
    }
}
