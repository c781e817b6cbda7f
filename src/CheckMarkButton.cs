/*
 * Button subclass that overrides the default style key so WPF applies the theme style keyed to
 * CheckMarkButton.
 */
namespace ElraRel
{
    using System.Windows;
    using System.Windows.Controls;

    public class CheckMarkButton : Button
    {
        static CheckMarkButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckMarkButton), new FrameworkPropertyMetadata(typeof(CheckMarkButton)));
        }
    }
}
