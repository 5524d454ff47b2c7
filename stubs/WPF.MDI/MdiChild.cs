// Stand-in for the WPF.MDI library: only the members this program calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace WPF.MDI
{
    /// <summary>
    /// A window inside an MdiContainer: a plain frame with a title bar and a close button, or no frame
    /// where NotMdiWindow is true.
    /// </summary>
    public class MdiChild : ContentControl
    {
        private static readonly ControlTemplate FrameTemplate = (ControlTemplate)XamlReader.Parse(
            "<ControlTemplate TargetType='ContentControl' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'" +
            " xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" +
            "<Border BorderBrush='SteelBlue' BorderThickness='1' Background='White'><DockPanel>" +
            "<DockPanel DockPanel.Dock='Top' Background='LightSteelBlue' Height='24'>" +
            "<Button x:Name='PART_Close' DockPanel.Dock='Right' Width='24' Content='×'/></DockPanel>" +
            "<ContentPresenter/></DockPanel></Border></ControlTemplate>");

        private bool notMdiWindow;

        internal MdiContainer Container { get; set; }

        public event RoutedEventHandler Closed;

        public bool IsModal { get; set; }

        public bool NotMdiWindow
        {
            get { return notMdiWindow; }
            set
            {
                notMdiWindow = value;
                if (value) ClearValue(TemplateProperty);
                else Template = FrameTemplate;
            }
        }

        public MdiChild()
        {
            Template = FrameTemplate;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Button close = GetTemplateChild("PART_Close") as Button;
            if (close != null) close.Click += (sender, e) => Close();
        }

        /// <summary>
        /// Takes the child out of its container and raises Closed.
        /// </summary>
        public void Close()
        {
            if (Container != null) Container.Children.Remove(this);
            if (Closed != null) Closed(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Centres the child in its container.
        /// </summary>
        public void AdjustPostion()
        {
            if (Container == null) return;
            Canvas.SetLeft(this, System.Math.Max(0, (Container.ActualWidth - ActualWidth) / 2));
            Canvas.SetTop(this, System.Math.Max(0, (Container.ActualHeight - ActualHeight) / 2));
        }
    }
}
