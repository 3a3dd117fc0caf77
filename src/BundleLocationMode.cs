/*
 * Names the asset bundle source: bundle server, local directory, or not yet initialized.
 */
namespace Dorrefen
{
    public enum BundleLocationMode
    {
        BUNDLE_SERVER,
        LOCAL_DIRECTORY,
        NOT_INITIALIZED
    }
}
