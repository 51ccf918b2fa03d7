// Stand-in for MuxyGameLink.Stage (Muxy GameLink SDK): which Muxy environment a transport connects to.
namespace MuxyGameLink
{
    public enum Stage
    {
        Production,
        Sandbox
    }
}
