// Stands in for MMC 3.0's managed API (Microsoft.ManagementConsole.dll): the installer that
// registers a snap-in with the console.
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Microsoft.ManagementConsole
{
    /// <summary>
    /// Registers the snap-in of the derived installer's assembly (the class with
    /// <see cref="SnapInSettingsAttribute"/>) under SOFTWARE\Microsoft\MMC\SnapIns\FX:{guid} in
    /// LocalMachine, and removes it again.
    /// </summary>
    public class SnapInInstaller : Installer
    {
        private bool uninstalling;

        public override void Install(IDictionary stateSaver)
        {
            if (this.uninstalling)
            {
                this.Uninstall(stateSaver);
                return;
            }
            base.Install(stateSaver);
            Assembly assembly = this.GetType().Assembly;
            Type type = SnapInSettingsAttribute.Find(assembly);
            SnapInSettingsAttribute settings = type.GetCustomAttribute<SnapInSettingsAttribute>();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyName(settings)))
            {
                key.SetValue("NameString", settings.DisplayName);
                key.SetValue("Description", settings.Description);
                key.SetValue("Provider", settings.Vendor);
                key.SetValue("Type", type.AssemblyQualifiedName);
                key.SetValue("ApplicationBase", Path.GetDirectoryName(assembly.Location));
                key.CreateSubKey("Standalone").Close();
            }
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            Type type = SnapInSettingsAttribute.Find(this.GetType().Assembly);
            Registry.LocalMachine.DeleteSubKeyTree(KeyName(type.GetCustomAttribute<SnapInSettingsAttribute>()), false);
        }

        /// <summary>
        /// Mono's installutil answers /u with OnBeforeUninstall followed by Install, so Install
        /// then uninstalls.
        /// </summary>
        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            base.OnBeforeUninstall(savedState);
            this.uninstalling = true;
        }

        private static string KeyName(SnapInSettingsAttribute settings)
        {
            return @"SOFTWARE\Microsoft\MMC\SnapIns\FX:" + settings.guid;
        }
    }
}
