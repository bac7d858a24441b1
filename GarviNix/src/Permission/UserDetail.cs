using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
namespace GarviNix.Permission
{
    public class UserDetail
    {
        public string SID { get; set; }
        public string Name { get; set; }
        public string Domain { get; set; }
        public string Path { get; set; }
        public string Status { get; set; }
        public bool LocalAccount { get; set; }
        public HashSet<string> Groups { get; set; }
        public HashSet<string> DefaultGroups { get; set; }
        public HashSet<string> CopiedGroups { get; set; }

        public UserDetail()
        {
            Groups = new HashSet<string>();
            DefaultGroups = new HashSet<string>();
            CopiedGroups = new HashSet<string>();
        }
        public UserDetail(string sid, string name, string domain, string path, string status, string local)
        {
            this.SID = sid;
            this.Name = name;
            this.Domain = domain;
            this.Path = path;
            this.Status = status;
            // Throws FormatException unless the text is a valid boolean such as True or False.
            this.LocalAccount = Convert.ToBoolean(local);
            Groups = new HashSet<string>();
            DefaultGroups = new HashSet<string>();
            CopiedGroups = new HashSet<string>();
            // Must run after LocalAccount is set, because the local group is added only for local
            // accounts.
            AddDefaultAccount();
        }

        private void AddDefaultAccount()
        {
            //SID for 'Everyone' group
            DefaultGroups.Add("S-1-1-0");
            //SID for 'User' group
            DefaultGroups.Add("S-1-5-32-545");
            //SID for 'Interactive' group
            DefaultGroups.Add("S-1-5-4");
            //SID for 'Authenticated' group 
            DefaultGroups.Add("S-1-5-11");
            if (LocalAccount)
            {
                //SID for 'Local' group
                DefaultGroups.Add("S-1-2-0");
            }
        }

        /*
         * Sid  =   sid
         * Groups   =   group of sids from user token
         * DefaultGroups =  Includes All known default sids : S-1-1-0 , S-1-5-32-545 , S-1-5-4 , S-1-5-11 , S-1-2-0
         * CopiedGroups =   Needed only from threads and it made up of the group sids that copied from impersonating user.
         *                  This happens when the access check function is called from threads which run under diffrent user.
         * 
         * SYSTEM: Add an additional SID for SYSTEM user - S-1-5-18 to the CopiedGroups. 
         */
        public void UpdateGroups(WindowsIdentity user)
        {
            //case : explicit impersonation where username and token external.Not logged on.
            if (!user.IsAuthenticated)
                DefaultGroups.Remove("S-1-5-11"); //Anonymous user

            //Copiedgroups is from the impersonating user.Clean up the existing list.
            CopiedGroups.Clear();

            //Update the cached list with the new values from the impersonating users token.
            foreach (IdentityReference x in user.Groups)
            {
                CopiedGroups.Add(x.Value);
            }

            // For the system account the interactive and users SIDs are dropped and the system SID
            // is added, so rules granted to those groups no longer match.
            if (user.IsSystem)
            {
                DefaultGroups.Remove("S-1-5-4");
                DefaultGroups.Remove("S-1-5-32-545");
                CopiedGroups.Add("S-1-5-18");
            }
        }

        //Built a method to consolidate all the groups in one IEnumerable 
        public IEnumerable<string> GetAllGroups()
        {
            // Union removes duplicates across the three sets.
            return Groups.Union(DefaultGroups).Union(CopiedGroups);
        }

        public override bool Equals(object obj)
        {
            var usr = obj as UserDetail;
            if (usr != null)
            {
                return usr.SID == SID;
            }
            return false;
        }


        public override int GetHashCode()
        {
            // Throws if SID is null, while Equals tolerates it.
            return SID.GetHashCode();
        }
        public override string ToString()
        {
            return this.Name + "  " + this.SID;
        }
    }
}
