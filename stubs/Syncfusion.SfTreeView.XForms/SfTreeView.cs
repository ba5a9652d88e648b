// Stand-in for Syncfusion.XForms.TreeView.SfTreeView and its enums (Syncfusion.SfTreeView.XForms): a StackLayout that
// builds a TreeViewNode per item (children found through HierarchyPropertyDescriptors) and realizes ItemTemplate for
// every node, all expanded, bound to the node (ItemTemplateContextType Node). A node starts checked when its item is
// in CheckedItems; checking or unchecking a node adds or removes its item in that same collection, and (Recursive mode)
// also sets its descendants and then its ancestors (checked when all children are, null when mixed).
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Syncfusion.TreeView.Engine;
using Xamarin.Forms;

namespace Syncfusion.XForms.TreeView
{
    public enum AutoExpandMode
    {
        RootNodesExpanded,
    }

    public enum ItemTemplateContextType
    {
        Node,
    }

    public enum CheckBoxMode
    {
        Recursive,
    }

    public class SfTreeView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfTreeView),
            propertyChanged: (b, o, n) => ((SfTreeView)b).Realize());
        public static readonly BindableProperty CheckedItemsProperty = BindableProperty.Create(nameof(CheckedItems), typeof(ObservableCollection<object>), typeof(SfTreeView),
            propertyChanged: (b, o, n) => ((SfTreeView)b).Realize());

        DataTemplate itemTemplate;
        bool propagating;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public ObservableCollection<object> CheckedItems { get => (ObservableCollection<object>)GetValue(CheckedItemsProperty); set => SetValue(CheckedItemsProperty, value); }
        public HierarchyPropertyDescriptors HierarchyPropertyDescriptors { get; } = new HierarchyPropertyDescriptors();
        /// <summary>
        /// AutoExpandMode, ItemTemplateContextType and CheckBoxMode are never read. Every node at
        /// every depth is realized and bound to its TreeViewNode, and checks spread the same way
        /// whatever the mode. So RootNodesExpanded does not leave the levels below the roots'
        /// children collapsed, as it does in the real tree.
        /// </summary>
        public AutoExpandMode AutoExpandMode { get; set; }
        public ItemTemplateContextType ItemTemplateContextType { get; set; }
        public CheckBoxMode CheckBoxMode { get; set; }

        public DataTemplate ItemTemplate
        {
            get => itemTemplate;
            set
            {
                itemTemplate = value;
                Realize();
            }
        }

        void Realize()
        {
            Children.Clear();
            if (ItemsSource == null)
                return;
            foreach (var item in ItemsSource)
                AddNode(item, null);
        }

        void AddNode(object item, TreeViewNode parent)
        {
            var node = new TreeViewNode(item, parent) { IsChecked = CheckedItems != null && CheckedItems.Contains(item) };
            parent?.ChildNodes.Add(node);
            node.PropertyChanged += (s, e) => OnNodeChecked(node);
            if (ItemTemplate?.CreateContent() is object content)
            {
                var view = content is ViewCell cell ? cell.View : (View)content;
                view.BindingContext = node;
                Children.Add(view);
            }
            var descriptor = HierarchyPropertyDescriptors.FirstOrDefault(d => d.TargetType == item.GetType());
            var children = descriptor == null ? null : item.GetType().GetProperty(descriptor.ChildPropertyName)?.GetValue(item) as IEnumerable;
            if (children != null)
                foreach (var child in children)
                    AddNode(child, node);
        }

        void OnNodeChecked(TreeViewNode node)
        {
            if (CheckedItems != null)
            {
                if (node.IsChecked == true && !CheckedItems.Contains(node.Content))
                    CheckedItems.Add(node.Content);
                else if (node.IsChecked != true)
                    CheckedItems.Remove(node.Content);
            }
            if (propagating)
                return;
            propagating = true;
            if (node.IsChecked != null)
                SetDescendants(node, node.IsChecked);
            for (var parent = node.ParentNode; parent != null; parent = parent.ParentNode)
                parent.IsChecked = parent.ChildNodes.All(c => c.IsChecked == true) ? true
                    : parent.ChildNodes.All(c => c.IsChecked == false) ? (bool?)false : null;
            propagating = false;
        }

        static void SetDescendants(TreeViewNode node, bool? value)
        {
            foreach (var child in node.ChildNodes)
            {
                child.IsChecked = value;
                SetDescendants(child, value);
            }
        }
    }
}
