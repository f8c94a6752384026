namespace BestHTTP.Authentication
{

    /// <summary>
    /// Store all information needed for authentication.
    /// </summary>
    public sealed class Credentials
    {
        /// <summary>
        /// With no type given, the type is Unknown.
        /// </summary>
        public Credentials(string userName, string password) :
            this(AuthenticationTypes.Unknown, userName, password)
        {
        }

        /// <summary>
        /// The values are only stored here; all three are fixed after construction because the
        /// setters are private.
        /// </summary>
        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            this.Type = type;
            this.UserName = userName;
            this.Password = password;
        }

        /// <summary>
        /// Authentication method.
        /// </summary>
        public AuthenticationTypes Type { get; private set; }

        /// <summary>
        /// Authentication username.
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// Authentication password.
        /// </summary>
        public string Password { get; private set; }
    }
}
