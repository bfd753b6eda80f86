namespace BestHTTP.Authentication
{
    /// <summary>
    /// Class to hold authentication informations.
    /// </summary>
    public sealed class Credentials
    {
        /// <summary>
        /// The type of the authentication.
        /// </summary>
        public AuthenticationTypes Type { get; private set; }

        /// <summary>
        /// The username for the authentication.
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// The password for the authentication.
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// Initializes a new instance of the Credential class using its required parameters.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public Credentials(string userName, string password)
            :this(AuthenticationTypes.Unknown, userName, password)
        {}

        /// <summary>
        /// Initializes a new instance of the Credential class.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            // Values are set only here, and the private setters keep them fixed afterwards.
            // Nothing is checked, so null or empty names and passwords are stored as given.
            this.Type = type;
            this.UserName = userName;
            this.Password = password;
        }
    }
}
