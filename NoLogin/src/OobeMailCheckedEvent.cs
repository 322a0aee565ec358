namespace NoLogin
{
    /// <summary>
    /// Result of the OOBE e-mail/phone lookup: whether the account is already registered.
    /// </summary>
    public delegate void OobeMailCheckedEvent(string email, bool registered);
}
