namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData
{
    /// <summary>The kind of database a connection string is for.</summary>
    public enum DatabaseOptions
    {
        OLEDB,
        MSSQL
    }

    /// <summary>How a provider handles a query that gives several rows.</summary>
    public enum ResultOptions
    {
        FirstRow,
        AllRows
    }

    /// <summary>Which view a consumer column was last edited in: mapped, or used in the WHERE statement.</summary>
    public enum ActiveConsumerView
    {
        ColumnMapping,
        WhereStatement
    }

    /// <summary>How a consumer reports errors when several rows are hit.</summary>
    public enum ErrorMessageOptions
    {
        MessageHandlingFirstRow,
        MessageHandlingAllRows
    }

    /// <summary>The database connection of a provider or consumer.</summary>
    public interface IDatabaseProviderConsumerData
    {
        DatabaseOptions DatabaseEnum { get; set; }

        string ConnectionStr { get; set; }

        bool WindowsAuthentication { get; set; }

        bool EnableSavePwd { get; set; }
    }

    /// <summary>The table in edit, the trigger and the WHERE statement.</summary>
    public interface ISettingsData
    {
        string ConnectionInEdit { get; set; }

        string TriggerServer { get; set; }

        string TriggerItem { get; set; }

        string WhereStatement { get; set; }
    }

    public interface ISchemaName
    {
        string Schema { get; set; }
    }

    public interface ITableName
    {
        string Table { get; set; }
    }

    public interface IMultiRowHandling
    {
        ResultOptions ResultOption { get; set; }
    }

    public interface IColumnName
    {
        string ColumnName { get; set; }
    }

    public interface IDataType
    {
        string DataType { get; set; }
    }

    public interface IOPCConnection
    {
        bool IsOPCConnection { get; set; }
    }

    public interface IArrayType
    {
        bool ArrayType { get; set; }
    }

    public interface IActiveConsumer
    {
        ActiveConsumerView ActiveConsumer { get; set; }
    }

    public interface IErrorMessage
    {
        ErrorMessageOptions ErrorMessageHandling { get; set; }
    }

    public interface IDoInsert
    {
        bool DoInsert { get; set; }
    }

    public interface IColumnTimeStamp
    {
        string ColumnForTimeStamp { get; set; }

        bool Active { get; set; }
    }
}
