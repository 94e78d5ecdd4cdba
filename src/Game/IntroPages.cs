/*
 * Collects the pages of an intro sequence in three parallel lists, so index i of Pictures,
 * Alignments and Texts describes the same page. The style and skip flag apply to the whole
 * sequence.
 */
using System.Collections.Generic;

namespace Game
{
    class IntroPages
    {
        public SymbolStyle Style { get; private set; }
        public List<int> Pictures { get; private set; }
        public List<Alignment> Alignments { get; private set; }
        public List<string> Texts { get; private set; }
        public bool IsSkippable { get; private set; }

        public IntroPages(SymbolStyle style, bool isSkippable = false)
        {
            Style = style;
            Pictures = new List<int>();
            Alignments = new List<Alignment>();
            Texts = new List<string>();
            IsSkippable = isSkippable;
        }

        /// <summary>
        /// Appending to all three lists in one call keeps their counts equal.
        /// </summary>
        public void AddPage(int picture, Alignment alignment, string text)
        {
            Pictures.Add(picture);
            Alignments.Add(alignment);
            Texts.Add(text);
        }

        public enum SymbolStyle
        {
            Hieroglyphs,
            Stripes,
            PlanetSymbols
        }
    }
}
