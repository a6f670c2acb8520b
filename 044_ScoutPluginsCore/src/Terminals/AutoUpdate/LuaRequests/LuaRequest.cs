namespace Scout.Plugins.Core.Terminals.AutoUpdate.LuaRequests
{
    /// <summary>
    /// A request to a terminal's Lua script: the request id and the script version it is meant for.
    /// </summary>
    public abstract class LuaRequest
    {
        protected LuaRequest(int id, string version)
        {
            Id = id;
            Version = version;
        }

        public int Id { get; }

        public string Version { get; }
    }
}
