/*
 * Pairs a token string with an expiry that is compared against UTC time, and reports whether that
 * expiry is near.
 */
using System;

/// <summary>
/// Token with an expiry time
/// </summary>
public class AuthToken
{
    private string _Token;
    private DateTime _Expiry;

    public string Token
    {
        get { return _Token; }
        protected set { _Token = value; }
    }

    public DateTime Expiry
    {
        get { return _Expiry; }
        protected set { _Expiry = value; }
    }

    public AuthToken(string token)
    {
        Token = token;
    }

    /// <summary>
    /// Remaining minutes from now; an expiry already passed gives a negative value, so it counts as
    /// within any non-negative limit.
    /// </summary>
    public bool ExpiresWithin(int minutes)
    {
        return Expiry.Subtract(DateTime.UtcNow).TotalMinutes <= minutes;
    }
}
