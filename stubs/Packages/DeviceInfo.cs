// Stand-in for Plugin.DeviceInfo (Xam.Plugin.DeviceInfo): the stand-in phone answers as an emulator.
namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform { Unknown, Android }

    public interface IDeviceInfo
    {
        bool IsDevice { get; }
        string Manufacturer { get; }
        string Model { get; }
        Platform Platform { get; }
        string VersionNumber { get; }
        string AppVersion { get; }
    }
}

namespace Plugin.DeviceInfo
{
    using Plugin.DeviceInfo.Abstractions;

    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new EmulatorInfo();

        class EmulatorInfo : IDeviceInfo
        {
            /// <summary>
            /// These are fixed answers, unlike the real plugin, which reads them from the device it
            /// runs on.
            /// </summary>
            public bool IsDevice => false;
            public string Manufacturer => "Stand-in";
            public string Model => "Emulator";
            public Platform Platform => Platform.Android;
            public string VersionNumber => "10";
            public string AppVersion => typeof(EmulatorInfo).Assembly.GetName().Version.ToString();
        }
    }
}
