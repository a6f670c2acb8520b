
/*
 * A LuaRequest subtype whose only member passes id and version to its base.
 */
namespace Scout.Plugins.Core.Terminals.AutoUpdate.LuaRequests
{
    public class ResetRequest : LuaRequest
    {
        public ResetRequest(int id, string version) : base(id, version)
        {
        }
    }
}
