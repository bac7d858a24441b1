/*
 * Models one node of a lazily loaded tree for data binding. A node created with lazyLoadChildren
 * gets a shared placeholder child so the view can show it as expandable; the first IsExpanded
 * assignment swaps that placeholder for real children from LoadChildren, and expanding a node also
 * expands every ancestor up to the root.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace BriveDor.ViewModels.Restore
{
    public class TreeViewItemNode : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// One placeholder shared by all nodes and matched by reference; it is built with the
        /// private constructor, so its own children collection is null.
        /// </summary>
        private static readonly TreeViewItemNode DummyChild = new TreeViewItemNode();

        private readonly ObservableCollection<TreeViewItemNode> _children;
        private readonly TreeViewItemNode _parent;

        private bool _isExpanded;
        private bool _isSelected;

        public TreeViewItemNode(TreeViewItemNode parent, bool lazyLoadChildren)
        {
            _parent = parent;

            _children = new ObservableCollection<TreeViewItemNode>();
            if (lazyLoadChildren)
            {
                _children.Add(DummyChild);
            }
        }

        private TreeViewItemNode()
        {
        }

        public ObservableCollection<TreeViewItemNode> Children => _children;

        public bool HasDummyChild
        {
            // True only while the placeholder is the sole child, which is the state before the
            // first load.
            get { return Children.Count == 1 && Children[0] == DummyChild; }
        }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }

            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                // Expand all the way up to the root.
                if (_isExpanded && _parent != null)
                    _parent.IsExpanded = true;

                // Lazy load the child items, if necessary.
                if (HasDummyChild)
                {
                    // Runs on any assignment, even false, while the placeholder is present;
                    // removing it first means LoadChildren runs at most once per node.
                    Children.Remove(DummyChild);
                    LoadChildren();
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Adds one lazily loaded child per entry from Directory.GetLogicalDrives; the method is
        /// virtual so a subclass can supply other children.
        /// </summary>
        protected virtual void LoadChildren()
        {
            foreach (var child in Directory.GetLogicalDrives())
            {
                this.Children.Add(new TreeViewItemNode(this, true));
            }
        }

        public TreeViewItemNode Parent
        {
            get { return _parent; }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
