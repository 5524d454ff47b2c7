// Stand-in for the WPF.MDI library: only the members this program calls.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;

namespace WPF.MDI
{
    /// <summary>
    /// Shows the MdiChild items of Children on a Canvas.
    /// </summary>
    public class MdiContainer : UserControl
    {
        private readonly Canvas canvas = new Canvas();

        public ObservableCollection<MdiChild> Children { get; } = new ObservableCollection<MdiChild>();

        public double ChildContainerWidth
        {
            get { return ActualWidth; }
        }

        public double ChildContainerHeight
        {
            get { return ActualHeight; }
        }

        public MdiContainer()
        {
            Content = canvas;
            Children.CollectionChanged += Children_CollectionChanged;
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (MdiChild child in e.OldItems)
                {
                    canvas.Children.Remove(child);
                    child.Container = null;
                }
            }
            if (e.NewItems != null)
            {
                foreach (MdiChild child in e.NewItems)
                {
                    child.Container = this;
                    canvas.Children.Add(child);
                }
            }
        }
    }
}
