/*
 * Result of assigning terminals to a gateway port: a success flag and terminal counts, all set
 * only through the constructors. The one-argument constructor leaves all five counts at zero. The
 * longer constructor chains to it to set IsSuccess, then stores the counts; for example, isSuccess
 * true with 3 added, 1 removed, 0 updated, 10 before and 12 after.
 */
namespace Scout.Plugins.Core.TerminalGateway.Terminals
{
    public class GatewayPortTerminalsAssignResponse 
    {
        public int AddedTerminalsCount { get; private set; }

        public int RemovedTerminalsCount { get; private set; }

        public int UpdatedTerminalsCount { get; private set; }

        public int AllAssignedTerminalsBefore { get; private set; }
        
        public int AllAssignedTerminalsAfter { get; private set; }

        public bool IsSuccess
        {
            get;
            private set;
        }

        public GatewayPortTerminalsAssignResponse(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public GatewayPortTerminalsAssignResponse(
                bool isSuccess,
                int addedTerminalsCount,
                int removedTerminalsCount,
                int updatedTerminalsCount,
                int allAssignedTerminalsBefore,
                int allAssignedTerminalsAfter) : this(isSuccess)
        {
            this.AddedTerminalsCount = addedTerminalsCount;
            this.RemovedTerminalsCount = removedTerminalsCount;
            this.UpdatedTerminalsCount = updatedTerminalsCount;
            this.AllAssignedTerminalsBefore = allAssignedTerminalsBefore;
            this.AllAssignedTerminalsAfter = allAssignedTerminalsAfter;
        }
        
    }
}
