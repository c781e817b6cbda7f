// Stand-in for the outside AutoUpdater library, which is not to be had here. FilePreviewWindow
// only declares an unused field of type AutoUpdater, so the class is empty.
namespace AutoUpdater
{
    public class AutoUpdater
    {
    }
}
