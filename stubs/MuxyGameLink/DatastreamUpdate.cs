// Stand-in for MuxyGameLink.DatastreamUpdate (Muxy GameLink SDK): datastream events, each a JSON text from the extension.
using System.Collections.Generic;

namespace MuxyGameLink
{
    public class DatastreamUpdate
    {
        public class Event
        {
            public string Json { get; internal set; }
        }

        public List<Event> Events { get; } = new List<Event>();
    }
}
