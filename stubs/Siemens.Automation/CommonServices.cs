// Stand-in for the host framework of the engineering program: a plain replacement that lets the
// plug-in run, not the real product.
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices
{
    public enum CommandReturnCodes
    {
        Ok,
        Success,
        Error,
        Aborted
    }

    /// <summary>The outcome of a command.</summary>
    public class CommandResult
    {
        public CommandResult(CommandReturnCodes returnCode)
        {
            ReturnCode = returnCode;
        }

        public CommandReturnCodes ReturnCode { get; set; }
    }

    /// <summary>A command sent to a command target.</summary>
    public interface ICommand
    {
        string CommandID { get; }

        /// <summary>The command's arguments by name; null for a missing name.</summary>
        IDictionary Arguments { get; }

        /// <summary>The objects the command was given.</summary>
        IList<object> Selection { get; }
    }

    public interface ICommandTarget
    {
        CommandResult Execute(ICommand command);
    }

    /// <summary>A command with its id, selected objects and arguments.</summary>
    public class Command : ICommand
    {
        public Command(string commandId, params object[] selection)
        {
            CommandID = commandId;
            Selection = new List<object>(selection);
            Arguments = new Hashtable();
        }

        public string CommandID { get; private set; }

        public IDictionary Arguments { get; private set; }

        public IList<object> Selection { get; private set; }
    }
}
