using BriveDor.ViewModels.Utility;
using Client.Utility;
using GarviNix.Utility;

namespace BriveDor.ViewModels
{
    /// <summary>
    /// Writes the signed-in user's password and encryption key in the engine's encoded form,
    /// which the engine reads for every operation.
    /// </summary>
    public class EncodeCredentials
    {
        public bool EVSEncode()
        {
            GlobalOperation globalOp = new GlobalOperation();
            Util objUtil = new Util(globalOp.sLogPath, globalOp.sEXEPath);
            bool isRsync = UserDetails.GetUserDetailsObj().bIsRsyncUser;
            bool password = new GarviNix.Utility.EVSEncode(CurrentUserData.Username, "stringencodepswd", objUtil, UserDetails.IDRIVEAPPLICATION, isRsync).cont_EVSEncode();
            bool key = string.IsNullOrEmpty(CurrentUserData.PrivateKey)
                || new GarviNix.Utility.EVSEncode(CurrentUserData.Username, "stringencodekey", objUtil, UserDetails.IDRIVEAPPLICATION, isRsync).cont_EVSEncode();
            return password && key;
        }
    }
}
