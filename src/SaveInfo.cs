namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// One change of a save: the path of the changed property, the kind of change and the value before it.
    /// </summary>
    public class SaveInfo
    {
        public SaveInfo(string path, EnumSaveState state, object prevValue)
        {
            Path = path;
            State = state;
            PrevValue = prevValue;
        }

        public string Path { get; private set; }
        public EnumSaveState State { get; private set; }
        public object PrevValue { get; private set; }
    }
}
