using System.CodeDom.Compiler;
using System.Configuration;
using System.Runtime.CompilerServices;


namespace AbacusApp.Properties
{
	[CompilerGenerated]
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		public static Settings Default { get; } = (Settings)SettingsBase.Synchronized(new Settings());
	}
}
