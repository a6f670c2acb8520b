// Stands in for the hidden-string lookup and its initializer that 028 (Scout.Explorer.Modules.Map),
// 029 (…OnlineData) and 030 (…Reports) call as fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(int)
// and XI7o9RRkw1I6Plj98o.aiaawKLbNOQOxRpMCf.VhRB13rzVk2HF() / .Pi6veCRzwCu4Y(). They decode nothing:
// every id gives string.Empty, and the initializers have no table to prepare.
namespace fSxStKlmqHyEdGRUYu
{
    public static class m4bpguG5abU260W8Ln
    {
        public static string iAGT7PZUW(int id)
        {
            return string.Empty;
        }
    }
}

namespace XI7o9RRkw1I6Plj98o
{
    public static class aiaawKLbNOQOxRpMCf
    {
        public static void VhRB13rzVk2HF()
        {
        }

        public static void Pi6veCRzwCu4Y()
        {
        }
    }
}
