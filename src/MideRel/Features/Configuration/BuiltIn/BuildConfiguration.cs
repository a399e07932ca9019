/*
 * A plain holder of settable build identity values, exposed as an IConfigurable so the
 * configuration system can supply it.
 */
using MideRel.Configuration.Interfaces;

namespace MideRel.Configuration.BuiltIn {
  public class BuildConfiguration : IConfigurable {
    public string ProductName { get; set; }

    public string BundleId { get; set; }

    public string CompanyName { get; set; }

    public string BundleVersion { get; set; }

    public int AndroidVersionCode { get; set; }

    public string AppleId { get; set; }
  }
}
