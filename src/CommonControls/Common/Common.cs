using System;
using System.Globalization;
using System.Xml.XPath;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common
{
    /// <summary>Constants shared by the controls.</summary>
    public static class CommonConstants
    {
        /// <summary>The culture that values are formatted and parsed with.</summary>
        public static readonly CultureInfo FormatProviderCultureInfo = CultureInfo.CreateSpecificCulture("en-US");
    }

    /// <summary>A failure of the database configuration, with the failure that caused it.</summary>
    [Serializable]
    public class IdbcsException : Exception
    {
        public IdbcsException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>Writes the objects of a database configuration as XML nodes.</summary>
    public abstract class BaseGetXmls
    {
        public abstract IXPathNavigable GetProviderXmlNode(ICoreObject providerCoreObject);

        public abstract IXPathNavigable GetConsumerXmlNode(ICoreObject consumerCoreObject);

        public abstract IXPathNavigable GetProviderSettingsXmlNode(ICoreObject settingsCoreObject);

        public abstract IXPathNavigable GetProviderConnectionXmlNode(ICoreObject providerConnectionCoreObject);

        public abstract IXPathNavigable GetConsumerConnectionXmlNode(ICoreObject consumerConnectionCoreObject);

        public abstract IXPathNavigable GetConsumerSettingsXmlNode(ICoreObject consumerConfig);
    }

    /// <summary>Reads XML nodes of a database configuration into its objects.</summary>
    public abstract class BaseSetXmls
    {
        public abstract bool SetProviderCoreObject(ICoreObject providerCoreObject, IXPathNavigable providerXmlNode);

        public abstract bool SetConsumerCoreObject(ICoreObject consumerCoreObject, IXPathNavigable consumerXmlNode);

        public abstract bool SetProviderSettingsCoreObject(ICoreObject settingsCoreObject, IXPathNavigable settingsXmlNode);

        public abstract bool SetProviderConnectionCoreObject(ICoreObject providerConnectionCoreObject, IXPathNavigable providerConnectionXmlNode);

        public abstract bool SetConsumerConnectionCoreObject(ICoreObject consumerConnectionCoreObject, IXPathNavigable consumerConnectionXmlNode);

        public abstract bool SetConsumerSettingsCoreObject(ICoreObject consumerConfigCoreObject, IXPathNavigable consumerSettingsXmlNode);
    }
}
