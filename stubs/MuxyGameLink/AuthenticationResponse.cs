// Stand-in for MuxyGameLink.AuthenticationResponse (Muxy GameLink SDK): the outcome of a sign-in.
namespace MuxyGameLink
{
    public class AuthenticationResponse
    {
        private readonly Error error;

        internal AuthenticationResponse(Error error)
        {
            this.error = error;
        }

        public Error GetFirstError()
        {
            return error;
        }
    }
}
