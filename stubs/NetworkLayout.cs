// Stand-in for the larger program's NetworkLayout: the nodes a script reads from.
namespace NetworkLayout
{
    public enum DeviceType
    {
        LedDriver,
        MotorController
    }

    public enum FamilyType
    {
        Indoor,
        Outdoor
    }

    public class NetworkNode
    {
    }

    public class DeviceNode : NetworkNode
    {
        public DeviceType DeviceType { get; set; }
        public FamilyType FamilyType { get; set; }
    }
}
