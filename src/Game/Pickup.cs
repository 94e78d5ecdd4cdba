/*
 * A collectible item: overlapping it shows the player's Down prompt unless they are crouching.
 * Collect marks it collected, and subclasses add their effects after calling the base.
 */
using App.Menus;

using Microsoft.Xna.Framework;


namespace Game
{
    internal class Pickup : Entity
    {
        private string itemName;

        public string ItemName
        {
            get
            {
                return itemName;
            }
            private set
            {
                itemName = value;
            }
        }
        
        public Pickup(int x, int y, string textureName, string name) : base(x, y)
        {
            ItemName = name;
            // Textures come from Textures/Items/, and the displayed name can differ from the
            // texture name.
            LoadTexture("Items/" + textureName);
        }

        public override bool HandleCollision(DungeonScreen state, Rectangle hitbox)
        {
            if (base.HandleCollision(state, hitbox))
            {
                if (!state.GetPlayer().IsCrouching())
                {
                    state.GetPlayer().ShowPrompt(Player.Prompt.Down);
                }

                // Overlap is still reported while the player is crouching; only the prompt is
                // skipped.
                return true;
            }

            return false;
        }

        public virtual void Collect(DungeonScreen state)
        {
            IsCollected = true;
        }
    }
}
