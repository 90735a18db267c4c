namespace Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.CommandTargets
{
    using System;
    using System.Globalization;

    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.FrameApplication;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Common;
    using Siemens.Welrator.Hmi.WinCCIDB.CommonControls.Utilities;

    /// <summary>
    /// Opens the consumer mapping editors when an object is edited.
    /// </summary>
    public class ConsumerConnectionCommandTarget : CommandTargetBase
    {
        /// <summary>
        /// The constant string containing the name of the mapping view in the role.
        /// </summary>
        private const string m_ConsumerMappingView = "Dynamic Database Consumer Mapping View";

        #region ICommandTarget-Members

        /// <summary>
        /// Executes the command.
        /// The Command is identified by the it's id.
        /// </summary>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Any command other than Application.EditObject returns Aborted.
            CommandResult commandResult = new CommandResult(CommandReturnCodes.Aborted);

            switch (command.CommandID)
            {
                case "Application.EditObject":
                    LoadConsumerConnectionView(command, ref commandResult);
                    break;
            }

            return commandResult;
        }
        #endregion

        /// <summary>
        /// Loads the data section view.
        /// </summary>
        private void LoadConsumerConnectionView(ICommand command, ref CommandResult commandResult)
        {
            // Get single editor object from commandargument
            ICoreObject editorObject = CommandHelper.GetSingleCommandObject<ICoreObject>(command);

            // The edit command must carry exactly one core object. Otherwise an
            // AutomationException names the command ID.
            if (editorObject == null)
            {
                throw new AutomationException(string.Format(CultureInfo.CreateSpecificCulture("en-US"), "Command '{0}' must contain a command object of type '{1}'.", command.CommandID, typeof(ICoreObject)));
            }

            // Get editor framegroup from command arguments
            IEditorFrameGroup editorFrameGroup = command.Arguments["EditorFrameGroup"] as IEditorFrameGroup;

            // Show configuration view:
            editorFrameGroup.Show("Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.ConsumerTableView", editorObject);
            // Both the table view and the where-statement view are shown for the same object, in
            // this order, within the frame group passed in the command's EditorFrameGroup
            // argument.
            editorFrameGroup.Show("Siemens.Welrator.Hmi.WinCCIDB.DyDatabase.ConsumerWhereStatementView", editorObject);

            // Set command result to Success
            commandResult.ReturnCode = CommandReturnCodes.Success;
        }
    }
}
