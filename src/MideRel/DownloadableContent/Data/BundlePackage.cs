namespace MideRel.DownloadableContent.Data
{
    /// <summary>
    /// A downloaded asset bundle whose assets the caller loads itself.
    /// </summary>
    public class BundlePackage : AbstractBundlePackage
    {
    }
}
