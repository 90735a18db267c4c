using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Utilities
{
    /// <summary>The XML of a provider's trigger: the OPC server and the item that trigger the query.</summary>
    public static class TriggerProvider
    {
        /// <summary>&lt;Provider ProgID="trigger server"/&gt;; null when the settings have no trigger server.</summary>
        public static XmlNode WriteProviderNode(ICoreObject settings)
        {
            ISettingsData settingsData = settings.GetAttributeSet(typeof(ISettingsData), false) as ISettingsData;
            if (settingsData == null || string.IsNullOrEmpty(settingsData.TriggerServer))
            {
                return null;
            }

            XmlElement provider = new XmlDocument().CreateElement("Provider");
            provider.SetAttribute("ProgID", settingsData.TriggerServer);
            return provider;
        }

        /// <summary>&lt;ItemID&gt;trigger item&lt;/ItemID&gt;; null when the settings have no trigger item.</summary>
        public static XmlNode WriteTriggerGroupNode(ICoreObject settings)
        {
            ISettingsData settingsData = settings.GetAttributeSet(typeof(ISettingsData), false) as ISettingsData;
            if (settingsData == null || string.IsNullOrEmpty(settingsData.TriggerItem))
            {
                return null;
            }

            XmlElement itemId = new XmlDocument().CreateElement("ItemID");
            itemId.InnerText = settingsData.TriggerItem;
            return itemId;
        }

        /// <summary>Reads the trigger server and item back from a TriggerProvider node.</summary>
        public static void ReadTriggerProviderNode(ICoreObject settings, XmlNode triggerProviderNode)
        {
            ISettingsData settingsData = settings.GetAttributeSet(typeof(ISettingsData), false) as ISettingsData;
            if (settingsData == null)
            {
                return;
            }

            XmlNode progId = triggerProviderNode.SelectSingleNode("Provider/@ProgID");
            XmlNode itemId = triggerProviderNode.SelectSingleNode("Group/ItemID");
            settingsData.TriggerServer = progId == null ? string.Empty : progId.Value;
            settingsData.TriggerItem = itemId == null ? string.Empty : itemId.InnerText;
        }
    }
}
