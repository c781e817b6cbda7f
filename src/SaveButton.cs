/*
 * Button subclass that overrides the default style key so WPF applies the theme style keyed to
 * SaveButton.
 */
namespace ElraRel
{
    using System.Windows;
    using System.Windows.Controls;

    public class SaveButton : Button
    {
        static SaveButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SaveButton), new FrameworkPropertyMetadata(typeof(SaveButton)));
        }
    }
}
