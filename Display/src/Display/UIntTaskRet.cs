namespace Display
{
    /// <summary>
    /// Result of a monitor read task: whether the read worked, the value and, for the blue-light
    /// filter, the device maximum. Fields, since the reads write them through ref.
    /// </summary>
    public class UIntTaskRet
    {
        public bool IsSucceed;
        public uint RetValue;
        public uint MaxValue;
    }
}
