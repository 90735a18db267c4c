using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.BusinessLogic;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Views
{
    /// <summary>Chooses the consumer column, and its data type, that the WHERE statement uses; its own buffers hold the choice.</summary>
    public class ConsumerWhereStatement : ColumnMapping
    {
        public ConsumerWhereStatement(ICoreObject column, IWorkingContext context)
            : this(column, context, Buffer(column, "IColumnName.ColumnName"), Buffer(column, "IDataType.DataType"))
        {
        }

        private ConsumerWhereStatement(ICoreObject column, IWorkingContext context, IPropertyAdapter columnNameBuffer, IPropertyAdapter dataTypeBuffer)
            : base(column, context, string.Empty, columnNameBuffer, dataTypeBuffer, true)
        {
            ColumnsComboLocalAdap = columnNameBuffer;
            DataTypeComboAdap = dataTypeBuffer;
        }

        /// <summary>The buffer of the chosen column.</summary>
        public IPropertyAdapter ColumnsComboLocalAdap { get; private set; }

        /// <summary>The buffer of the chosen data type.</summary>
        public IPropertyAdapter DataTypeComboAdap { get; private set; }

        private static IPropertyAdapter Buffer(ICoreObject column, string property)
        {
            return new StringPropertyAdapter(property, CommonHelper.SingletonInstance.RetrievePropertyContainer(column)["Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData." + property]);
        }
    }
}
