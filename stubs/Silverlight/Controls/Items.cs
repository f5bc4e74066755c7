// Stand-in for Silverlight 5's items controls (System.Windows.Controls, .Primitives): Items or ItemsSource
// (followed through INotifyCollectionChanged), one container per item from GetContainerForItemOverride
// with DataContext and Content set to the item (and ItemContainerStyle), and the selection.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList AddedItems { get; }
        public IList RemovedItems { get; }
    }

    /// <summary>The items; while ItemsSource is set they mirror it and cannot be changed directly.</summary>
    public sealed class ItemCollection : Collection<object>
    {
        private readonly ItemsControl owner;
        private bool mirroring;

        internal ItemCollection(ItemsControl owner)
        {
            this.owner = owner;
        }

        internal void Mirror(IEnumerable source)
        {
            mirroring = true;
            try
            {
                Clear();
                if (source != null) foreach (object item in source) Add(item);
            }
            finally
            {
                mirroring = false;
            }
            owner.Regenerate();
        }

        private void Check()
        {
            if (!mirroring && owner.ItemsSource != null)
                throw new InvalidOperationException("Operation not supported while ItemsSource is in use.");
        }

        protected override void InsertItem(int index, object item)
        {
            Check();
            base.InsertItem(index, item);
            if (!mirroring) owner.Regenerate();
        }

        protected override void SetItem(int index, object item)
        {
            Check();
            base.SetItem(index, item);
            if (!mirroring) owner.Regenerate();
        }

        protected override void RemoveItem(int index)
        {
            Check();
            base.RemoveItem(index);
            if (!mirroring) owner.Regenerate();
        }

        protected override void ClearItems()
        {
            Check();
            base.ClearItems();
            if (!mirroring) owner.Regenerate();
        }
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        private readonly List<KeyValuePair<object, UIElement>> containers = new List<KeyValuePair<object, UIElement>>();
        private IEnumerable itemsSource;

        public ItemsControl()
        {
            Items = new ItemCollection(this);
        }

        public ItemCollection Items { get; }

        public Style ItemContainerStyle { get; set; }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                if (itemsSource is INotifyCollectionChanged oldSource) oldSource.CollectionChanged -= Source_CollectionChanged;
                itemsSource = value;
                if (value is INotifyCollectionChanged newSource) newSource.CollectionChanged += Source_CollectionChanged;
                Items.Mirror(value);
            }
        }

        protected virtual DependencyObject GetContainerForItemOverride()
        {
            return new ContentPresenter();
        }

        protected virtual bool IsItemItsOwnContainerOverride(object item)
        {
            return item is UIElement;
        }

        protected virtual void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            var container = element as FrameworkElement;
            if (container == null || container == item) return;
            // A ContentPresenter container gets only DataContext here, because this stub's
            // ContentPresenter has no Content; Silverlight's ItemsControl also sets a
            // ContentPresenter's Content to the item.
            container.DataContext = item;
            if (container is ContentControl contentControl) contentControl.Content = item;
            if (ItemContainerStyle != null && container.Style == null) container.Style = ItemContainerStyle;
        }

        internal override IEnumerable<UIElement> ContentChildren()
        {
            return containers.Select(c => c.Value);
        }

        /// <summary>Keeps the containers of items still present and makes new ones for the others.</summary>
        internal void Regenerate()
        {
            var old = new List<KeyValuePair<object, UIElement>>(containers);
            containers.Clear();
            foreach (object item in Items)
            {
                int reuse = old.FindIndex(c => ReferenceEquals(c.Key, item));
                if (reuse >= 0)
                {
                    containers.Add(old[reuse]);
                    old.RemoveAt(reuse);
                    continue;
                }
                UIElement container;
                if (IsItemItsOwnContainerOverride(item))
                {
                    container = (UIElement)item;
                }
                else
                {
                    container = (UIElement)GetContainerForItemOverride();
                    PrepareContainerForItemOverride(container, item);
                }
                containers.Add(new KeyValuePair<object, UIElement>(item, container));
                Adopt(container);
            }
            foreach (var gone in old) Release(gone.Value);
            OnItemsChanged();
        }

        internal virtual void OnItemsChanged()
        {
        }

        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Items.Mirror(itemsSource);
        }
    }

    public class ListBox : Selector
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListBoxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ListBoxItem;
        }
    }

    /// <summary>
    /// This ListBoxItem has no IsSelected, so a container does not show whether its item is the
    /// selected one; Silverlight's ListBoxItem has IsSelected, which follows the ListBox's
    /// selection.
    /// </summary>
    public class ListBoxItem : ContentControl
    {
    }

    public class ComboBox : Selector
    {
        /// <summary>
        /// IsDropDownOpen is a plain value in this stub: changing it raises no DropDownOpened or
        /// DropDownClosed, unlike Silverlight's ComboBox, which raises them when the drop-down
        /// opens or closes.
        /// </summary>
        public bool IsDropDownOpen { get; set; }
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>Setting SelectedIndex or SelectedItem (as a click on an item does) raises SelectionChanged.</summary>
    public abstract class Selector : ItemsControl
    {
        private object selectedItem;

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (value != null && !Items.Contains(value)) value = null;
                if (Equals(value, selectedItem)) return;
                object old = selectedItem;
                selectedItem = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(
                    old == null ? new object[0] : new[] { old }, value == null ? new object[0] : new[] { value }) { OriginalSource = this });
            }
        }

        public int SelectedIndex
        {
            get { return selectedItem == null ? -1 : Items.IndexOf(selectedItem); }
            set { SelectedItem = value >= 0 && value < Items.Count ? Items[value] : null; }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        internal override void OnItemsChanged()
        {
            if (selectedItem != null && !Items.Contains(selectedItem)) SelectedItem = null;
        }
    }
}
