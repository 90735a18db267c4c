using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Views;
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.Views
{
    /// <summary>
    /// Starter class for consumer WHERE statement view
    /// </summary>
    public class ConsumerWhereStatementViewStarter : ViewStarterBase
    {
        /// <summary>
        /// Property keys
        /// </summary>
        private const string ICOLUMNNAME_COLUMNNAME = "Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName";
        private const string IDATATYPE_DATATYPE = "Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType";
        private const string IACTIVECONSUMER_ACTIVECONSUMER = "Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IActiveConsumer.ActiveConsumer";
        private const string ISETTINGSDATA_CONNECTIONINEDIT = "Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.ISettingsData.ConnectionInEdit";
        private const string ICOREATTRIBUTES_NAME = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";

        /// <summary>
        /// Local variable
        /// </summary>
        private IPropertyAdapter m_ConnectionInEditAdap;

        /// <summary>
        /// Overridden close method
        /// </summary>
        public override void Close()
        {
            // Detaches both handlers so the shared connection adapter and the frame stop calling
            // this closed starter.
            if (m_ConnectionInEditAdap != null)
            {
                m_ConnectionInEditAdap.PropertyChanged -= new System.EventHandler<PropertyAdapterUpdateEventArgs>(ConnectionInEditAdap_PropertyChanged);
            }
            if (ViewFrame != null)
            {
                ViewFrame.VisibleChanged -= new EventHandler(ViewFrame_VisibleChanged);
            }            
            base.Close();
        }

        #region Properties
        /// <summary>
        /// Gets the control.
        /// </summary>
        public override Control Control
        {
            get
            {
                if (ViewUserControl == null)
                {
                    // The control is built once on first access, so BaseCoreObject must be set
                    // before the first read.
                    ViewUserControl = new ConsumerWhereStatement(BaseCoreObject, this.WorkingContext);
                }

                return this.ViewUserControl;
            }
        }

        /// <summary>
        /// This method is used to set access to current frame
        /// </summary>
        public override IViewFrame ViewFrame
        {
            get
            {
                return base.BaseViewFrame;
            }
            set
            {
                // A null frame is rejected, unlike the column-mapping starter which accepts it.
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                if (BaseViewFrame != null)
                {
                    BaseViewFrame.VisibleChanged -= new EventHandler(ViewFrame_VisibleChanged);
                }
                BaseViewFrame = value;

                // if while creating the index table only, after the node gets created
                // the newly added node on the configuration tree should be auto activated
                // after doing a left click on the newly added index view node. So that
                // view should be launched by default. If physical table name already exists
                // then node can be simply left clicked to launch the view
                IPropertyContainer propertyContainerCoreObject = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject);
                // Activation happens only when the node was last shown as a WHERE statement, so a
                // newly created index node opens this view on its own.
                if (propertyContainerCoreObject != null 
                    && BaseViewFrame != null
                    && propertyContainerCoreObject[IACTIVECONSUMER_ACTIVECONSUMER] != null && propertyContainerCoreObject[IACTIVECONSUMER_ACTIVECONSUMER].PropertyValue != null && ((ActiveConsumerView)propertyContainerCoreObject[IACTIVECONSUMER_ACTIVECONSUMER].PropertyValue) == ActiveConsumerView.WhereStatement
                    && BaseViewFrame.CanActivate)
                {
                    BaseViewFrame.Activate(true);
                }

                if(ViewFrame!=null)
                {
                    ViewFrame.VisibleChanged += new EventHandler(ViewFrame_VisibleChanged);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// This API is used to retrieve service object or ICoreObject interface
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public override object GetService(System.Type serviceType)
        {
            // Callers asking for the core object get the parent index table, not this node.
            if (serviceType == typeof(ICoreObject) && BaseCoreObject != null)
            {
                // ICoreObject for Wherestatemen would be IndexTable itself
                return BaseCoreObject.GetParent();
            }
            return base.GetService(serviceType);
        }

        /// <summary>
        /// This method is used to set payload
        /// </summary>
        /// <param name="payload"></param>
        public override void SetPayload(object payload)
        {
            // The base handles the payload first so BaseCoreObject is set before the parent is
            // looked up.
            base.SetPayload(payload);

            if (BaseCoreObject != null)
            {
                IPropertyContainer propertyContainer = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject.GetParent());
                if (propertyContainer != null && propertyContainer[ISETTINGSDATA_CONNECTIONINEDIT] != null)
                {
                    if (m_ConnectionInEditAdap != null)
                    {
                        m_ConnectionInEditAdap.PropertyChanged -= new System.EventHandler<PropertyAdapterUpdateEventArgs>(ConnectionInEditAdap_PropertyChanged);
                    }
                    m_ConnectionInEditAdap = propertyContainer[ISETTINGSDATA_CONNECTIONINEDIT];
                    m_ConnectionInEditAdap.PropertyChanged += new System.EventHandler<PropertyAdapterUpdateEventArgs>(ConnectionInEditAdap_PropertyChanged);
                }
            }
        }

        void ConnectionInEditAdap_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            IPropertyContainer container = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject);

            // Only reacts when this view was last the active one, so the column-mapping view is
            // not reopened by mistake.
            if (container != null &&
                container[IACTIVECONSUMER_ACTIVECONSUMER] != null && container[IACTIVECONSUMER_ACTIVECONSUMER].PropertyValue != null && 
                ((ActiveConsumerView)container[IACTIVECONSUMER_ACTIVECONSUMER].PropertyValue) == ActiveConsumerView.WhereStatement)
            {
                // A change in CoreObject.... For example, from datasource A to datasource B
                // The following code would be true in case it is a re-fresh of the view
                // Since during a re-fresh neither -Index Table nor child View Node is expanded, the ColumnsComboLocalAdap is null
                if (ViewUserControl != null && ((ConsumerWhereStatement)ViewUserControl).ColumnsComboLocalAdap != null
                    && container[ICOLUMNNAME_COLUMNNAME]!=null
                    && Convert.ToString(((ConsumerWhereStatement)ViewUserControl).ColumnsComboLocalAdap.PropertyValue,CommonConstants.FormatProviderCultureInfo) != Convert.ToString(container[ICOLUMNNAME_COLUMNNAME].PropertyValue, CommonConstants.FormatProviderCultureInfo))
                {
                    ((ConsumerWhereStatement)ViewUserControl).ColumnsComboLocalAdap.PropertyValue = Convert.ToString(container[ICOLUMNNAME_COLUMNNAME].PropertyValue, CommonConstants.FormatProviderCultureInfo);
                }

                // A hidden view is reactivated so the editor reopens on the new connection; a
                // visible one is left alone.
                if (!ViewFrame.Visible && ViewFrame.CanActivate)
                {
                    ViewFrame.Activate(true);
                }
            }
        }

        void ViewFrame_VisibleChanged(object sender, System.EventArgs e)
        {
            IPropertyContainer container = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject);
            // The type check also guards the casts below against a missing control.
            if (container != null && ViewUserControl is ConsumerWhereStatement && ViewFrame.Visible)
            {
                if (container[ICOLUMNNAME_COLUMNNAME] != null)
                {
                    container[ICOLUMNNAME_COLUMNNAME].PropertyValue = ((ConsumerWhereStatement)ViewUserControl).ColumnsComboLocalAdap.PropertyValue;
                }

                if (container[ICOREATTRIBUTES_NAME] != null)
                {
                    // A name with the suffix is built only from a non-empty column; for example
                    // column "Id" gives the node name "Id(WhereStatement)". An empty column clears
                    // the name.
                    if (container[ICOLUMNNAME_COLUMNNAME] != null && !string.IsNullOrEmpty(Convert.ToString(container[ICOLUMNNAME_COLUMNNAME].PropertyValue, CommonConstants.FormatProviderCultureInfo)))
                    {
                        container[ICOREATTRIBUTES_NAME].PropertyValue = container[ICOLUMNNAME_COLUMNNAME].PropertyValue + "(" +ActiveConsumerView.WhereStatement.ToString() + ")";
                    }
                    else
                    {
                        container[ICOREATTRIBUTES_NAME].PropertyValue = string.Empty;
                    }
                }
                if (container[IDATATYPE_DATATYPE] != null)
                {
                    container[IDATATYPE_DATATYPE].PropertyValue = ((ConsumerWhereStatement)ViewUserControl).DataTypeComboAdap.PropertyValue;
                }
                if (container[IACTIVECONSUMER_ACTIVECONSUMER] != null)
                {
                    // Marks this view active so later connection changes reopen the WHERE view
                    // rather than column mapping.
                    container[IACTIVECONSUMER_ACTIVECONSUMER].PropertyValue = ActiveConsumerView.WhereStatement;
                }
            }
        }
        #endregion
    }
}
