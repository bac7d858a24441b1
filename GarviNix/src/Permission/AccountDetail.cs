/*
 * Holds one Windows account's SID, name, domain and WMI object path, and treats two instances as
 * equal when their SIDs match, whatever the other fields hold.
 */
namespace GarviNix.Permission
{
    public class AccountDetail
    {
        public string SID { get; set; }
        public string Name { get; set; }
        public string Domain { get; set; }
        public string Path { get; set; }
        public AccountDetail(string sid, string name, string domain, string path)
        {
            this.SID = sid;
            this.Name = name;
            this.Domain = domain;
            this.Path = path;
        }
        public override bool Equals(object obj)
        {
            var accn = obj as AccountDetail;
            if (accn != null)
            {
                return accn.SID == SID;
            }
            return false;
        }


        public override int GetHashCode()
        {
            // Throws if SID is null, so such an instance cannot be hashed or stored in a hashed
            // collection.
            return SID.GetHashCode();
        }
        public override string ToString()
        {
            return this.Name + "\t" + this.SID;
        }
    }
}
