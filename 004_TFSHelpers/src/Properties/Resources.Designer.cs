using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Resources;
namespace TFSHelpers.Properties
{
	[DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(TFSHelpers.Properties.Resources.resourceMan, null))
				{
					ResourceManager resourceManager = new ResourceManager("TFSHelpers.Properties.Resources", typeof(TFSHelpers.Properties.Resources).Assembly);
					TFSHelpers.Properties.Resources.resourceMan = resourceManager;
				}
				return TFSHelpers.Properties.Resources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return TFSHelpers.Properties.Resources.resourceCulture;
			}
			set
			{
				TFSHelpers.Properties.Resources.resourceCulture = value;
			}
		}

		internal static Bitmap GoBtn
		{
			get
			{
				object @object = TFSHelpers.Properties.Resources.ResourceManager.GetObject("GoBtn", TFSHelpers.Properties.Resources.resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal Resources()
		{
		}
	}
}
