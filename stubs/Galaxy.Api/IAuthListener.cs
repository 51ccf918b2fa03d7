// Stand-in for Galaxy.Api.IAuthListener (GOG Galaxy SDK): told how a sign-in ended.
namespace Galaxy.Api
{
    public abstract class IAuthListener
    {
        public enum FailureReason
        {
            FAILURE_REASON_UNDEFINED,
            FAILURE_REASON_GALAXY_SERVICE_NOT_AVAILABLE
        }

        public abstract void OnAuthSuccess();

        public abstract void OnAuthFailure(FailureReason failureReason);

        public abstract void OnAuthLost();
    }
}
