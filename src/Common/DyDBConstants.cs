/*
 * Holds the string constants shared by the database configuration code: the view identifiers, and
 * the element names, attribute values and ProgIDs that the XML builders write into the
 * configuration. Both classes have private constructors, so their members can only be reached
 * through the type name and no instance can be made.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.Common
{
    /// <summary>
    /// View IDs
    /// </summary>
    internal sealed class DyDBViewIDs
    {
        /// <summary>
        /// Identifiers of the configuration views. The value of ProviderColumnMappingView and
        /// ConsumerColumnMappingView ends in a different word than the constant name, so search by
        /// the string value when matching a view.
        /// </summary>
        internal const string ProviderConfigView = "Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.ProviderConfigurationView";
        internal const string ConsumerConfigView = "Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.ConsumerConfigurationView";
        internal const string SettingsView = "Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.SettingsView";
        internal const string ProviderColumnMappingView = "Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.ProviderTableView";
        internal const string ProviderWhereStatementView = "Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.ProviderWhereStatementView";
        internal const string OpcItemBrowserView = "Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.OPCItemsView";
        internal const string ConsumerColumnMappingView = "Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.ConsumerTableView";
        internal const string ConsumerWhereStatementView = "Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.ConsumerWhereStatementView";

        /// <summary>
        /// Don't allow instance creation
        /// </summary>
        private DyDBViewIDs()
        {
        }
    }

    /// <summary>
    /// Defines the Database related constants
    /// </summary>
    public sealed class DyDatabaseConstants
    {
        /// <summary>
        /// Consumer block: the ProgID and Name attribute values of the Consumer element, the name
        /// of its configuration child element and the name of the element holding the encrypted
        /// connection string.
        /// </summary>
        internal const string SitbcsqlIDBConsumer = "SITBCSQL.IDBConsumer";
        internal const string ConfigSQLC = "ConfigSQLC";
        public const string ConfigConsumerSQL = "ConfigConsumerSQL";
        internal const string ConsumerDBString = "ConsumerDBString";

        /// <summary>
        /// Provider block, mirroring the consumer block: ProgID, Name attribute value,
        /// configuration element name and connection string element name.
        /// </summary>
        internal const string SitbpsqlIDBProvider = "SITBPSQL.IDBProvider";
        internal const string ConfigSQLP = "ConfigSQLP";
        public const string ConfigProviderSQL = "ConfigProviderSQL";
        internal const string ProviderSQLString = "ProviderSQLString";

        internal const string GroupSQLConsumerSetting = "GroupSQLConsumerSetting";
        internal const string MultiRowsHandling = "MultiRowsHandling";
        internal const string DoInserts = "DoInserts";
        public const string DataDescProviderSQL = "DataDescProviderSQL";
        internal const string ItemID = "ItemID";
        internal const string DataDescProviderDA = "DataDescProviderDA";
        public const string DataDescConsumerSQL = "DataDescConsumerSQL";
        internal const string WhereStatement = "WhereStatement";

        /// <summary>
        /// Element names of the trigger part of the provider settings. GroupAttribute is written as
        /// the Name attribute value of the Group element and must stay exactly as it is.
        /// </summary>
        internal const string TriggerProvider = "TriggerProvider";
        internal const string Group = "Group";
        internal const string SqlGroup = "SQLGroup";
        internal const string GroupAttribute = "!!123TriggerProvider123!!";
        public const string GroupSQLSetting = "GroupSQLSetting";

        /// <summary>
        /// Private constructor, so the class only serves as a holder for its constants.
        /// </summary>
        private DyDatabaseConstants()
        {
        }
    }
}
