// Stand-in for the WpfAnimatedGif library (animated GIF images in WPF), which the package
// registry here does not serve. The program only imports its namespace, so this file declares
// the namespace and nothing else.
namespace WpfAnimatedGif
{
}
