using System;
using System.Windows.Forms;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common
{
    /// <summary>The base of the view starters: the edited object, the frame and the control of a view.</summary>
    public abstract class ViewStarterBase : IViewStarter
    {
        /// <summary>The control of the view, once created.</summary>
        public Control ViewUserControl { get; set; }

        /// <summary>The edited object.</summary>
        public ICoreObject BaseCoreObject { get; set; }

        public IWorkingContext WorkingContext { get; set; }

        /// <summary>The frame the view is shown in.</summary>
        public IViewFrame BaseViewFrame { get; set; }

        public abstract Control Control { get; }

        public virtual IViewFrame ViewFrame
        {
            get { return BaseViewFrame; }
            set { BaseViewFrame = value; }
        }

        /// <summary>Takes the object to edit.</summary>
        public virtual void SetPayload(object payload)
        {
            BaseCoreObject = payload as ICoreObject;
        }

        /// <summary>The edited object for ICoreObject; else null.</summary>
        public virtual object GetService(Type serviceType)
        {
            return serviceType == typeof(ICoreObject) ? BaseCoreObject : null;
        }

        /// <summary>Disposes the control.</summary>
        public virtual void Close()
        {
            if (ViewUserControl != null)
            {
                ViewUserControl.Dispose();
            }
        }
    }
}
