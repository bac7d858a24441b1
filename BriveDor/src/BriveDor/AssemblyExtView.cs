/*
 * Defines six assembly-level attributes, each holding one value fixed in its constructor and
 * exposed through a read-only property. Each can be attached to an assembly and read back through
 * reflection. Their only state is that single value, with no defaults and no checks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.IO.Pipes;
using System.Reflection;

using System.Security.Principal;
using Microsoft.Win32;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Controls.Primitives;
using System.Web;
using System.Windows.Media.Animation;

using TreeControls;

namespace BriveDor
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Usage is limited to assemblies, and AllowMultiple keeps its default of false, so each of
    /// these attributes can appear at most once per assembly.
    /// </summary>
    [ComVisible(true), AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class AssemblyBuildDate : Attribute
    {
        private string buildDate;

        /// <summary>
        /// The date is kept exactly as the string passed in. It is never parsed, so any text,
        /// including null, is accepted.
        /// </summary>
        public AssemblyBuildDate(string builddate)
        {
            buildDate = builddate;
        }

        public string BuildDate
        {
            get { return this.buildDate; }
        }
    }

    [ComVisible(true), AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class ThinClient : Attribute
    {
        /// <summary>
        /// This and the other flags below are plain bools set once in the constructor. Nothing in
        /// this code sets or changes them later.
        /// </summary>
        private bool thinClient;

        public ThinClient(bool isThinClient)
        {
            thinClient = isThinClient;
        }

        public bool IsThinClient
        {
            get { return this.thinClient; }
        }
    }

    [ComVisible(true), AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class CoBrandProduct : Attribute
    {
        private bool isCoBrand;

        public CoBrandProduct(bool iscobrand)
        {
            isCoBrand = iscobrand;
        }

        public bool IsCoBrand
        {
            get { return this.isCoBrand; }
        }
    }

    [ComVisible(true), AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class IsCustomBuildSetup : Attribute
    {
        private bool isCustomBuild;

        public IsCustomBuildSetup(bool iscustombuild)
        {
            isCustomBuild = iscustombuild;
        }

        public bool IsCustomBuild
        {
            get { return this.isCustomBuild; }
        }
    }

    [ComVisible(true), AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class ProductSignupLink : Attribute
    {
        /// <summary>
        /// The link is stored unchecked. It is not validated as a URL or encoded.
        /// </summary>
        private string signUpLink;

        public ProductSignupLink(string signuplink)
        {
            signUpLink = signuplink;
        }

	public string SignupLink
        {
            get { return this.signUpLink; }
        }
    }

    [ComVisible(true), AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class LocalSetupTag : Attribute
    {
        private string localSetup;

        /// <summary>
        /// The tag text is kept as given, with no trimming or null check.
        /// </summary>
        public LocalSetupTag(string _localSetup)
        {
            localSetup = _localSetup;
        }

        public string LocalSetup
        {
            get { return this.localSetup; }
        }
    }
}
