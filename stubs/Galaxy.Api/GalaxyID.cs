// Stand-in for Galaxy.Api.GalaxyID (GOG Galaxy SDK): the id of a Galaxy user.
namespace Galaxy.Api
{
    public class GalaxyID
    {
        private readonly ulong value;

        public GalaxyID(ulong value)
        {
            this.value = value;
        }

        public override bool Equals(object obj)
        {
            return obj is GalaxyID other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
