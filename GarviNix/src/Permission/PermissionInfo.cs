/*
 * Answers whether a named Windows user belongs to an admin group or can read a file or folder,
 * using account data fetched over WMI into static lists shared by every instance. The static
 * constructor fills UserDetails and AccnDetails, then links each user to its group SIDs. An
 * instance picks its user from that cache and queries WMI by name when the user is absent.
 * HasReadAccess reads the path's access rules as SIDs, and HasAccess matches them against the
 * user's SID and every group SID from UserDetail. UpdateUser swaps in groups from another token
 * when checks run under a different thread identity.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Management;
using System.IO;
using System.Collections.Generic;
using System.Linq;
namespace GarviNix.Permission
{
    public class PermissionInfo
    {
        public UserDetail UserDetailInfo
        {
            get { return _userDetail; }
            private set { _userDetail = value; }
        }
        public static List<UserDetail> UserDetails;
        public static List<AccountDetail> AccnDetails;

        private UserDetail _userDetail;

        static PermissionInfo()
        {
            UserDetails = new List<UserDetail>();
            AccnDetails = new List<AccountDetail>();
            // Failures are swallowed here, so the lists may be empty or partly filled, and the
            // constructor then falls back to per-name queries.
            try
            {
                ResetAllUsers();
            }
            catch (Exception)
            {
            }
        }

        public static void ResetAllUsers()
        {
            UserDetails.Clear();
            AccnDetails.Clear();
            // Order matters: GetGroupUsers matches membership rows against paths already held in
            // both lists.
            GetUsers();
            GetAccounts();
            GetGroupUsers();
        }

        public PermissionInfo(string profile)
        {
            try
            {
                //UserDetails will be holding the list of user profiles, caching .            
                UserDetailInfo = UserDetails.FirstOrDefault(user => user.Name.Equals(profile, StringComparison.CurrentCultureIgnoreCase));
                // When the user is not cached, WMI is queried by name; if no account matches,
                // UserDetailInfo stays null and the later methods throw NullReferenceException.
                if (UserDetailInfo == null)
                {
                    UserDetailInfo = GetUsers(profile);
                    // This rescans every membership so the new user gets its groups; because
                    // Groups is a HashSet, users already linked get no duplicates.
                    GetGroupUsers();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool HasAdminRights()
        {
            try
            {
                // Only the Groups set from WMI membership is checked, not DefaultGroups or
                // CopiedGroups.
                return UserDetailInfo.Groups.Contains("S-1-5-32-544");
            }
            catch (Exception)
            {
                throw;
            }
        }
        public bool HasReadAccess(string path)
        {
            try
            {
                return HasAccess(GetFileSystemAccessRules(path), FileSystemRights.Read);
            }
            catch (Exception)
            {
                throw;
            }
        }
        private AuthorizationRuleCollection GetFileSystemAccessRules(string path)
        {
            try
            {
                FileSystemSecurity security = null;
                if (IsDirectory(path))
                {
                    security = new DirectoryInfo(path).GetAccessControl(AccessControlSections.Access);
                }
                else
                {
                    security = new FileInfo(path).GetAccessControl(AccessControlSections.Access);
                }
                // The rules include both explicit and inherited entries, with identities as
                // SecurityIdentifier, so each Value is a SID string comparable with
                // UserDetailInfo.SID.
                return security.GetAccessRules(true, true, typeof(SecurityIdentifier));
            }
            catch (Exception)
            {
                throw;
            }
        }
        public bool IsDirectory(string path)
        {
            try
            {
                // This throws if the path does not exist, and the exception propagates out of
                // HasReadAccess.
                FileAttributes attr = File.GetAttributes(path);
                return attr.HasFlag(FileAttributes.Directory);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private bool HasAccess(AuthorizationRuleCollection rules, FileSystemRights right)
        {
            try
            {
                //following precedence  
                bool allow = false;
                bool inheritedAllow = false;
                bool inheritedDeny = false;

                // InheritOnly entries apply only to children, so the condition below skips them
                // for this object itself.
                foreach (FileSystemAccessRule rule in rules)
                {
                    //if not related to current user or role, continue
                    if ((rule.PropagationFlags & PropagationFlags.InheritOnly) == 0 && (UserDetailInfo.SID.Equals(rule.IdentityReference.Value) || IsInRole(rule.IdentityReference.Value)))
                    {
                        //If deny directly apllied to the user or role , return false
                        if (rule.AccessControlType.Equals(AccessControlType.Deny))
                        {
                            // A deny that covers none of the requested bits is ignored, so a deny
                            // of only part of Read still blocks.
                            if ((rule.FileSystemRights & right) == 0)
                                continue;
                            // An inherited deny is only noted, since an explicit allow found
                            // anywhere in the loop can still outweigh it.
                            if (rule.IsInherited)
                            {
                                inheritedDeny = true;
                                continue;
                            }

                            else
                                return false;
                        }
                        else if (rule.AccessControlType.Equals(AccessControlType.Allow))
                        {
                            //IF ALLOW then Check whether the rights are correct
                            if ((rule.FileSystemRights & right) == right)
                            {
                                // Allow rules count only when they grant every requested bit;
                                // partial grants are ignored.
                                if (rule.IsInherited)
                                    inheritedAllow = true;
                                else
                                {
                                    allow = true;
                                }
                            }
                        }
                    }
                }

                // An explicit deny returns false at once, even after an explicit allow was seen.
                // An explicit allow beats an inherited deny, and an inherited allow wins only when
                // there is no inherited deny. For example, inherited Deny Read plus explicit Allow
                // Read gives true, while inherited Allow plus inherited Deny gives false.
                if (allow)
                    return true;
                else if (inheritedAllow && !inheritedDeny)
                    return true;

                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// This searches the union of WMI groups, the default well-known SIDs and any groups copied
        /// by UpdateUser.
        /// </summary>
        private bool IsInRole(string sid)
        {
            //Based on the caching been performed in the contructort, we will just iterate.
            foreach (string group in UserDetailInfo.GetAllGroups())
            {
                if (group.Equals(sid))
                    return true;
            }
            return false;
        }
        private static void GetUsers()
        {
            try
            {
                // Only accounts whose WMI Status is OK are cached up front.
                ManagementObjectSearcher srchrUsers = new ManagementObjectSearcher(new SelectQuery("Win32_UserAccount", "Status = 'OK'"));
                foreach (ManagementObject user in srchrUsers.Get())
                {
                    UserDetails.Add(new UserDetail(user["SID"].ToString(), user["Name"].ToString(), user["Domain"].ToString(), user.Path.Path, user["Status"].ToString(), user["LocalAccount"].ToString()));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static UserDetail GetUsers(string profile)
        {
            try
            {
                // Backslash and single quote are escaped for the WQL string literal, so O'Neil
                // becomes O\'Neil; a null profile becomes an empty name.
                string escapedProfile = (profile ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                ManagementObjectSearcher srchrUsers = new ManagementObjectSearcher(new SelectQuery("Win32_UserAccount", "Name = '" + escapedProfile + "'"));
                UserDetail userDetail = null;
                // Several accounts can share a name across domains; each one is cached, and the
                // last one is returned, or null if none matched.
                foreach (ManagementObject user in srchrUsers.Get())
                {
                    userDetail = new UserDetail(user["SID"].ToString(), user["Name"].ToString(),
                        user["Domain"].ToString(), user.Path.Path, user["Status"].ToString(), user["LocalAccount"].ToString());
                    UserDetails.Add(userDetail);
                }
                return userDetail;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static void GetAccounts()
        {
            try
            {
                // Win32_Account also covers groups, which lets GetGroupUsers resolve a group path
                // to its SID.
                ManagementObjectSearcher srchrUsers = new ManagementObjectSearcher(new SelectQuery("Win32_Account"));
                foreach (ManagementObject user in srchrUsers.Get())
                {
                    AccnDetails.Add(new AccountDetail(user["SID"].ToString(), user["Name"].ToString(), user["Domain"].ToString(), user.Path.Path));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static void GetGroupUsers()
        {
            try
            {
                ManagementObjectSearcher srchrGrpUsr = new ManagementObjectSearcher(new SelectQuery("Win32_GroupUser"));
                foreach (ManagementObject user in srchrGrpUsr.Get())
                {
                    // Both values are WMI object path strings, compared verbatim with the
                    // Path.Path stored for each user and account.
                    string gid = user["GroupComponent"].ToString();
                    string uid = user["PartComponent"].ToString();

                    UserDetail usr = UserDetails.FirstOrDefault(user1 => user1.Path == uid);
                    if (usr != null)
                    {
                        AccountDetail grp = AccnDetails.FirstOrDefault(grp1 => grp1.Path == gid);
                        if (grp != null)
                        {
                            var t = grp.SID;
                            usr.Groups.Add(t);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        //Function to update the use at the current thread.If the calling thread display a security error with gourps 
        //that were been copied,the usage of this function to update the user from the current thread will solve it.
        public void UpdateUser(WindowsIdentity user)
        {
            try
            {
                // This clears and refills CopiedGroups from the token and may drop default SIDs.
                // The change lands on the cached UserDetail, so other instances for the same user
                // see it too.
                UserDetailInfo.UpdateGroups(user);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
