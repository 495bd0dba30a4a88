namespace Nano3Protection {
    using DD.SysDev.Device;
    using ParametersManager.Architecture;
    using System;

    /// <summary>
    /// Reads and writes the drive's protection password through its parameters manager.
    /// </summary>
    public class Nano3ProtectionManager {
        private const string PASSWORD_PARAMETER_ID = "ProtectionPassword";
        private readonly IParametersManagerPort parametersManager;

        public Nano3ProtectionManager(DeviceBrick deviceBrick) {
            this.parametersManager = deviceBrick.ParametersManager;
        }

        public void SuspendParameterSynchro() {
            this.parametersManager.SuspendSynchro();
        }

        public void RestoreParameterSynchro() {
            this.parametersManager.RestoreSynchro();
        }

        public ushort ReadPassword() {
            return Convert.ToUInt16(this.parametersManager.GetParameterValue(PASSWORD_PARAMETER_ID));
        }

        /// <summary>
        /// True when the drive took the password.
        /// </summary>
        public bool WritePassword(string password) {
            return this.parametersManager.SetParameterValue(PASSWORD_PARAMETER_ID, password);
        }
    }
}
