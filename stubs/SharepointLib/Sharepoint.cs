// Stand-in for the SharePoint library SharepointLib (outside code, not in the repo; not
// Microsoft's or the maker's code), written from the WPF client's SharePoint backup screen. The
// farm is a local folder, the setting SHAREPOINT_STANDIN_ROOT (an environment variable; else
// sharepoint-standin in the temp folder): each top folder is a web application (its host name,
// shown as http://host/), each folder in it a site collection (http://host/sites/name), each
// folder in that a list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SharepointLib
{
    public enum SPNodeType
    {
        WebApp,
        WebApplication = WebApp,
        SPWeb,
        SiteCollection = SPWeb,
        Folder,
        List = Folder
    }

    /// <summary>
    /// A node of the farm's tree: its text, kind and whether it has children; Tag says which
    /// kind of SharePoint object it is ("SPWebapplication", "SPWeb", "SP_XML..." for a list).
    /// </summary>
    public class SPNode
    {
        public string Text { get; set; }
        public int ImageIndex { get; set; }
        public bool HasChildren { get; set; }
        public bool IsExpanded { get; set; }
        public SPNodeType Type { get; set; }
        public object Tag { get; set; }
    }

    public class Sharepoint
    {
        public static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("SHAREPOINT_STANDIN_ROOT");
                return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "sharepoint-standin") : root;
            }
        }

        public List<SPNode> GetWebApplications()
        {
            if (!Directory.Exists(Root))
                return new List<SPNode>();
            return Directory.GetDirectories(Root).OrderBy(d => d).Select(d => new SPNode
            {
                Text = "http://" + Path.GetFileName(d) + "/",
                ImageIndex = 0,
                HasChildren = true,
                Type = SPNodeType.WebApp,
                Tag = new SPTag("SPWebapplication", d)
            }).ToList();
        }

        /// <summary>The site collections of a web application.</summary>
        public List<SPNode> GetWebSites(object tag)
        {
            SPTag webApplication = tag as SPTag;
            if (webApplication == null || !Directory.Exists(webApplication.Folder))
                return new List<SPNode>();
            string host = Path.GetFileName(webApplication.Folder);
            return Directory.GetDirectories(webApplication.Folder).OrderBy(d => d).Select(d => new SPNode
            {
                Text = "http://" + host + "/sites/" + Path.GetFileName(d),
                ImageIndex = 1,
                HasChildren = true,
                Type = SPNodeType.SPWeb,
                Tag = new SPTag("SPWeb", d)
            }).ToList();
        }

        /// <summary>The sites under a site collection (none: a collection here has lists only).</summary>
        public List<SPNode> GetSPSites(object tag)
        {
            return new List<SPNode>();
        }

        /// <summary>The lists of the site at that address.</summary>
        public List<SPNode> GetFolderList(string siteUrl)
        {
            Uri uri;
            if (!Uri.TryCreate(siteUrl, UriKind.Absolute, out uri))
                return new List<SPNode>();
            string[] parts = uri.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
                return new List<SPNode>();
            string site = Path.Combine(Root, uri.Host, parts[parts.Length - 1]);
            if (!Directory.Exists(site))
                return new List<SPNode>();
            return Directory.GetDirectories(site).OrderBy(d => d).Select(d => new SPNode
            {
                Text = Path.GetFileName(d),
                ImageIndex = 2,
                HasChildren = false,
                Type = SPNodeType.List,
                Tag = new SPTag("SP_XML_LIST", d)
            }).ToList();
        }

        /// <summary>What a node is (its text is the kind) and where it is kept.</summary>
        private class SPTag
        {
            public SPTag(string kind, string folder)
            {
                Kind = kind;
                Folder = folder;
            }

            public string Kind { get; private set; }
            public string Folder { get; private set; }

            public override string ToString()
            {
                return Kind;
            }
        }
    }
}
