// Stand-in for the Autoupdater.NET library (namespace AutoUpdaterDotNET), which the package
// registry here does not serve. The program only imports its namespace, so this file declares
// the namespace and nothing else.
namespace AutoUpdaterDotNET
{
}
