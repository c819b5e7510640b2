/*
 * Gives typed access to images embedded under the name ZenmeZa.Properties.Resources; one
 * ResourceManager, made on the first read and kept in a static field, serves every property after
 * that.
 */
using System.Drawing;
using System.Resources;

namespace ZenmeZa.Properties {
  /// <summary>
  /// The images of Properties/Resources.resx.
  /// </summary>
  internal class Resources {
    private static ResourceManager resourceMan;
    internal static ResourceManager ResourceManager {
      get {
        if (resourceMan == null) {
          resourceMan = new ResourceManager("ZenmeZa.Properties.Resources", typeof(Resources).Assembly);
        }
        return resourceMan;
      }
    }
    internal static Bitmap Favorites {
      get { return (Bitmap)ResourceManager.GetObject("Favorites"); }
    }
  }
}
