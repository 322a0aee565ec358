using System.Windows.Controls;

namespace SsoManagerUserControl
{
    /// <summary>
    /// Content of the SSO account drop-down popup on the login page (NoLogin
    /// SsoLoginUserControlV3 creates it and places it in its SsoDropDownPopup).
    /// </summary>
    public class SsoManagerDropDown : UserControl
    {
    }
}
