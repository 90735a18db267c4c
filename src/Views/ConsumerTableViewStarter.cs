/*
 * Supplies the column mapping control for a core object and keeps two local adapters, column name
 * and data type, in step with that object's property container. SetPayload builds or reuses the
 * adapters. When the container marks ColumnMapping as the active view, it also seeds the adapters
 * from the container and subscribes to the container's own data type. It subscribes as well to the
 * parent object's ConnectionInEdit property. The ViewFrame setter moves a VisibleChanged
 * subscription onto each new frame. Showing the frame writes the adapter values back into the
 * container, a connection change copies container values into the adapters, and Close removes all
 * three subscriptions.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.BusinessLogic;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Views;
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.Views
{
    /// <summary>
    ///  This class extends ViewStarterBase class. 
    ///  This class provides instance of Consumer ColumnMapping UserControl.
    /// </summary>
    public class ConsumerTableViewStarter : ViewStarterBase
    {
        /// <summary>
        /// Property keys
        /// </summary>
        private const string ICOLUMNNAME_COLUMNNAME = "Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IColumnName.ColumnName";
        /// <summary>
        /// Key of the data type property; it feeds both the local copy in m_DataTypeAdap and the
        /// subscribed m_ObjFrameDataTypeAdap.
        /// </summary>
        private const string IDATATYPE_DATATYPE = "Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IDataType.DataType";
        /// <summary>
        /// Key whose value, cast to ActiveConsumerView, decides whether the ColumnMapping-only
        /// syncing in SetPayload and the connection handler runs.
        /// </summary>
        private const string IACTIVECONSUMER_ACTIVECONSUMER = "Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.IActiveConsumer.ActiveConsumer";
        /// <summary>
        /// Read from the parent object's container, not from BaseCoreObject's own container.
        /// </summary>
        private const string ISETTINGSDATA_CONNECTIONINEDIT = "Siemens.Welrator.Hmi.WinCCIDB.CommonControls.ModelData.ISettingsData.ConnectionInEdit";
        /// <summary>
        /// Written with the column name whenever the frame becomes visible, so the object's name
        /// follows its column name.
        /// </summary>
        private const string ICOREATTRIBUTES_NAME = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";

        /// <summary>
        /// Local variables
        /// </summary>
        private IPropertyAdapter m_ColumnNameAdap;
        /// <summary>
        /// Local StringPropertyAdapter holding the data type edited by the view; it is a separate
        /// adapter from the container entry.
        /// </summary>
        private IPropertyAdapter m_DataTypeAdap;
        /// <summary>
        /// The container's own data type adapter; it is held only to receive its change events, and
        /// it is subscribed only while in ColumnMapping mode.
        /// </summary>
        private IPropertyAdapter m_ObjFrameDataTypeAdap;
        /// <summary>
        /// The parent container's ConnectionInEdit adapter; it is replaced and resubscribed on each
        /// SetPayload that finds one.
        /// </summary>
        private IPropertyAdapter m_ConnectionInEditAdap;

        #region Properties
        /// <summary>
        /// Get/set DataType Adapter
        /// </summary>
        public  IPropertyAdapter DataTypeAdap
        {
            get
            {
                 return m_DataTypeAdap;
            }
            set
            {
                 m_DataTypeAdap = value;
            }
        }

        /// <summary>
        /// Get/set ColumnName Adapter
        /// </summary>
        public  IPropertyAdapter ColumnNameAdap
        {
            get
            {
                return m_ColumnNameAdap;
            }
            set
            {
                m_ColumnNameAdap = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Closes.
        /// </summary>
        public override void Close()
        {
            // Each removal builds a new delegate over the same instance method, which equals the
            // one that was added, so the earlier subscription is detached.
            if (m_ConnectionInEditAdap != null)
            {
                m_ConnectionInEditAdap.PropertyChanged -= new EventHandler<PropertyAdapterUpdateEventArgs>(ConnectionInEditAdap_PropertyChanged);
            }
            if (ViewFrame != null)
            {
                ViewFrame.VisibleChanged -= new EventHandler(ViewFrame_VisibleChanged);
            }
            if(m_ObjFrameDataTypeAdap!=null)
            {
                m_ObjFrameDataTypeAdap.PropertyChanged -= new EventHandler<PropertyAdapterUpdateEventArgs>(ObjFrameDataTypeAdap_PropertyChanged);
            }
            base.Close();
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        public override Control Control
        {
            get
            {
                if (ViewUserControl == null)
                {
                    // Built once. The adapter fields are passed as they stand at this moment, so a
                    // view built before SetPayload receives null adapters.
                    ViewUserControl = new ColumnMapping(BaseCoreObject, this.WorkingContext, string.Empty, m_ColumnNameAdap, m_DataTypeAdap, true);
                }

                return this.ViewUserControl;
            }
        }


        public override IViewFrame ViewFrame
        {
            get
            {
                return base.ViewFrame;
            }
            set
            {
                // Detach from the outgoing frame first; otherwise that frame would keep calling
                // ViewFrame_VisibleChanged, which reads the current ViewFrame.
                if (ViewFrame != null)
                {
                    ViewFrame.VisibleChanged -= new EventHandler(ViewFrame_VisibleChanged);
                }
                // The base setter runs first so the subscription below goes to the new frame.
                base.ViewFrame = value;
                if (ViewFrame != null)
                {
                    ViewFrame.VisibleChanged += new EventHandler(ViewFrame_VisibleChanged);
                }
            }
        }
        /// <summary>
        /// To set the payload
        /// </summary>
        /// <param name="payload"></param>
        public override void SetPayload(object payload)
        {
            // A payload that is not an ICoreObject is ignored completely, and base.SetPayload is
            // never called here.
            if (payload is ICoreObject)
            {
                // This is a reference comparison. When the payload is a different object, the
                // adapters are dropped so that they are rebuilt from the new container below.
                if (payload != BaseCoreObject)
                {
                    m_ColumnNameAdap = null;
                    m_DataTypeAdap = null;
                }
                base.BaseCoreObject = (ICoreObject)payload;
                // If no container is found, the adapters are not created, and after a payload
                // change they stay null.
                IPropertyContainer container = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject);
                if (container != null)
                {
                    // The adapters are kept only while the payload stays the same object.
                    if (m_ColumnNameAdap == null)
                    {
                        m_ColumnNameAdap = new StringPropertyAdapter("Column Name", container[ICOLUMNNAME_COLUMNNAME]);
                    }
                    if (m_DataTypeAdap == null)
                    {
                        m_DataTypeAdap = new StringPropertyAdapter("Data Type", container[IDATATYPE_DATATYPE]);
                    }
                    // The old data type subscription is always removed before the mode check, so
                    // at most one stays attached even when the mode is no longer ColumnMapping.
                    if (m_ObjFrameDataTypeAdap != null)
                    {
                        m_ObjFrameDataTypeAdap.PropertyChanged -= new EventHandler<PropertyAdapterUpdateEventArgs>(ObjFrameDataTypeAdap_PropertyChanged);
                    }
                    // for new TableColumn. The Name and DataType adaps should be default values calculated from its parent(Index table)
                    if (container[IACTIVECONSUMER_ACTIVECONSUMER] != null && container[IACTIVECONSUMER_ACTIVECONSUMER].PropertyValue != null &&
                        ((ActiveConsumerView)container[IACTIVECONSUMER_ACTIVECONSUMER].PropertyValue) == ActiveConsumerView.ColumnMapping)
                    {
                        // For example, if the container holds ColumnName "Temp" and DataType
                        // "Int", both adapters take those values even when they were reused from
                        // an earlier call.
                        m_ColumnNameAdap.PropertyValue = container[ICOLUMNNAME_COLUMNNAME].PropertyValue;
                        m_DataTypeAdap.PropertyValue = container[IDATATYPE_DATATYPE].PropertyValue;
                        // To capture the change in ObjFrame DataType
                        m_ObjFrameDataTypeAdap = container[IDATATYPE_DATATYPE];
                        m_ObjFrameDataTypeAdap.PropertyChanged += new EventHandler<PropertyAdapterUpdateEventArgs>(ObjFrameDataTypeAdap_PropertyChanged);
                    }
                }


                // To capture the switching from one datasource to other under Datamanager node
                container = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject.GetParent());
                // The subscription stays on the previous parent's adapter when the new parent has
                // no container or no ConnectionInEdit entry.
                if (container != null && container[ISETTINGSDATA_CONNECTIONINEDIT] != null)
                {
                    if (m_ConnectionInEditAdap != null)
                    {
                        m_ConnectionInEditAdap.PropertyChanged -= new System.EventHandler<PropertyAdapterUpdateEventArgs>(ConnectionInEditAdap_PropertyChanged);
                    }
                    m_ConnectionInEditAdap = container[ISETTINGSDATA_CONNECTIONINEDIT];
                    m_ConnectionInEditAdap.PropertyChanged += new System.EventHandler<PropertyAdapterUpdateEventArgs>(ConnectionInEditAdap_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// A request for ICoreObject returns the parent of the current object rather than the
        /// object itself; other service types go to the base.
        /// </summary>
        public override object GetService(System.Type serviceType)
        {
            // Return ICoreObject (IndexTable) from the TableColumn
            if (serviceType == typeof(ICoreObject) && BaseCoreObject != null)
            {
                return BaseCoreObject.GetParent();
            }
            return base.GetService(serviceType);
        }
        void ConnectionInEditAdap_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // The container is fetched again on each event so that the handler reads the values as
            // they are now.
            IPropertyContainer container = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject);

            // Nothing happens unless ColumnMapping is the active view recorded on the object.
            if (container != null &&
                container[IACTIVECONSUMER_ACTIVECONSUMER] != null && container[IACTIVECONSUMER_ACTIVECONSUMER].PropertyValue != null &&
                ((ActiveConsumerView)container[IACTIVECONSUMER_ACTIVECONSUMER].PropertyValue) == ActiveConsumerView.ColumnMapping)
            {
                // A change in CoreObject.... For example, from datasource A to datasource B
                // The following code would be true in case it is a re-fresh of the view
                // Since during a re-fresh neither -Index Table nor child View Node is expanded, the ColumnName and DataType adaps are null
                if (ColumnNameAdap != null &&
                    container[ICOLUMNNAME_COLUMNNAME] != null &&
                    Convert.ToString(ColumnNameAdap.PropertyValue, CommonConstants.FormatProviderCultureInfo)
                    != Convert.ToString(container[ICOLUMNNAME_COLUMNNAME].PropertyValue, CommonConstants.FormatProviderCultureInfo)
                    )
                {
                    // Values are compared as culture-formatted strings, so a null and an empty
                    // string count as equal; "5" against the number 5 also matches, and in both
                    // cases no write is made.
                    ColumnNameAdap.PropertyValue = Convert.ToString(container[ICOLUMNNAME_COLUMNNAME].PropertyValue, CommonConstants.FormatProviderCultureInfo);
                }
                if (DataTypeAdap != null &&
                     container[IDATATYPE_DATATYPE] != null &&
                    Convert.ToString(DataTypeAdap.PropertyValue, CommonConstants.FormatProviderCultureInfo)
                    != Convert.ToString(container[IDATATYPE_DATATYPE].PropertyValue, CommonConstants.FormatProviderCultureInfo)
                    )
                {
                    DataTypeAdap.PropertyValue = Convert.ToString(container[IDATATYPE_DATATYPE].PropertyValue, CommonConstants.FormatProviderCultureInfo);
                }

                // A hidden frame is brought up only when it can be activated. An already visible
                // frame is left alone, and no change to its visibility is made.
                if (!ViewFrame.Visible && ViewFrame.CanActivate)
                {
                    ViewFrame.Activate(true);
                }
            }
        }
        void ViewFrame_VisibleChanged(object sender, System.EventArgs e)
        {
            IPropertyContainer container = CommonHelper.SingletonInstance.RetrievePropertyContainer(BaseCoreObject);
            // Only the change to visible does any work; hiding the frame writes nothing back.
            if (container != null && ViewFrame.Visible)
            {
                if (container[ICOLUMNNAME_COLUMNNAME] != null && ColumnNameAdap != null)
                {
                    // The adapters are pushed into the container, reversing the direction used in
                    // SetPayload and in the connection handler.
                    container[ICOLUMNNAME_COLUMNNAME].PropertyValue = ColumnNameAdap.PropertyValue;
                }

                if (container[ICOREATTRIBUTES_NAME] != null && ColumnNameAdap != null)
                {
                    container[ICOREATTRIBUTES_NAME].PropertyValue = ColumnNameAdap.PropertyValue;
                }

                if (container[IDATATYPE_DATATYPE] != null && DataTypeAdap!=null)
                {
                    container[IDATATYPE_DATATYPE].PropertyValue = DataTypeAdap.PropertyValue;
                }
                if (container[IACTIVECONSUMER_ACTIVECONSUMER] != null)
                {
                    // Recording ColumnMapping here makes SetPayload and ConnectionInEdit events
                    // for this object run their ColumnMapping branches afterwards.
                    container[IACTIVECONSUMER_ACTIVECONSUMER].PropertyValue = ActiveConsumerView.ColumnMapping;
                }
            }
        }
        void ObjFrameDataTypeAdap_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Changes to the container's data type are mirrored into the view's adapter only while
            // the frame is visible; changes made while it is hidden are not copied.
            if (ViewFrame.Visible && m_ObjFrameDataTypeAdap != null)
            {
                // Control gets open and any change from external UI is captured here
                // Updated the Column Mapping View
                DataTypeAdap.PropertyValue = m_ObjFrameDataTypeAdap.PropertyValue;
            }
        }
        #endregion
    }
}
