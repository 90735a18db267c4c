/*
 * Builds the editor of a provider column. The item ID and data type combos write each edit to the
 * column and, when given, to their adapters, while the array check box writes only to the column.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Utilities;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Views
{
    /// <summary>Maps a provider column to an OPC item, with its data type and whether it is an array.</summary>
    public class OpcdaConnectionMapping : EditorControl
    {
        public OpcdaConnectionMapping(ICoreObject column, IWorkingContext context, IPropertyAdapter columnNameAdapter, IPropertyAdapter dataTypeAdapter)
        {
            // The column must carry the IColumnName, IDataType and IArrayType attribute sets,
            // since each is read at once below.
            IColumnName columnName = (IColumnName)column.GetAttributeSet(typeof(IColumnName));
            IDataType dataType = (IDataType)column.GetAttributeSet(typeof(IDataType));
            IArrayType arrayType = (IArrayType)column.GetAttributeSet(typeof(IArrayType));
            // The item list is empty, so the OPC item ID is free text; a non-null adapter's value
            // is shown instead of the column's.
            AddCombo("OPC item ID", new string[0], columnName.ColumnName, columnNameAdapter, value => columnName.ColumnName = value);
            // Text typed outside the listed names is still written as given.
            AddCombo("Data type", ServerConnectionManager.SingletonInstance.DataTypeNames, dataType.DataType, dataTypeAdapter, value => dataType.DataType = value);
            AddCheck("Array", arrayType.ArrayType, value => arrayType.ArrayType = value);
        }
    }
}
