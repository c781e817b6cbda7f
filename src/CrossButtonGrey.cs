/*
 * Button subclass that overrides the default style key so WPF applies the theme style keyed to
 * CrossButtonGrey.
 */
namespace ElraRel
{
    using System.Windows;
    using System.Windows.Controls;

    public class CrossButtonGrey : Button
    {
        static CrossButtonGrey()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CrossButtonGrey), new FrameworkPropertyMetadata(typeof(CrossButtonGrey)));
        }
    }
}
