/*
 * Opens the editor views for a selected provider connection object. Execute accepts only the
 * "Application.EditObject" command ID and hands the command to LoadProviderConnectionView. That
 * method reads the single selected object and the editor frame group from the command, shows three
 * views, then changes the shared result from Error to Ok. A null or unknown command ID returns the
 * initial Error result unchanged.
 */
using System;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls;
using System.Windows.Forms;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls;
using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Utilities;
using Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.Views;
using Siemens.Automation.Basics;
using System.Globalization;

namespace Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.CommandTargets
{
    /// <summary>
    /// CommandTarget for ProviderConnectionView.
    /// </summary>
    public class ProviderConnectionCommandTarget : CommandTargetBase
    {
        /// <summary>
        /// The name of the provider mapping view.
        /// </summary>
        private const string m_ProviderMappingView = "Dynamic Database Provider Mapping View";
        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command to the CommandTarget.</param>
        /// <returns>The command result.</returns>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // The result starts as Error so every path that skips the view loader reports failure;
            // it is passed by reference so the loader can set Ok in place.
            CommandResult retVal = new CommandResult(CommandReturnCodes.Error);

            // Get current command.
            string commandID = command.CommandID;
            if (commandID == null) { return retVal; }

            switch (commandID)
            {
                case "Application.EditObject":
                    LoadProviderConnectionView(command, ref retVal);
                    break;
                default:
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Loads the provider connection views.
        /// </summary>
        /// <param name="command">The command to the CommandTarget.</param>
        /// <param name="commandResult">The command result.</param>
        private void LoadProviderConnectionView(ICommand command, ref CommandResult commandResult)
        {
            ICoreObject selectedObject =
                CommandHelper.GetSingleCommandObject<ICoreObject>(command);
            if (selectedObject == null)
            {
                // A missing selection, or one that is not an ICoreObject, is raised as an
                // exception rather than returned as an Error result; the message is formatted with
                // the en-US culture, so its text does not depend on the current culture.
                throw new AutomationException(string.Format(CultureInfo.CreateSpecificCulture("en-US"),
                    "Command '{0}' must contain a command object of type '{1}'.",
                    command.CommandID,
                    typeof(ICoreObject)));
            }

            IEditorFrameGroup frameGroup = command.Arguments["EditorFrameGroup"] as IEditorFrameGroup;
            frameGroup.Show("Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.ProviderTableView", selectedObject);
            // The where-statement view is bound to the parent of the selected object, while the
            // table and OPC items views receive the selected object itself.
            frameGroup.Show("Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.ProviderWhereStatementView", selectedObject.GetParent());
            frameGroup.Show("Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.OPCItemsView", selectedObject);

            commandResult.ReturnCode = CommandReturnCodes.Ok;
        }
    }
}
