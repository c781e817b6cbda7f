/*
 * Button subclass that overrides the default style key so WPF applies the theme style keyed to
 * ErrorCrossButton.
 */
namespace ElraRel
{
    using System.Windows;
    using System.Windows.Controls;

    public class ErrorCrossButton : Button
    {
       static ErrorCrossButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ErrorCrossButton), new FrameworkPropertyMetadata(typeof(ErrorCrossButton)));
        }
    }
}
