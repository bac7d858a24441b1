using System;
namespace BackgroundProcess
{
    [global::System.Runtime.InteropServices.ComVisible(true), System.AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class AssemblyBuildDate : Attribute
    {
        private string buildDate;
        public AssemblyBuildDate(string builddate)
        {
            this.buildDate = builddate;
        }
        public String BuildDate
        {
            get { return buildDate; }
        }
    }

    [global::System.Runtime.InteropServices.ComVisible(true), System.AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class ThinClient : Attribute
    {
        private bool thinClient;
        public ThinClient(bool isThinClient)
        {
            this.thinClient = isThinClient;
        }
        public bool IsThinClient
        {
            get { return thinClient; }
        }
    }

    [global::System.Runtime.InteropServices.ComVisible(true), System.AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class CoBrandProduct : Attribute
    {
        private bool isCoBrand;
        public CoBrandProduct(bool iscobrand)
        {
            this.isCoBrand = iscobrand;
        }
        public bool IsCoBrand
        {
            get { return isCoBrand; }
        }
    }

    [global::System.Runtime.InteropServices.ComVisible(true), System.AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class IsCustomBuildSetup : Attribute
    {
        private bool isCustomBuild;
        public IsCustomBuildSetup(bool iscustombuild)
        {
            this.isCustomBuild = iscustombuild;
        }
        public bool IsCustomBuild
        {
            get { return isCustomBuild; }
        }
    }

    [global::System.Runtime.InteropServices.ComVisible(true), System.AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class ProductSignupLink : Attribute
    {
        private string signUpLink;
        public ProductSignupLink(string signuplink)
        {
            this.signUpLink = signuplink;
        }
        public string SignupLink
        {
            get { return signUpLink; }
        }
    }

    [global::System.Runtime.InteropServices.ComVisible(true), System.AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class LocalSetupTag : Attribute
    {
        private string localSetup;
        public LocalSetupTag(string _localSetup)
        {
            this.localSetup = _localSetup;
        }
        public string LocalSetup
        {
            get { return localSetup; }
        }
    }
}
