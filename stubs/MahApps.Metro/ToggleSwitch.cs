// Stand-in for MahApps.Metro's ToggleSwitch (the package is not served here): a toggle button that is on while
// it is checked and raises Toggled whenever it turns on or off.
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class ToggleSwitch : ToggleButton
    {
        public static readonly RoutedEvent ToggledEvent =
            EventManager.RegisterRoutedEvent(nameof(Toggled), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToggleSwitch));

        public event RoutedEventHandler Toggled
        {
            add { AddHandler(ToggledEvent, value); }
            remove { RemoveHandler(ToggledEvent, value); }
        }

        public bool IsOn => IsChecked == true;

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            RaiseEvent(new RoutedEventArgs(ToggledEvent, this));
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            RaiseEvent(new RoutedEventArgs(ToggledEvent, this));
        }
    }
}
