// Stand-in for the host framework of the engineering program: a plain replacement that lets the
// plug-in run, not the real product.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.FrameApplication
{
    /// <summary>The context the host gives each view.</summary>
    public interface IWorkingContext
    {
    }

    /// <summary>The frame that shows one view.</summary>
    public interface IViewFrame
    {
        event EventHandler VisibleChanged;

        bool Visible { get; }

        bool CanActivate { get; }

        /// <summary>The title the frame shows.</summary>
        string Text { get; set; }

        void Activate(bool activate);
    }

    /// <summary>The editor area that views are shown in.</summary>
    public interface IEditorFrameGroup
    {
        /// <summary>Shows the view registered under the id for the payload.</summary>
        IViewFrame Show(string viewId, object payload);

        /// <summary>The role name registered for a view id; null for an id not registered.</summary>
        string GetViewName(string viewId);
    }

    /// <summary>The contract the host drives a view starter through.</summary>
    public interface IViewStarter
    {
        IWorkingContext WorkingContext { get; set; }

        IViewFrame ViewFrame { get; set; }

        Control Control { get; }

        void SetPayload(object payload);

        object GetService(Type serviceType);

        void Close();
    }

    /// <summary>
    /// What a plug-in's registration file declares: object types with their attribute sets, version
    /// and command target, and views with their role name and starter.
    /// </summary>
    public class Registration
    {
        private readonly Dictionary<string, XmlElement> m_ObjectTypes = new Dictionary<string, XmlElement>();
        private readonly Dictionary<string, XmlElement> m_Views = new Dictionary<string, XmlElement>();

        public Registration(string fileName)
        {
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            foreach (XmlElement objectType in document.GetElementsByTagName("ObjectType"))
            {
                m_ObjectTypes[objectType.GetAttribute("Name")] = objectType;
            }

            foreach (XmlElement view in document.GetElementsByTagName("View"))
            {
                m_Views[view.GetAttribute("Id")] = view;
            }
        }

        /// <summary>Creates an object of a registered type under a parent.</summary>
        public CoreObject CreateObject(string typeName, CoreObject parent)
        {
            XmlElement objectType = m_ObjectTypes[typeName];
            List<Type> attributeSets = new List<Type>();
            foreach (XmlElement attributeSet in objectType.GetElementsByTagName("AttributeSet"))
            {
                attributeSets.Add(Type.GetType(attributeSet.InnerText.Trim(), true));
            }

            CoreObject coreObject = new CoreObject(typeName, parent, attributeSets);
            coreObject.Name = typeName;
            if (objectType.HasAttribute("Version"))
            {
                ((ICoreAttributes)coreObject.GetAttributeSet(typeof(ICoreAttributes))).Version = objectType.GetAttribute("Version");
            }

            return coreObject;
        }

        /// <summary>The command target of an object type; null when it has none.</summary>
        public ICommandTarget CommandTarget(string typeName)
        {
            string target = m_ObjectTypes[typeName].GetAttribute("CommandTarget");
            return target.Length == 0 ? null : (ICommandTarget)Activator.CreateInstance(Type.GetType(target, true));
        }

        /// <summary>The role name of a view; null for an id not registered.</summary>
        public string ViewName(string viewId)
        {
            return m_Views.ContainsKey(viewId) ? m_Views[viewId].GetAttribute("Name") : null;
        }

        /// <summary>Creates the starter of a view.</summary>
        public IViewStarter CreateStarter(string viewId)
        {
            return (IViewStarter)Activator.CreateInstance(Type.GetType(m_Views[viewId].GetAttribute("Starter"), true));
        }
    }
}
