/*
 * Builds and manages a checkable tree of SharePoint nodes for a backup selection view.
 * MSSharePointDataLoad wraps each top-level SPNode in a model and fetches its children recursively
 * through getchildren and GetChildrenNodes, which query the SharepointLib Sharepoint object by
 * node type and URL. It then calls Initialize so every child knows its Parent. Checking a node
 * pushes the same state down to its descendants, asks the parent to recompute its own state, and
 * raises PropertyChanged for bound views. Static helpers walk Parent links upward to build paths
 * and find enclosing nodes, probe the installed SharePoint version, and test whether anything in a
 * tree is checked, tracing failures and returning empty results instead of throwing.
 */
using GarviNix.Utility;
using BriveDor.ViewModels.Utility;
using SharepointLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BriveDor.ViewModels.ServerBackup
{
    public class MSSharePointModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared trace writer for the static methods, created once from the current user's
        /// application path, executable path and profile name.
        /// </summary>
        private static Util objUtil = new Util(CurrentUserData.AppPath, CurrentUserData.ExePath, CurrentUserData.ProfileName);
        /// <summary>
        /// Set only by Initialize running on the parent node, so roots keep null; GetFullPath and
        /// the check-state propagation stop climbing there.
        /// </summary>
        public MSSharePointModel Parent;
        /// <summary>
        /// Holds the SPNode passed to the constructor; the path helpers cast it back to read its
        /// Type and Tag.
        /// </summary>
        public Object Tag = null;

        /// <summary>
        /// Errors during construction are written to the trace log through a local Util built
        /// without a profile name, and are not propagated.
        /// </summary>
        public MSSharePointModel(string name, int imageindex, Object node)
        {
            try
            {
                Name = name;
                ImageIndex = imageindex;
                Tag = node;
                // Children starts empty so Initialize and the check-state methods can enumerate it
                // even when nothing was loaded; the loaders replace it afterwards.
                Children = new ObservableCollection<MSSharePointModel>();
            }
            catch (Exception e)
            {
                Util objUtil = new Util(CurrentUserData.AppPath, CurrentUserData.ExePath);
                objUtil.Write_Trace("sharepoint: " + e.Message.ToString());
            }


        }
        /// <summary>
        /// Wires Parent links through the whole subtree. It must run after Children is assigned, or
        /// checking a child cannot reach its parent and GetFullPath stops early.
        /// </summary>
        void Initialize()
        {
            foreach (MSSharePointModel child in Children)
            {
                child.Parent = this;
                child.Initialize();

            }
        }
        public ObservableCollection<MSSharePointModel> Children { get; set; }
        public bool IsInitiallySelected { get; private set; }
        public string Name { get; private set; }
        public int ImageIndex { get; private set; }

        public bool HasChildren { get; set; }
        #region IsChecked

        private bool _isChecked;

        /// <summary>
        /// Gets/sets the state of the associated UI toggle (ex. CheckBox).
        /// Setting this property to true or false will set all children
        /// to the same check state and cause the parent to verify its check state.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set { this.SetIsChecked(value, true, true); }
        }
        /// <summary>
        /// Sets the check state for this node. Optionally,
        /// it sets the state for all children and/or verify the state of the parent.</summary>
        /// <param name="value">State to set the selection to.</param>
        /// <param name="updateChildren">True to set selection of all children to the given value, or false to leave them alone.</param>
        /// <param name="updateParent">True to force the parent to verify its check state, or false to leave it alone.</param>
        private void SetIsChecked(bool value, bool updateChildren, bool updateParent)
        {
            // Returning on an unchanged value ends the propagation: a parent re-verified into the
            // state it already has neither notifies nor climbs further.
            if (value == _isChecked)
                return;

            _isChecked = value;

            // Children are set with updateParent false so each child does not make this node
            // re-verify mid-update; ToList takes a snapshot before iterating.
            if (updateChildren)
                this.Children.ToList().ForEach(c => c.SetIsChecked(_isChecked, true, false));

            // The parent verifies only after all children are set, so VerifyCheckState sees the
            // final child states.
            if (updateParent && Parent != null)
                Parent.VerifyCheckState();

            this.OnPropertyChanged("IsChecked");
        }

        /// <summary>
        /// Examines the check state of all child nodes, 
        /// then sets this object's state to checked if all children are checked,
        /// otherwise to unchecked.
        /// </summary>
        void VerifyCheckState()
        {
            // A node with no children ends up unchecked, because the loop never runs and state
            // keeps its false default.
            bool state = false;
            for (int i = 0; i < this.Children.Count; ++i)
            {
                bool current = this.Children[i].IsChecked;
                // The first child's state is the candidate, and any later disagreement forces
                // false. Example: children true, true, false give false, while true, true, true
                // give true.
                if (i == 0)
                    state = current;
                else if (state != current)
                {
                    state = false;
                    break;
                }
            }
            // updateChildren is false so the computed state is not pushed back onto the children;
            // updateParent is true so the change keeps climbing to the root.
            this.SetIsChecked(state, false, true);
        }

        #endregion // IsChecked

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        void OnPropertyChanged(string prop)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        /// <summary>
        /// Joins names from the root down with backslashes, e.g. root A, child B and grandchild C
        /// give A\B\C; any exception yields an empty string.
        /// </summary>
        public string GetFullPath()
        {
            try
            {
                if (Parent == null) { return this.Name; }
                return this.Parent.GetFullPath() + @"\" + this.Name;
            }
            catch (Exception)
            {
                return "";
            }
        }


        /// <summary>
        /// Probes the Web Server Extensions folder under CommonProgramFiles for WSSADMIN.EXE in the
        /// hive folders 12, 14, 15 and 16, in that order. The first match sets nVersion and returns
        /// true. False means no file was found or the probe threw, and nVersion is then left
        /// unchanged.
        /// </summary>
        public static bool GetSharePointVersion(ref int nVersion)
        {
            try
            {
                string sPath = string.Empty;

                string sSPVersion2007 = string.Empty;
                string sSPVersion2010 = string.Empty;
                string sSPVersion2013 = string.Empty;
                string sSPVersion2016 = string.Empty;
                sSPVersion2007 = @"12\Bin\WSSADMIN.EXE";
                sSPVersion2010 = @"14\Bin\WSSADMIN.EXE";
                sSPVersion2013 = @"15\Bin\WSSADMIN.EXE";
                sSPVersion2016 = @"16\Bin\WSSADMIN.EXE";
                sPath = Environment.GetEnvironmentVariable("CommonProgramFiles") + @"\Microsoft Shared\Web Server Extensions\";

                // Check which version of WSSADMIN.exe exists.
                // E.G. C:\Program Files (x86)\Common Files\Microsoft Shared\Web Server Extensions\14\BIN\WSSADMIN.EXE
                if (File.Exists(sPath + sSPVersion2007))
                {
                    nVersion = 2007;
                    return true;
                }
                else if (File.Exists(sPath + sSPVersion2010))
                {
                    nVersion = 2010;
                    return true;
                }
                else if (File.Exists(sPath + sSPVersion2013))
                {
                    nVersion = 2013;
                    return true;
                }
                else if (File.Exists(sPath + sSPVersion2016))
                {
                    nVersion = 2013;
                    return true;
                }
                else
                    return false;


            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in SharePointControl.GetSharePointVersion: " + e.Message.ToString());
                return false;
            }

        }

        /// <summary>
        /// Children are loaded eagerly, so the whole tree below each root is queried here. Each
        /// root is initialized after its children are attached so Parent links reach every level.
        /// Any exception discards the partial result and returns an empty collection.
        /// </summary>
        public static ObservableCollection<MSSharePointModel> MSSharePointDataLoad(List<SPNode> lstSPNodes)
        {
            try
            {
                var temp = new ObservableCollection<MSSharePointModel>();
                lstSPNodes.ForEach(node =>
                            {
                                var tempNode = new MSSharePointModel(node.Text, node.ImageIndex, node);
                                if (node.HasChildren)
                                {
                                    tempNode.Children = getchildren(node);
                                }
                                tempNode.Initialize();
                                temp.Add(tempNode);
                            });

                return temp;

            }
            catch (Exception e)
            {
                objUtil.Write_Trace("MSSharePointModel: MSSharePointDataLoad: " + e.Message.ToString());
                return new ObservableCollection<MSSharePointModel>();
            }
        }
        /// <summary>
        /// Wraps each node returned by GetChildrenNodes with image index 0 and recurses to build
        /// its subtree, initializing each model before adding it. A null list becomes an empty
        /// collection.
        /// </summary>
        internal static ObservableCollection<MSSharePointModel> getchildren(SPNode node)
        {
            try
            {
                List<SPNode> lstNode = GetChildrenNodes(node);
                if (lstNode != null)
                {
                    var temp = new ObservableCollection<MSSharePointModel>();

                    foreach (SPNode n in lstNode)
                    {
                        MSSharePointModel SPMNode = new MSSharePointModel(n.Text, 0, n);
                        if (node.HasChildren)
                        {
                            SPMNode.Children = getchildren(n);
                        }
                        SPMNode.Initialize();

                        temp.Add(SPMNode);
                    }

                    return temp;
                }
                else
                {
                    return new ObservableCollection<MSSharePointModel>();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("MSSharePointModel: getchildren: " + ex.Message.ToString());
                return new ObservableCollection<MSSharePointModel>();
            }

        }

        /// <summary>
        /// Queries only a non-null node that is not yet expanded; other nodes get an empty list.
        /// Web applications yield web sites, SPWeb nodes yield sites, and a node whose text
        /// contains an http or https URL also gets its folder list appended. The result is null
        /// when the type matches neither branch and the text holds no URL.
        /// </summary>
        public static List<SPNode> GetChildrenNodes(SPNode spNode)
        {
            try
            {
                Sharepoint objTab = new Sharepoint();
                if (spNode != null && spNode.IsExpanded == false)
                {
                    List<SPNode> lstSpNodes = null;

                    if (spNode.Type == SPNodeType.WebApp)
                    {
                        lstSpNodes = objTab.GetWebSites(spNode.Tag);
                    }
                    else if (spNode.Type == SPNodeType.SPWeb)
                    {
                        lstSpNodes = objTab.GetSPSites(spNode.Tag);
                    }
                    if (spNode.Text.Contains("http://") || spNode.Text.Contains("https://"))
                    {
                        if (lstSpNodes == null)
                            lstSpNodes = new List<SPNode>();
                        List<SPNode> lstNewNodes = objTab.GetFolderList(spNode.Text);
                        lstSpNodes.AddRange(lstNewNodes);

                    }

                    return lstSpNodes;
                }
                else
                {
                    return new List<SPNode>();
                }

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("MSSharePointModel: GetChildrenNodes : " + ex.Message.ToString());
                return new List<SPNode>();
            }
        }

        /// <summary>
        /// Builds a slash-separated path by climbing from treeNode toward the root and prepending
        /// each name. Example: Docs under Lib gives Docs/ and then Lib/Docs/. A node named / wraps
        /// the accumulated path in slashes. The climb stops when the parent's SPNode Tag reads
        /// SPWeb or SPWebapplication, or does not start with SP_XML, so that ancestor's name is
        /// left out. On error the partial path is returned after tracing.
        /// </summary>
        public static string GetRecursivePath(MSSharePointModel treeNode)
        {
            string spPath = string.Empty;
            SPNode SPNode = null;
            try
            {
                do
                {

                    if (treeNode.Name.ToString() != @"/")
                    {
                        if (!string.IsNullOrEmpty(spPath))
                        {
                            if (spPath.EndsWith("/"))
                            {
                                spPath = treeNode.Name + "/" + spPath;
                            }
                            else
                            {
                                spPath = treeNode.Name + "/" + spPath + "/";
                            }
                        }
                        else
                        {
                            spPath = treeNode.Name + "/";
                        }
                    }
                    else
                    {
                        spPath = "/" + spPath + "/";
                    }

                    treeNode = treeNode.Parent;

                    if (treeNode.Tag is SPNode)
                        SPNode = treeNode.Tag as SPNode;
                    if (SPNode.Tag != null && SPNode.Tag.ToString() == "SPWeb")
                    {
                        break;
                    }
                    if (SPNode.Tag.ToString() == "SPWebapplication" || SPNode.Tag.ToString().Substring(0, 6) != "SP_XML")
                    {
                        break;
                    }
                }
                while (true);
                // Guarantees a leading slash, so Lib/Docs/ becomes /Lib/Docs/.
                if (spPath.Substring(0, 1) != @"/")
                    spPath = @"/" + spPath;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("MSSharePointModel: GetRecursivePath : " + ex.Message.ToString());
            }
            return spPath;
        }

        /// <summary>
        /// For a folder node, climbs Parent links until an SPWeb or WebApp ancestor is reached and
        /// returns that ancestor's name. Any other node returns its own name. Exceptions are traced
        /// and yield an empty string.
        /// </summary>
        public static string GetRecursiveParent(MSSharePointModel treeNode)
        {
            SPNode SPNode = null;

            try
            {

                if (treeNode.Tag is SPNode)
                    SPNode = treeNode.Tag as SPNode;

                if (SPNode != null && SPNode.Type == SPNodeType.Folder)
                {
                    do
                    {
                        treeNode = treeNode.Parent;
                        if (treeNode.Tag is SPNode)
                            SPNode = treeNode.Tag as SPNode;

                        if (SPNode != null && SPNode.Type == SPNodeType.SPWeb)
                            break;
                    }
                    while (SPNode.Type != SPNodeType.WebApp);

                    return treeNode.Name.ToString();
                }
                return treeNode.Name.ToString();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("MSSharePointModel: GetRecursiveParent : " + ex.Message.ToString());
            }

            return string.Empty;
        }


        /// <summary>
        /// Depth-first search that stops at the first checked node. An unchecked node's descendants
        /// are searched before its later siblings. An empty collection returns false.
        /// </summary>
        public static bool IsAnyNodeChecked(ObservableCollection<MSSharePointModel> tnc)
        {
            try
            {
                bool isExists = false;

                foreach (MSSharePointModel node in tnc)
                {
                    if (node.IsChecked)
                    {
                        isExists = true;
                        break;
                    }
                    else
                    {
                        isExists = IsAnyNodeChecked(node.Children);
                        if (isExists)
                        {
                            break;
                        }
                    }
                }
                return isExists;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("MSSharePointModel: IsAnyNodeChecked : " + ex.Message.ToString());
                return false;
            }
        }
    }
}
