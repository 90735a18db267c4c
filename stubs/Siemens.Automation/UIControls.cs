// Stand-in for the host framework of the engineering program: a plain editor area that lets the
// plug-in's views run, not the real product.
using System;
using System.Windows.Forms;
using Siemens.Automation.FrameApplication;

namespace Siemens.Automation.UI.Controls
{
    /// <summary>The editor area: a tab control with one tab page per shown view.</summary>
    public class EditorArea : TabControl, IEditorFrameGroup, IWorkingContext
    {
        private readonly Registration m_Registration;
        private ViewPage m_Selected;
        private bool m_Showing;

        public EditorArea(Registration registration)
        {
            m_Registration = registration;
        }

        /// <summary>The starter of the selected view; null when none is open.</summary>
        public IViewStarter ActiveStarter
        {
            get { return m_Selected == null ? null : m_Selected.Starter; }
        }

        public string GetViewName(string viewId)
        {
            return m_Registration.ViewName(viewId);
        }

        /// <summary>
        /// Opens a view; it becomes visible when its starter activates it or the user selects it,
        /// not by being shown.
        /// </summary>
        public IViewFrame Show(string viewId, object payload)
        {
            m_Showing = true;
            try
            {
                return ShowView(viewId, payload);
            }
            finally
            {
                m_Showing = false;
                m_Selected = SelectedTab as ViewPage;
            }
        }

        private IViewFrame ShowView(string viewId, object payload)
        {
            int index = TabPages.Count;
            foreach (ViewPage open in TabPages)
            {
                if (open.ViewId == viewId)
                {
                    index = TabPages.IndexOf(open);
                    open.Starter.Close();
                    TabPages.Remove(open);
                    open.Dispose();
                    break;
                }
            }

            IViewStarter starter = m_Registration.CreateStarter(viewId);
            starter.WorkingContext = this;
            starter.SetPayload(payload);
            ViewPage page = new ViewPage(this, viewId, starter);
            TabPages.Insert(index, page);
            starter.ViewFrame = page;
            Control control = starter.Control;
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            return page;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!m_Showing)
            {
                UpdateVisible();
            }

            base.OnSelectedIndexChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (ViewPage page in TabPages)
                {
                    page.Starter.Close();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>Tells the pages whose selection changed.</summary>
        private void UpdateVisible()
        {
            ViewPage selected = SelectedTab as ViewPage;
            if (selected == m_Selected)
            {
                return;
            }

            ViewPage hidden = m_Selected;
            m_Selected = selected;
            if (hidden != null)
            {
                hidden.RaiseVisibleChanged();
            }

            if (selected != null)
            {
                selected.RaiseVisibleChanged();
            }
        }

        /// <summary>The tab page of one view, its frame.</summary>
        private sealed class ViewPage : TabPage, IViewFrame
        {
            private readonly EditorArea m_Area;

            public ViewPage(EditorArea area, string viewId, IViewStarter starter)
            {
                m_Area = area;
                ViewId = viewId;
                Starter = starter;
                Text = viewId.Substring(viewId.LastIndexOf('.') + 1);
            }

            private event EventHandler FrameVisibleChanged;

            event EventHandler IViewFrame.VisibleChanged
            {
                add { FrameVisibleChanged += value; }
                remove { FrameVisibleChanged -= value; }
            }

            public string ViewId { get; private set; }

            public IViewStarter Starter { get; private set; }

            bool IViewFrame.Visible
            {
                get { return m_Area.m_Selected == this; }
            }

            public bool CanActivate
            {
                get { return m_Area.TabPages.Contains(this); }
            }

            public void Activate(bool activate)
            {
                m_Area.SelectedTab = this;
                m_Area.UpdateVisible();
            }

            public void RaiseVisibleChanged()
            {
                if (FrameVisibleChanged != null)
                {
                    FrameVisibleChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
