namespace Example {
    using ArchitectureLayer.Architecture;
    using DD.SysDev.Device;
    using Nano3Protection;
    using System;

    /// <summary>
    /// Plays the host: runs the function service on a stand-in drive whose password is the first
    /// argument, then prints the drive's password.
    /// </summary>
    public static class Program {
        [STAThread]
        public static void Main(string[] args) {
            DeviceBrick drive = new DeviceBrick(new Kernel());
            Nano3ProtectionManager protectionManager = new Nano3ProtectionManager(drive);
            protectionManager.WritePassword(args[0]);
            new Nano3ProtectionRemovePassword(drive).Execute();
            Console.WriteLine(protectionManager.ReadPassword());
        }
    }
}
