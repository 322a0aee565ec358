namespace GiftBox.Common.Hello
{
    /// <summary>
    /// Registry Value Type, according from 
    /// https://msdn.microsoft.com/en-us/library/microsoft.win32.registryvaluekind(v=VS.100).aspx
    /// </summary>
    public enum RegistryValueKind
    {
        None = -1,
        Unknown = 0,
        String = 1,
        ExpandString = 2,
        Binary = 3,
        DWord = 4,
        MultiString = 7,
        QWord = 11
    }
}
