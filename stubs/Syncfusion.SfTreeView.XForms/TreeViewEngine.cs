// Stand-in for Syncfusion.TreeView.Engine (Syncfusion.SfTreeView.XForms): HierarchyPropertyDescriptor(s), which name the
// child collection of each item type, and TreeViewNode, the node an item template binds to (Content, IsChecked).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Syncfusion.TreeView.Engine
{
    public class HierarchyPropertyDescriptor
    {
        public Type TargetType { get; set; }
        public string ChildPropertyName { get; set; }
    }

    public class HierarchyPropertyDescriptors : ObservableCollection<HierarchyPropertyDescriptor>
    {
    }

    public class TreeViewNode : INotifyPropertyChanged
    {
        bool? isChecked;

        public TreeViewNode(object content, TreeViewNode parentNode)
        {
            Content = content;
            ParentNode = parentNode;
        }

        public object Content { get; }
        public TreeViewNode ParentNode { get; }
        public List<TreeViewNode> ChildNodes { get; } = new List<TreeViewNode>();

        public bool? IsChecked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
