using System;

internal class SessionCredentials : AuthToken
{
    #region Fields
    private string userName;
    private string password;
    private DateTime dateAuth;
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the username.
    /// </summary>
    /// <value>The username.</value>
    public new string Token
    {
        get { return this.userName; }
        private set { this.userName = value; }
    }

    /// <summary>
    /// Gets or sets the password.
    /// </summary>
    /// <value>The password.</value>
    public new string Expiry
    {
        get { return this.password; }
        private set { this.password = value; }
    }

    /// <summary>
    /// Gets or sets the date auth.
    /// </summary>
    /// <value>The date auth.</value>
    public DateTime Expiry2
    {
        get { return this.dateAuth; }
        private set { this.dateAuth = value; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// The base gets null, so the values here live only in this class's own fields, which the new
    /// members hide over the base ones.
    /// </summary>
    internal SessionCredentials(string username, string password, DateTime dateAuth)
        : base(null)
    {
        this.Token = username;
        this.Expiry = password;
        this.Expiry2 = dateAuth;
    }

    /// <summary>
    /// Checks the connection token time-out.
    /// </summary>
    /// <param name="timeSpanMinutes">The time span minutes.</param>
    public new bool ExpiresWithin(int timeSpanMinutes)
    {
        // Positive when the stored time is still ahead. With DateTime.MaxValue as the stored time
        // this never returns true for any realistic span.
        return (this.Expiry2.Subtract(DateTime.UtcNow).TotalMinutes <= timeSpanMinutes);
    }
    #endregion
}
