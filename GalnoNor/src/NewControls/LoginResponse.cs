namespace GalnoNor.NewControls
{
    /// <summary>
    /// The answer to a sign-in or sign-out; its Container is the session object read by key.
    /// </summary>
    public class LoginResponse : Response
    {
    }
}
