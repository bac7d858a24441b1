using System;
using System.Runtime.InteropServices;  
namespace RemoteManageReadWrite
{
    /// <summary>
    /// Assembly-level marker holding a build date as a string, with no parsing or format check.
    /// </summary>
    [ComVisibleAttribute(true)]  
    [AttributeUsage(AttributeTargets.Assembly, Inherited=false, AllowMultiple=false)]
    public sealed class AssemblyBuildDate : Attribute
    {
        private string buildDate;
        public AssemblyBuildDate(string builddate)
        {
            buildDate = builddate;
        }
        public string BuildDate
        {
            get
            {
                return this.buildDate;
            }
        }
    }
    /// <summary>
    /// Assembly-level flag; AllowMultiple is false, so an assembly can carry at most one value.
    /// </summary>
    [ComVisibleAttribute(true)]  
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
    public sealed class ThinClient : Attribute
    {
        private bool thinClient = false;
        public ThinClient(bool isThinClient)
        {
            thinClient = isThinClient;
        }
        public bool IsThinClient
        {
            get
            {
                return this.thinClient;
            }
        }
    }
    /// <summary>
    /// Assembly-level co-brand flag, read back through IsCoBrand; false unless the constructor sets
    /// it.
    /// </summary>
    [ComVisibleAttribute(true)]
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
    public sealed class CoBrandProduct : Attribute
    {
        private bool isCoBrand = false;
        public CoBrandProduct(bool iscobrand)
        {
            isCoBrand = iscobrand;
        }
        public bool IsCoBrand
        {
            get
            {
                return this.isCoBrand;
            }
        }
    }
    /// <summary>
    /// Assembly-level flag for a custom build setup, fixed once at construction.
    /// </summary>
    [ComVisibleAttribute(true)]
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
    public sealed class IsCustomBuildSetup : Attribute
    {
        private bool isCustomBuild = false;
        public IsCustomBuildSetup(bool iscustombuild)
        {
            isCustomBuild = iscustombuild;
        }
        public bool IsCustomBuild
        {
            get
            {
                return this.isCustomBuild;
            }
        }
    }
    /// <summary>
    /// Stores the sign-up link string as given, which may be null or empty.
    /// </summary>
    [ComVisibleAttribute(true)]
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
    public sealed class ProductSignupLink : Attribute
    {
        private string signUpLink;
        public ProductSignupLink(string signuplink)
        {
            signUpLink = signuplink;
        }
        public string SignupLink
        {
            get
            {
                return this.signUpLink;
            }
        }
    }
    /// <summary>
    /// Assembly-level tag string for local setup, kept exactly as passed.
    /// </summary>
    [ComVisibleAttribute(true)]
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
    public sealed class LocalSetupTag : Attribute
    {
        private string localSetup;
        public LocalSetupTag(string _localSetup)
        {
            localSetup = _localSetup;
        }
        public string LocalSetup
        {
            get
            {
                return this.localSetup;
            }
        }
    }
}
