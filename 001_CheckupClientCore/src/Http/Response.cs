namespace Checkup.Client.Core.Http
{
    /// <summary>
    /// What the server answered, as the view models tell the cases apart.
    /// </summary>
    public enum Response
    {
        OK,
        Conflict,
        NotFound,
        Unauthorized,
        Forbidden,
        InternalServerError,
        UnknownError,
        ContentDeleted
    }
}
