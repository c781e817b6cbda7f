/*
 * Button subclass that overrides the default style key so WPF applies the theme style keyed to
 * PlayButton.
 */
namespace ElraRel
{
    using System.Windows;
    using System.Windows.Controls;

    public class PlayButton : Button
    {
        static PlayButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PlayButton), new FrameworkPropertyMetadata(typeof(PlayButton)));
        }
    }
}
