using System.Collections.Generic;

namespace Game
{
    class SymbolSet
    {
        public SymbolStyle Style { get; private set; }
        public List<int> Codes { get; private set; }
        public List<Alignment> Items { get; private set; }
        public List<string> Labels { get; private set; }
        public bool IsShuffled { get; private set; }

        public SymbolSet(SymbolStyle style, bool isShuffled = false)
        {
            Style = style;
            Codes = new List<int>();
            Items = new List<Alignment>();
            Labels = new List<string>();
            IsShuffled = isShuffled;
        }

        public void AddPage(int code, Alignment item, string label)
        {
            Codes.Add(code);
            Items.Add(item);
            Labels.Add(label);
        }

        public enum SymbolStyle
        {
            Hieroglyphs,
            Stripes,
            PlanetSymbols
        }
    }
}
