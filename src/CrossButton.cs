/*
 * Button subclass whose default style key points at its own type, so WPF picks the CrossButton
 * theme style.
 */
namespace ElraRel
{
    using System.Windows;
    using System.Windows.Controls;

    public class CrossButton : Button
    {
        static CrossButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CrossButton), new FrameworkPropertyMetadata(typeof(CrossButton)));
        }
    }
}
