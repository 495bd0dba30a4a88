// Stand-in for the drive and the host's parameters manager: the parameters are held in memory.
namespace ParametersManager.Architecture {
    /// <summary>
    /// Reads and writes a device's parameters and synchronises them with the device.
    /// </summary>
    public interface IParametersManagerPort {
        string GetParameterValue(string parameterId);

        bool SetParameterValue(string parameterId, string value);

        void SuspendSynchro();

        void RestoreSynchro();
    }
}

namespace DD.SysDev.Architecture {
    using ArchitectureLayer.Architecture;
    using ParametersManager.Architecture;

    /// <summary>
    /// A device of the host's architecture.
    /// </summary>
    public interface IDeviceBrick : IArchitectureElement {
        IParametersManagerPort ParametersManager { get; }
    }
}

namespace DD.SysDev.Device {
    using ArchitectureLayer.Architecture;
    using DD.SysDev.Architecture;
    using ParametersManager.Architecture;
    using System.Collections.Generic;

    /// <summary>
    /// The stand-in drive, its own parameters manager.
    /// </summary>
    public class DeviceBrick : IDeviceBrick, IParametersManagerPort {
        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        public DeviceBrick(Kernel kernel) {
            this.Kernel = kernel;
        }

        public Kernel Kernel { get; private set; }

        public IParametersManagerPort ParametersManager {
            get { return this; }
        }

        /// <summary>
        /// Set only by a test's own call: while offline, the drive takes no write.
        /// </summary>
        public bool Offline { get; set; }

        public bool SynchroSuspended { get; private set; }

        public string GetParameterValue(string parameterId) {
            return this.parameters[parameterId];
        }

        public bool SetParameterValue(string parameterId, string value) {
            if(this.Offline) {
                return false;
            }
            this.parameters[parameterId] = value;
            return true;
        }

        public void SuspendSynchro() {
            this.SynchroSuspended = true;
        }

        public void RestoreSynchro() {
            this.SynchroSuspended = false;
        }
    }
}
