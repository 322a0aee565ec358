
/*
 * Device registration outcomes; values are implicit, so Registered is 0 and Others is 3.
 */
namespace CydaVia.Api.ProductRegistration
{
    public enum DeviceRegistrationState
    {
        Registered,
        NewDevice,
        ErrorSN,
        Others
    }
}
