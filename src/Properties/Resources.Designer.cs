using System.Drawing;

namespace BELTENIA.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCode]
	[global::System.ComponentModel.LicenseProvider(typeof(global::App.Licensing.TrialLicenseProvider))]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager Manager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new global::System.Resources.ResourceManager("BELTENIA.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static Icon PanelClickedIcon => (Icon)Manager.GetObject(Config.StringTable.Get(4824), resourceCulture);

		internal static Icon PanelDefaultIcon => (Icon)Manager.GetObject(Config.StringTable.Get(4828), resourceCulture);

		internal static Bitmap WeiXinID => (Bitmap)Manager.GetObject(Config.StringTable.Get(4832), resourceCulture);

		static Resources()
		{
			global::System.ComponentModel.LicenseManager.Validate(typeof(Resources));
		}
	}
}
