using System.Configuration;
namespace My
{
    #pragma warning disable 109

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0"), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    internal sealed class MySettings : System.Configuration.ApplicationSettingsBase 
    {
        private static MySettings defaultInstance =
                ((MySettings)(System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings())));

        [System.Diagnostics.DebuggerNonUserCode()]
        public MySettings() 
        {
        }

        public static MySettings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}
