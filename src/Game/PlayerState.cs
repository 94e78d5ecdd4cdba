using App.Menus;

namespace Game {
	partial class Player {
		/// <summary>
		/// One of Lara's moves: entered on a change of state, then updated every frame
		/// </summary>
		interface PlayerState {
			/// <summary>
			/// Runs once on switching into this state, before its first Update.
			/// </summary>
			void Enter(Player player);

			void Update(Player player, DungeonScreen level);
		}
	}
}
