namespace Game
{
    class ControlHint
    {
        public string Name { get; private set; }
        public string Description { get; private set; }
        public SymbolSet.SymbolStyle Style { get; private set; }
        public bool IsLocked { get; private set; }

        public ControlHint(SymbolSet.SymbolStyle style, string name, string description, bool isLocked = false)
        {
            Name = name;
            Description = description;
            Style = style;
            IsLocked = isLocked;
        }
    }
}
