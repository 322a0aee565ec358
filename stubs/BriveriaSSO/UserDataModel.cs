// Stand-in for the vendor SSO component's user-profile manager (namespace
// BriveriaMemberCenterModel.UserDataModel). No sign-in service is present: every call answers "not signed in".
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace BriveriaMemberCenterModel.UserDataModel
{
    public class UserData
    {
        public string LoginAccount { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string NickName { get; set; }
        public string Gender { get; set; }
        public DateTimeOffset BirthDate { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string HeadShotImg { get; set; }
        public string Email { get; set; }
        public string Profession { get; set; }
        public string Education { get; set; }
    }

    public class UserDataManager
    {
        public static UserDataManager Instance { get; } = new UserDataManager();

        public Task<KeyValuePair<ASResult, UserData>> RequestUserDataAsync(string ticketRegion) { return Task.FromResult(ASResult.NotSignedIn<UserData>()); }

        public Task<ASResult> EditUserInformationAsync(string ticketRegion, UserData userData) { return Task.FromResult(ASResult.NotSignedIn()); }

        public Task<KeyValuePair<ASResult, string>> ChangePasswordAsync(string ticketRegion, string originalPassword, string newPassword) { return Task.FromResult(ASResult.NotSignedIn<string>()); }

        public Task<KeyValuePair<ASResult, IRandomAccessStream>> GetHeadShotBySSOAccoutnInfoAsync(SSOAccountInfo account) { return Task.FromResult(ASResult.NotSignedIn<IRandomAccessStream>()); }

        public Task<KeyValuePair<ASResult, string>> UploadHeadShotAsync(IRandomAccessStream image, string ticketRegion) { return Task.FromResult(ASResult.NotSignedIn<string>()); }
    }
}
