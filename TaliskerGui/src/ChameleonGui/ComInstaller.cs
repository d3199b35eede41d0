/*
 * Registers the containing assembly with COM when an installer run installs it and removes that
 * registration on uninstall, raising an InstallException whenever either call reports failure.
 */
namespace ChameleonGui {
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Configuration.Install;

    /// <summary>
    /// RunInstaller(true) lets installer tools such as InstallUtil find and run this class.
    /// </summary>
    [RunInstaller(true)]
    [ComVisible(false)]
    public class ComInstaller : Installer {
        public override void Install(System.Collections.IDictionary stateSaver) {
            base.Install(stateSaver);
            RegistrationServices rs = new RegistrationServices();
            // SetCodeBase records the assembly's file location in the registry, so COM clients can
            // load it from there rather than the global assembly cache.
            bool bRegistered = rs.RegisterAssembly(this.GetType().Assembly, AssemblyRegistrationFlags.SetCodeBase);
            if (bRegistered == false) {
                throw new InstallException("Failed To Register for COM");
            }
        }

        public override void Uninstall(System.Collections.IDictionary savedState) {
            base.Uninstall(savedState);
            RegistrationServices rs = new RegistrationServices();
            bool bRegistered = rs.UnregisterAssembly(this.GetType().Assembly);
            if (bRegistered == false) {
                throw new InstallException("Failed To Unregister for COM");
            }
        }
    }
}
