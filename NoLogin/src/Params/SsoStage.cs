namespace NoLogin.Params
{
    /// <summary>
    /// The page the login control shows (NoLoginUtils._Step).
    /// </summary>
    public enum SsoStage
    {
        SsoList,
        Login,
        Register,
        OtherRegister,
        Confirm,
        LoginSuccess
    }
}
