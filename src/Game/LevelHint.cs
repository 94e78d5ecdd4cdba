/*
 * Holds a level hint's name, description, symbol style and locked flag, all fixed at construction
 * because each setter is private.
 */
namespace Game
{
    class LevelHint
    {
        public string Name { get; private set; }
        public string Description { get; private set; }
        public IntroPages.SymbolStyle Style { get; private set; }
        public bool IsLocked { get; private set; }

        public LevelHint(IntroPages.SymbolStyle style, string name, string description, bool isLocked = false)
        {
            Name = name;
            Description = description;
            Style = style;
            IsLocked = isLocked;
        }
    }
}
