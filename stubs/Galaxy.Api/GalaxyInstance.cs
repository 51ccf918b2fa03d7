// Stand-in for Galaxy.Api.GalaxyInstance (GOG Galaxy SDK): the entry to the service's interfaces, kept in this process only.
namespace Galaxy.Api
{
    public static class GalaxyInstance
    {
        private static readonly IUser user = new IUser();
        private static readonly IStats stats = new IStats();

        public static IUser User()
        {
            return user;
        }

        public static IStats Stats()
        {
            return stats;
        }
    }
}
