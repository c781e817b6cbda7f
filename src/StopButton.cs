/*
 * Button subclass that overrides the default style key so WPF applies the theme style keyed to
 * StopButton.
 */
namespace ElraRel
{
    using System.Windows;
    using System.Windows.Controls;

    public class StopButton : Button
    {
        static StopButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StopButton), new FrameworkPropertyMetadata(typeof(StopButton)));
        }
    }
}
