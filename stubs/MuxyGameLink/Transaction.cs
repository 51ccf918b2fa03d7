// Stand-in for MuxyGameLink.Transaction (Muxy GameLink SDK): a viewer's purchase.
namespace MuxyGameLink
{
    public class Transaction
    {
        public string Id { get; internal set; }
        public string SKU { get; internal set; }
        public string DisplayName { get; internal set; }
        public int Cost { get; internal set; }
        public string UserId { get; internal set; }
        public string UserName { get; internal set; }
    }
}
