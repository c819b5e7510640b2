using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Resources;
namespace SolraRix.Properties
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
				if (object.ReferenceEquals(SolraRix.Properties.Resources.resourceMan, null))
				{
					SolraRix.Properties.Resources.resourceMan = new ResourceManager("SolraRix.Properties.Resources", typeof(SolraRix.Properties.Resources).Assembly);
				}
				return SolraRix.Properties.Resources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return SolraRix.Properties.Resources.resourceCulture;
			}
			set
			{
				SolraRix.Properties.Resources.resourceCulture = value;
			}
		}

		internal static Bitmap GoBtn
		{
			get
			{
				return (Bitmap)SolraRix.Properties.Resources.ResourceManager.GetObject("GoBtn", SolraRix.Properties.Resources.resourceCulture);
			}
		}

		internal Resources()
		{
		}
	}
}
