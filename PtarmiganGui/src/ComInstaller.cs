/*
 * Registers the assembly that contains this installer with COM during installation, and removes
 * that registration on uninstall. A failed call in either direction throws InstallException, so
 * the installer reports the error.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Configuration.Install;

namespace PtarmiganGui
{
    /// <summary>
    /// This class registers the DLLs as COM-callable.
    /// </summary>
    [RunInstaller(true)]
    [ComVisible(false)]
    public class ComInstaller : Installer
    {
        public override void Install(IDictionary stateSaver)
        {
            // The base installation runs first, so COM registration happens only if it does not
            // throw.
            base.Install(stateSaver);

            RegistrationServices rs = new RegistrationServices();
            // SetCodeBase records the assembly's file location, so COM clients can load it from
            // where it is installed.
            if (!rs.RegisterAssembly(this.GetType().Assembly,
                                     AssemblyRegistrationFlags.SetCodeBase))
            {
                throw new InstallException("Failed To Register for COM");
            }
        }

        /// Unregisters the assembly from COM
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);

            RegistrationServices rs = new RegistrationServices();

            if (!rs.UnregisterAssembly(this.GetType().Assembly))
            {
                throw new InstallException("Failed To Unregister for COM");
            }
        }
    }
}
