using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ZenraNor.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());

		public static Settings Default
		{
			get
			{
				return Settings.defaultInstance;
			}
		}

		[ApplicationScopedSetting, SpecialSetting(SpecialSetting.WebServiceUrl), DefaultSettingValue("http://203.0.113.10/NXTudioWebService/BriviZaStudioService.asmx"), DebuggerNonUserCode]
		public string ZenraNor_BriviZaStudioService_BriviZaStudioService
		{
			get
			{
				return (string)this["ZenraNor_BriviZaStudioService_BriviZaStudioService"];
			}
		}

		[DefaultSettingValue("http://203.0.113.10/CheckUpdateForAlririo/UpdateService.asmx"), ApplicationScopedSetting, SpecialSetting(SpecialSetting.WebServiceUrl), DebuggerNonUserCode]
		public string ObneVex_UpdateService_UpdateService
		{
			get
			{
				return (string)this["ObneVex_UpdateService_UpdateService"];
			}
		}
	}
}
