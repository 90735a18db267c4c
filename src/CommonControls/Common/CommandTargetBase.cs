using System.Globalization;
using System.Resources;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Utilities;

namespace Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common
{
    /// <summary>The base of the command targets that open a configuration view for the edited object.</summary>
    public abstract class CommandTargetBase : ICommandTarget
    {
        /// <summary>The resource that holds a view's short title in a resource set.</summary>
        private const string ShortTitleResource = "ShortTitle";

        public abstract CommandResult Execute(ICommand command);

        /// <summary>
        /// Shows the view for the command's single object in the command's editor frame group, when
        /// the id and the role name match the registered view; activates it when asked and sets the
        /// result to Success.
        /// </summary>
        protected void LoadConfigurationView(ICommand command, ref CommandResult commandResult, string viewId, string viewName, bool activate)
        {
            IViewFrame viewFrame = ShowView(command, ref commandResult, viewId, viewName);
            if (viewFrame != null && activate && viewFrame.CanActivate)
            {
                viewFrame.Activate(true);
            }
        }

        /// <summary>
        /// Shows the view as LoadConfigurationView does, its title the short title held in the named
        /// resource set.
        /// </summary>
        protected void LoadSettingsView(ICommand command, ref CommandResult commandResult, string viewId, string viewName, string resourceSetName)
        {
            IViewFrame viewFrame = ShowView(command, ref commandResult, viewId, viewName);
            if (viewFrame != null)
            {
                viewFrame.Text = new ResourceManager(resourceSetName, GetType().Assembly).GetString(ShortTitleResource, CultureInfo.CurrentUICulture);
            }
        }

        private static IViewFrame ShowView(ICommand command, ref CommandResult commandResult, string viewId, string viewName)
        {
            ICoreObject editorObject = CommandHelper.GetSingleCommandObject<ICoreObject>(command);
            if (editorObject == null)
            {
                throw new AutomationException(string.Format(CommonConstants.FormatProviderCultureInfo, "Command '{0}' must contain a command object of type '{1}'.", command.CommandID, typeof(ICoreObject)));
            }

            IEditorFrameGroup editorFrameGroup = command.Arguments["EditorFrameGroup"] as IEditorFrameGroup;
            if (editorFrameGroup == null || editorFrameGroup.GetViewName(viewId) != viewName)
            {
                return null;
            }

            IViewFrame viewFrame = editorFrameGroup.Show(viewId, editorObject);
            commandResult.ReturnCode = CommandReturnCodes.Success;
            return viewFrame;
        }
    }
}
