// Stand-in for MuxyGameLink.PollUpdateResponse (Muxy GameLink SDK): the vote count of a poll.
namespace MuxyGameLink
{
    public class PollUpdateResponse
    {
        public int Count { get; internal set; }
    }
}
