// Stand-in for MuxyGameLink.Error (Muxy GameLink SDK): an error the service returned.
namespace MuxyGameLink
{
    public class Error
    {
        internal Error(string title)
        {
            Title = title;
        }

        public string Title { get; }
    }
}
