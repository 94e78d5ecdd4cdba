/*
 * Runs the player character as a state machine driven once per update. The constructor builds one
 * object per state, and each state's constructor loads its sprites into the player's animation
 * fields; ChangeState calls the new state's Enter and then makes it current. Update runs the
 * current state, then entity contact while alive, the invincibility timer, the switch to death at
 * zero health and the room-edge checks. All states work on the same player fields (animation,
 * texture, position, Crouch, DirectionView) and move the player on a grid of 64-pixel columns and
 * 128-pixel rows.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using App.Menus;

namespace Game {
	partial class Player: Entity {
		public enum Prompt {
			None,
			Action,
			Down,
		}


		public enum Facing {
			Left,
			Right,
		}


		/// <summary>
		/// Each state object is built once and reused, so its own fields persist between entries
		/// and its Enter must reset them.
		/// </summary>
		PlayerState idle, turn, run, fall, climb, jumpUp, jump, crouch, shoot, step, ride, shimmy, death;
		/// <summary>
		/// Horizontal pixels moved per update when running or shimmying. RideState declares its own
		/// speed field, which hides this one inside that class.
		/// </summary>
		const int speed = 8;

		Prompt CurrentPrompt {
			get;
			set;
		}

		Facing DirectionView {
			get;
			set;
		}

		bool Crouch {
			get;
			set;
		}

		public Prompt GetPrompt() {
			return CurrentPrompt;
		}

		public Facing GetFacing() {
			return DirectionView;
		}

		public bool IsCrouching() {
			return Crouch;
		}

		public bool IsIdle() {
			return state == idle;
		}

		public bool IsAirborne() {
			// Climbing counts as airborne whenever it is a downward climb or a drop is in
			// progress, since IsFallingOff is true when up is false or fall is above zero.
			return state == fall || state == jump || (state == climb && (climb as ClimbState).IsFallingOff);
		}

		public bool IsRunning() {
			return state == run;
		}

		private PlayerState state;
		
		Percentage health;

		Percentage Health {
			get {
				return health;
			}
			
			set {
				health = value;
			}
		}

		public Percentage GetHealth() {
			return Health;
		}

		bool invincible = false;
		IntervalTimer timerInvincible;

		public bool IsInvincible() {
			// Reports the timer, not the invincible flag. DeathState sets the flag and stops the
			// timer every update, so a dead player ignores damage but is not drawn tinted.
			return timerInvincible.IsRunning();
		}
		
		public int GetScrollOffset() {
			// Takes the offset inside a 64-pixel column, measured from 32 pixels ahead, then
			// shifts 20 toward the facing. Example: X 100 gives 132 % 64 = 4, so 24 facing right
			// or -16 facing left.
			int i = (int)(position.X + 32) % 64;
			return i + (DirectionView == Facing.Left ? -20 : 20);
		}

		public Rectangle GetFeetBounds() {
			// The rectangle is 16 wide and half the hitbox tall, so 40 pixels standing (81 / 2)
			// and 23 crouching (46 / 2).
			return new Rectangle((int)(position.X + Origin.X), (int)position.Y + hitbox.Y, 16, hitbox.Height / 2);
		}

		/// <summary>
		/// Set by DeathState once its timer stops; IsGameOver reports it.
		/// </summary>
		bool menuOnDelay = false;

		public bool IsGameOver() {
			return menuOnDelay;
		}

		AnimatedSprite animation;

		AnimatedSprite animIdleLeft, animIdleRight;
		AnimatedSprite animTurnLeft, animTurnRight;
		AnimatedSprite animRunLeft, animRunRight;
		AnimatedSprite animShootLeft, animShootRight;
		AnimatedSprite animStepLeft, animStepRight;
		
		AnimatedSprite animCrouchDownLeft, animCrouchDownRight;
		AnimatedSprite animCrouchIdleLeft, animCrouchIdleRight;
		AnimatedSprite animCrouchTurnLeft, animCrouchTurnRight;
		AnimatedSprite animCrouchRollLeft, animCrouchRollRight;
		AnimatedSprite animCrouchShootLeft, animCrouchShootRight;

		AnimatedSprite animFallLeft, animFallRight;
		AnimatedSprite animClimbLeft, animClimbRight;
		AnimatedSprite animJumpLeft, animJumpRight;
		AnimatedSprite animElevator;
		AnimatedSprite animShimmyStop, animShimmyLeft, animShimmyRight;
		AnimatedSprite animDeath;
		
		/// <summary>
		/// States are built before ChangeState(idle) because their constructors fill the sprite
		/// fields that every Enter reads. ClimbState is built before JumpUpState, whose Enter uses
		/// the climb sprites and whose constructor loads none. CrouchDownOff then sets the standing
		/// hitbox.
		/// </summary>
		public Player() : base(0, 0) {
			idle = new IdleState(this);
			turn = new TurnState(this);
			run = new RunState(this);
			fall = new FallState(this);
			climb = new ClimbState(this);
			jumpUp = new JumpUpState();
			jump = new JumpState(this);
			crouch = new CrouchState(this);
			shoot = new ShootState(this);
			step = new StepState(this);
			ride = new RideState(this);
			shimmy = new ShimmyState(this);
			death = new DeathState(this);
			
			Health = 100;

			ChangeState(idle);
			CenterOrigin();
			CrouchDownOff();

			// The timer runs for Program.FPS / 3 updates with InvincibleOff as its callback. It is
			// stopped at once, so the player starts able to take damage.
			timerInvincible = new IntervalTimer(Program.FPS / 3, InvincibleOff);
			timerInvincible.Stop();
		}
		
		void InvincibleOff() {
			invincible = false;
			timerInvincible.Stop();
		}
		
		void CrouchDownOn() {
			Crouch = true;
			// The crouching box starts at y 67 with height 46, so its bottom is at 113; the
			// standing box below starts at 30 with height 81 and ends at 111.
			hitbox = new Rectangle(36, 67, 32, 46);
		}

		void CrouchDownOff() {
			Crouch = false;
			hitbox = new Rectangle(36, 30, 32, 81);
		}
		
		/// <summary>
		/// CrouchState.Enter calls this, so one state both crouches down and stands back up,
		/// depending on the current flag.
		/// </summary>
		void CrouchToggle() {
			if (Crouch) {
				CrouchDownOff();
			} else {
				CrouchDownOn();
			}
		}

		public void ShowPrompt(Prompt prompt) {
			CurrentPrompt = prompt;
		}

		public void SetHealth(int number) {
			Health = number;
		}
		
		/// <summary>
		/// Damage is ignored while the flag is set. Otherwise health drops and the timer starts,
		/// and InvincibleOff clears the flag when the timer calls it; with an FPS of 60 that is a
		/// 20-update grace period.
		/// </summary>
		public void TakeDamage(int number) {
			if (!invincible) {
				Health = (int)Health - number;
				invincible = true;
				timerInvincible.Start();
			}
		}
		
		public void Heal(int number) {
			Health = (int)Health + number;
		}

		/// <summary>
		/// Enter runs while state still holds the previous state. JumpState.Enter relies on this to
		/// tell a running jump, and FaceRight passes the current state to re-run its Enter.
		/// </summary>
		void ChangeState(PlayerState newState) {
			newState.Enter(this);
			state = newState;
		}

		/// <summary>
		/// Returns true only if a pickup overlaps the world hitbox, after showing its name on the
		/// HUD and collecting it.
		/// </summary>
		bool DoAction(DungeonScreen level) {
			Pickup pickup = level.GetCurrentRoom().FindEntityAt(level, WorldHitbox());
			if (pickup != null) {
				level.GetHud().ShowMessage(pickup.ItemName);
				pickup.Collect(level);
				return true;
			}
			return false;
		}

		void ResetPosition() {
			// Snaps X down to a multiple of 64, then moves 12 toward the facing. Callers usually
			// add 32 first so this rounds to the nearest column: X 150 becomes 182, then 128, then
			// 140 facing right or 116 facing left.
			position.X = (int)position.X / 64 * 64;
			if (DirectionView == Facing.Left) {
				position.X -= 12;
			} else {
				position.X += 12;
			}
		}

		void ResetPositionClimb() {
			// Snaps Y down to the top of its 128-pixel row; Y 250 becomes 128.
			position.Y = (int)position.Y / 128 * 128;
		}

		/// <summary>
		/// Starts a fall when the tile at the player's position is not blocked. FallState calls
		/// this at a row edge over an open tile and re-enters itself, which pushes Y 16 past the
		/// edge so the drop continues.
		/// </summary>
		void CheckFall(DungeonScreen level) {
			if (!level.GetCurrentRoom().IsBlocked(TilePosition())) {
				ChangeState(fall);
			}
		}

		/// <summary>
		/// On a wall hit, a solid wall snaps the player to the nearest column, and any other wall
		/// restores the position from before the move. In both cases the player goes idle and may
		/// start falling. It returns true so the caller stops its update, and returns false without
		/// changes when nothing is hit.
		/// </summary>
		bool AdjustPosition(DungeonScreen level, Vector2 oldPosition) {
			if (level.GetCurrentRoom().CollidesWithWall(WorldHitbox())) {
				if (level.GetCurrentRoom().CollidesWithSolid(WorldHitbox())) {
					position.X += 32;
					ResetPosition();
				} else {
					position = oldPosition;
				}
				ChangeState(idle);
				CheckFall(level);
				return true;
			}
			return false;
		}

		/// <summary>
		/// ChangeState comes first because RideState.Enter only sets the sprite. The speed is set
		/// after it, using MovingPlatform.Speed as the per-update step.
		/// </summary>
		public void BeginAscend() {
			ChangeState(ride);
			(ride as RideState).MoveUp();
		}

		public void BeginDescend() {
			ChangeState(ride);
			(ride as RideState).MoveDown();
		}

		public void HaltElevator() {
			ChangeState(ride);
			(ride as RideState).Halt();
		}

		public void SettleOnGround() {
			// Goes idle and snaps Y to the top of the current row.
			ChangeState(idle);
			ResetPositionClimb();
		}

		public override void Update(DungeonScreen level) {
			// The prompt is cleared at the start of each update, so it lasts only while something
			// sets it again during that update.
			ShowPrompt(Prompt.None);
			
			state?.Update(this, level);

			// Entity contact is checked only while health is above zero.
			if ((int)Health > 0) {
				level.GetCurrentRoom().CollidesWithEntity(level, WorldHitbox());
			}
			
			timerInvincible.Update();

			// Death starts when health is exactly zero. The state != death test stops
			// DeathState.Enter from rerunning each update.
			if ((int)Health == 0 && state != death) {
				ChangeState(death);
			}

			// Only one room change happens per update because of the else-if chain. Vertical edges
			// win over horizontal ones, and the horizontal limits are measured against the sprite
			// origin.
			if (position.Y <= 0) {
				level.MoveUp();
			} else if (position.Y > 488) {
				level.MoveDown();
			} else if (position.X <= 64 - Origin.X) {
				level.MoveLeft();
			} else if (position.X >= 640 - Origin.X) {
				level.MoveRight();
			}
		}
		
		/// <summary>
		/// Re-enters the current state so its Enter picks the right-facing sprite.
		/// </summary>
		public void FaceRight() {
			DirectionView = Facing.Right;
			ChangeState(state);
		}

		public void PlaceAt(int positionX, int positionY) {
			// Converts tile coordinates to pixels: column 3, row 2 gives (210, 256).
			position = new Vector2(positionX * 64 + 18, positionY * 128);
		}

		public void SetX(int x) {
			position.X = x;
		}

		public void SetY(int y) {
			position.Y = y;
		}

		/// <summary>
		/// The caller must already have begun the batch, because it is ended here. While
		/// invincible, the sprite is drawn in a white-tinted batch, and afterwards the batch is
		/// restarted as immediate with point-clamp sampling.
		/// </summary>
		public override void Draw(SpriteBatch sb) {
			if (IsInvincible()) {
				sb.End();
				ShaderEffects.BeginWhiteTint(sb);
			}
			
			SpriteBatchExtensions.DrawTexture(sb, texture, position + new Vector2(-12, Level.RenderY), SpriteEffects.None, null, null, 1f, 0f);

			if (IsInvincible()) {
				sb.End();
				sb.Begin(SpriteSortMode.Immediate, null, SamplerState.PointClamp);
			}
		}

		class IdleState: PlayerState {
			public IdleState(Player player) {
				player.animIdleLeft  = new AnimatedSprite("Textures/Player/Idle/Left",   1, 1, 1, false);
				player.animIdleRight = new AnimatedSprite("Textures/Player/Idle/Right",  1, 1, 1, false);

				player.animCrouchIdleLeft  = new AnimatedSprite("Textures/Player/Crouch/Idle/Left",   1, 1, 1, false);
				player.animCrouchIdleRight = new AnimatedSprite("Textures/Player/Crouch/Idle/Right",  1, 1, 1, false);
			}

			public void Enter(Player player) {
				player.animation = player.Crouch ? (player.DirectionView == Facing.Left ? player.animCrouchIdleLeft : player.animCrouchIdleRight) : (player.DirectionView == Facing.Left ? player.animIdleLeft : player.animIdleRight);

				player.texture = player.animation.GetFrame(0);
			}
			
			public void Update(Player player, DungeonScreen level) {
				// Horizontal input wins first: it turns the player if they face the other way and
				// runs otherwise. Without it, the checks go in order: climbing down, toggling
				// crouch, shooting, and then (only when standing) shimmying, climbing up or
				// jumping up, jumping and stepping.
				if (Input.IsHeld(Game.PlayerAction.Left) || Input.IsHeld(Game.PlayerAction.Right) || Input.IsHeld(Game.PlayerAction.Down) || Input.IsHeld(Game.PlayerAction.Up) || Input.IsHeld(Game.PlayerAction.Jump) || Input.IsHeld(Game.PlayerAction.Step) || Input.IsHeld(Game.PlayerAction.Shoot)) {
					if (Input.IsHeld(Game.PlayerAction.Left)) {
						if (player.DirectionView == Facing.Right) {
							player.ChangeState(player.turn);
						} else {
							player.ChangeState(player.run);
						}
					} else if (Input.IsHeld(Game.PlayerAction.Right)) {
						if (player.DirectionView == Facing.Left) {
							player.ChangeState(player.turn);
						} else {
							player.ChangeState(player.run);
						}
					} else {
						// The climb-down branch returns early and skips the CheckFall at the end
						// of this method.
						if (!player.Crouch && Input.IsHeld(Game.PlayerAction.Down) && level.GetCurrentRoom().HasGroundAhead(player)) {
							(player.climb as ClimbState).SetClimbingDown();
							player.ChangeState(player.climb);
							return;
						} else if ((!player.Crouch && Input.IsHeld(Game.PlayerAction.Down)) || (player.Crouch && Input.IsHeld(Game.PlayerAction.Up) && level.GetCurrentRoom().IsNotHalfWall(player.TilePosition()))) {
							player.ChangeState(player.crouch);
						} else if (Input.WasPressed(Game.PlayerAction.Shoot)) {
							player.ChangeState(player.shoot);
						} else if (!player.Crouch) {
							// Up over a gap starts a shimmy. Up with open space above climbs when
							// CanStepUp allows it, and otherwise does a jump up that drops back
							// down.
							if (Input.WasPressed(Game.PlayerAction.Up) && level.GetCurrentRoom().IsGap(player.TilePosition())) {
								player.ChangeState(player.shimmy);
							} else if (Input.WasPressed(Game.PlayerAction.Up) && level.GetCurrentRoom().HasOpenAbove(player.TilePosition())) {
								if (level.GetCurrentRoom().CanStepUp(player)) {
									(player.climb as ClimbState).SetClimbingUp();
									player.ChangeState(player.climb);
								} else {
									player.ChangeState(player.jumpUp);
								}
							} else if (Input.IsHeld(Game.PlayerAction.Jump)) {
								player.ChangeState(player.jump);
							} else if (Input.IsHeld(Game.PlayerAction.Step)) {
								player.ChangeState(player.step);
							}
						}
					}
				}
				
				// Every idle update redraws frame 0 of whichever idle sprite Enter or TurnState
				// chose.
				player.texture = player.animation.GetFrame(0);
				player.CheckFall(level);
			}
		}

		class ClimbState: PlayerState {
			public ClimbState(Player player) {
				player.animClimbLeft = new AnimatedSprite("Textures/Player/Climb/Left", 6, 3, 0.5f, false);
				// Both sprites load the same texture path and differ only in the last argument.
				player.animClimbRight = new AnimatedSprite("Textures/Player/Climb/Left", 6, 3, 0.5f, true);
			}

			/// <summary>
			/// Toggled every update, so the position steps apply on alternate updates only.
			/// </summary>
			bool frameSkip;
			
			bool up;
			public bool IsFallingOff {
				get {
					return fall > 0 || !up;
				}
			}

			/// <summary>
			/// Pixels left to drop during a downward climb off a ledge, counted down by 16.
			/// </summary>
			int fall;

			public void Enter(Player player) {
				frameSkip = false;
				fall = 0;

				player.animation = player.DirectionView == Facing.Left ? player.animClimbLeft : player.animClimbRight;
				
				// Going up starts at the first frame in the snapped column. Going down shifts 33
				// pixels against the facing and 3 up, then starts on the last frame so Rewind
				// plays the climb backwards.
				if (up) {
					player.position.X += 32;
					player.ResetPosition();
					player.animation.Reset();
				} else {
					player.position.X += 32;
					player.ResetPosition();
					player.position.X -= player.DirectionView == Facing.Left ? -33 : 33;
					player.position.Y -= 3;

					player.animation.SetToLastFrame();
				}
				
				player.texture = player.animation.GetCurrentFrame();
			}
			
			public void SetClimbingUp() {
				up = true;
			}
			
			public void SetClimbingDown() {
				up = false;
			}

			public void Update(Player player, DungeonScreen level) {
				player.texture = player.animation.GetCurrentFrame();

				if (up) {
					player.animation.Advance();

					if (!frameSkip) {
						// Each frame index lifts the player by a fixed amount, 95 pixels in total
						// from indices 6 to 14 plus a 31-pixel step forward at 12; index 15 sets Y
						// to 3 above the row top. An offset applies only if the update that
						// reaches its index is not a skipped one.
						if (player.animation.CurrentIndex() == 6) {
							player.position.Y -= 23;
						} else if (player.animation.CurrentIndex() == 7) {
							player.position.Y -= 16;
						} else if (player.animation.CurrentIndex() == 8) {
							player.position.Y -= 3;
						} else if (player.animation.CurrentIndex() == 9) {
							player.position.Y -= 10;
						} else if (player.animation.CurrentIndex() == 10) {
							player.position.Y -= 14;
						} else if (player.animation.CurrentIndex() == 11) {
							player.position.Y -= 1;
						} else if (player.animation.CurrentIndex() == 12) {
							player.position.X += player.DirectionView == Facing.Left ? -31 : 31;
							player.position.Y -= 13;
						} else if (player.animation.CurrentIndex() == 13) {
							player.position.Y -= 9;
						} else if (player.animation.CurrentIndex() == 14) {
							player.position.Y -= 6;
						} else if (player.animation.CurrentIndex() == 15) {
							player.position.Y = (int)player.position.Y / 128 * 128 - 3;
						}
					}

					// When the animation wraps, the player moves 1 pixel forward and 3 down, snaps
					// to the row and goes idle.
					if (player.animation.IsAtStart()) {
						player.position.X += player.DirectionView == Facing.Left ? -1 : 1;
						player.position.Y += 3;

						player.ResetPositionClimb();
						
						player.ChangeState(player.idle);
					}
				} else {
					// While a drop is pending, the player falls 16 pixels per update and the
					// animation waits; a 128-pixel drop takes 8 updates.
					if (fall > 0) {
						player.position.Y += 16;
						fall -= 16;
						return;
					}

					// At index 6, an unblocked tile below starts a one-row drop. Any exception
					// from the lookup is swallowed and the descent carries on.
					if (player.animation.CurrentIndex() == 6) {
						try {
							if (!level.GetCurrentRoom().IsBlocked(player.TilePosition() + new Point(0, 1))) {
								fall = 128;
								return;
							}
						} catch {
						}
					}
					
					// The downward climb steps back through the frames. Its offsets mirror the
					// upward ones one index lower and add 36 at index 14, 131 pixels in all.
					player.animation.Rewind();

					if (!frameSkip) {
						if (player.animation.CurrentIndex() == 5) {
							player.position.Y += 23;
						} else if (player.animation.CurrentIndex() == 6) {
							player.position.Y += 16;
						} else if (player.animation.CurrentIndex() == 7) {
							player.position.Y += 3;
						} else if (player.animation.CurrentIndex() == 8) {
							player.position.Y += 10;
						} else if (player.animation.CurrentIndex() == 9) {
							player.position.Y += 14;
						} else if (player.animation.CurrentIndex() == 10) {
							player.position.Y += 1;
						} else if (player.animation.CurrentIndex() == 11) {
							player.position.X -= player.DirectionView == Facing.Left ? -31 : 31;
							player.position.Y += 13;
						} else if (player.animation.CurrentIndex() == 12) {
							player.position.Y += 9;
						} else if (player.animation.CurrentIndex() == 13) {
							player.position.Y += 6;
						} else if (player.animation.CurrentIndex() == 14) {
							player.position.Y += 36;
						}
					}

					// At the first frame, the player moves 6 down and snaps to both row and column
					// before going idle.
					if (player.animation.IsAtStart()) {
						player.position.Y += 6;

						player.ResetPositionClimb();
						
						player.position.X += 32;
						player.ResetPosition();
						
						player.ChangeState(player.idle);
					}
				}

				frameSkip = !frameSkip;
			}
		}

		class CrouchState: PlayerState {
			public CrouchState(Player player) {
				player.animCrouchDownLeft  = new AnimatedSprite("Textures/Player/Crouch/Down/Left",  1, 1, 0.5f, false);
				player.animCrouchDownRight = new AnimatedSprite("Textures/Player/Crouch/Down/Right", 1, 1, 0.5f, false);
			}

			/// <summary>
			/// Zero until a pickup is collected, then counts the updates spent holding the crouch
			/// pose.
			/// </summary>
			int pickedUp;

			public void Enter(Player player) {
				player.animation = player.DirectionView == Facing.Left ? player.animCrouchDownLeft : player.animCrouchDownRight;
				player.animation.Reset();

				player.CrouchToggle();

				pickedUp = 0;
			}

			public void Update(Player player, DungeonScreen level) {
				// After a pickup, the counter goes 1, 2, 3 over two more updates; at 3, Enter runs
				// again, toggling the crouch back to standing and resetting the counter.
				if (pickedUp > 0) {
					pickedUp++;
					if (pickedUp == 3) {
						Enter(player);
					}
					return;
				}

				player.texture = player.animation.GetCurrentFrame();
				player.animation.Advance();

				if (player.animation.IsAtStart()) {
					// A pickup is tried only when the toggle left the player crouching, so
					// standing up never collects.
					if (player.Crouch && player.DoAction(level)) {
						player.texture = player.DirectionView == Facing.Left ? player.animCrouchIdleLeft.GetCurrentFrame() : player.animCrouchIdleRight.GetCurrentFrame();
						pickedUp++;
						return;
					}

					player.ChangeState(player.idle);
				}
			}
		}

		class DeathState: PlayerState {
			
			IntervalTimer timer;
			public DeathState(Player player) {
				player.animDeath  = new AnimatedSprite("Textures/Player/Death",  5, 1, 0.5f, false);

				// The timer runs for Program.FPS updates and has no callback; Update checks
				// whether it is still running.
				timer = new IntervalTimer(Program.FPS, null);
			}

			public void Enter(Player player) {
				player.CrouchDownOff();
				player.ResetPositionClimb();
				// The flag blocks TakeDamage for the rest of the death.
				player.invincible = true;
				player.animation = player.animDeath;
				player.animation.Reset();
				player.texture = player.animation.GetCurrentFrame();
				// Advancing once here moves the animation off its start, which Update uses to play
				// it exactly once.
				player.animation.Advance();
				timer.Start();
			}

			public void Update(Player player, DungeonScreen level) {
				player.timerInvincible.Stop();
				timer.Update();
				if (!timer.IsRunning()) {
					player.menuOnDelay = true;
				}

				// After the wrap, IsAtStart stays true, so the last frame set here stays on
				// screen.
				if (!player.animation.IsAtStart()) {
					player.texture = player.animation.GetCurrentFrame();
					player.animation.Advance();

					if (player.animation.IsAtStart()) {
						player.texture = player.animation.GetFrame(player.animation.FrameCount - 1);
					}
				}
			}
		}

		class FallState: PlayerState {
			public FallState(Player player) {
				player.animFallLeft  = new AnimatedSprite("Textures/Player/Fall/Right", 7, 1, 0.5f, true);
				// Both sprites load the same texture path and differ only in the last argument.
				player.animFallRight = new AnimatedSprite("Textures/Player/Fall/Right", 7, 1, 0.5f, false);
			}

			public void Enter(Player player) {
				player.CrouchDownOff();
				// The 16-pixel drop moves Y off the row edge, so Update keeps stepping down until
				// the next multiple of 128.
				player.position.Y += 16;

				player.position.X += 32;
				player.ResetPosition();

				// The player is shifted 24 pixels against the facing. Example: X 140 facing right
				// becomes 172, snaps to 140, then ends at 116.
				if (player.DirectionView == Facing.Left) {
					player.animation = player.animFallLeft;
					player.position.X += 24;
				} else {
					player.animation = player.animFallRight;
					player.position.X -= 24;
				}

				player.animation.Reset();
			}

			public void Update(Player player, DungeonScreen level) {
				player.texture = player.animation.GetCurrentFrame();

				// Falling moves in 16-pixel steps, so Y reaches a row edge only if it started a
				// multiple of 16 away from one.
				if (player.position.Y % 128 != 0) {
					player.position.Y += 16;
				}

				if (player.position.Y % 128 == 0) {
					// On solid ground, the landing animation plays through once before the player
					// goes idle; over an open tile, CheckFall restarts the fall.
					if (level.GetCurrentRoom().IsBlocked(player.TilePosition())) {
						player.animation.Advance();

						if (player.animation.IsAtStart()) {
							player.ChangeState(player.idle);
						}
					} else {
						player.CheckFall(level);
					}
				}
			}
		}

		class JumpState: PlayerState {
			public JumpState(Player player) {
				player.animJumpLeft  = new AnimatedSprite("Textures/Player/Jump/Right", 3, 3, 0.5f, true);
				player.animJumpRight = new AnimatedSprite("Textures/Player/Jump/Right", 3, 3, 0.5f, false);
			}

			bool runningJump;
			bool frameSkip;

			public void Enter(Player player) {
				player.animation = player.DirectionView == Facing.Left ? player.animJumpLeft : player.animJumpRight;
				player.animation.Reset();
				// Valid only because ChangeState runs Enter before replacing state.
				runningJump = player.state == player.run;
				if (runningJump) {
					// A running jump skips ahead to frame index 3 so the player leaves at once.
					while (player.animation.CurrentIndex() < 2.5f) {
						player.animation.Advance();
					}
				}

				player.ResetPositionClimb();
				frameSkip = false;
			}

			public void Update(Player player, DungeonScreen level) {
				Vector2 oldPosition = player.position;
				
				player.texture = player.animation.GetCurrentFrame();
				player.animation.Advance();

				int direction = player.DirectionView == Facing.Left ? -1 : 1;
				
				// On non-skipped updates after index 3, the player moves 19 pixels, plus 10 more
				// on a running jump. Each move is checked with AdjustPosition, which may end the
				// jump.
				if (!frameSkip) {
					if (player.animation.CurrentIndex() > 3) {
						player.position.X += 19 * direction;
					}

					if (player.AdjustPosition(level, oldPosition)) {
						return;
					}

					if (runningJump) {
						if (player.animation.CurrentIndex() > 3) {
							player.position.X += 10 * direction;
						}

						if (player.AdjustPosition(level, oldPosition)) {
							return;
						}
					}
				}

				frameSkip = !frameSkip;

				// On the wrap, the player moves 1 pixel in the facing direction, goes idle and may
				// start falling.
				if (player.animation.IsAtStart()) {
					player.position.X += direction;
					player.ChangeState(player.idle);
					player.CheckFall(level);
				}
			}
		}

		class JumpUpState: PlayerState {
			public void Enter(Player player) {
				player.animation = player.DirectionView == Facing.Left ? player.animClimbLeft : player.animClimbRight;
				frameSkip = false;
				frame = 0;
			}
			
			/// <summary>
			/// Pixels lifted per step of the jump up, 50 in total; the same amounts are added back
			/// in one update to land.
			/// </summary>
			readonly int[] reposition = new[] {23, 17, 8, 2};

			bool frameSkip;
			/// <summary>
			/// Zero while the animation plays up to index 6; 1 to 5 while lifting on non-skipped
			/// updates; negative while rewinding back to idle.
			/// </summary>
			int frame;
			
			public void Update(Player player, DungeonScreen level) {
				player.texture = player.animation.GetCurrentFrame();
				
				if (frame < 0 && player.animation.IsAtStart() && !frameSkip) {
					player.ChangeState(player.idle);
					return;
				}

				if (frame == 0) {
					player.animation.Advance();

					if (player.animation.CurrentIndex() == 6) {
						frame++;
					}
				}
				
				if (!frameSkip) {
					// At step 5, the loop adds back all four amounts, lowering the player by 50 in
					// one update, and leaves frame at -1 to start the rewind.
					if (frame == 5) {
						frame = 4;
						while (frame > 0) {
							player.position.Y += reposition[frame - 1];
							frame--;
						}
						frame--;

						player.animation.Rewind();
						player.texture = player.animation.GetCurrentFrame();
					}
					
					if (frame > 0) {
						player.position.Y -= reposition[frame - 1];
						frame++;
					}
				}

				// The animation rewinds every update, and the first check returns to idle once it
				// reaches the start on a non-skipped update.
				if (frame < 0) {
					player.animation.Rewind();
				}
				
				frameSkip = !frameSkip;
			}
		}

		class RideState: PlayerState {
			public RideState(Player player) {
				player.animElevator  = new AnimatedSprite("Textures/Player/Elevator",  1, 1, 1, false);
			}

			public void Enter(Player player) {
				player.animation = player.animElevator;

				player.texture = player.animation.GetFrame(0);
			}

			/// <summary>
			/// Vertical pixels added each update: negative rises, positive descends, zero holds
			/// still.
			/// </summary>
			int speed;

			public void MoveUp() {
				speed = -MovingPlatform.Speed;
			}

			public void MoveDown() {
				speed = MovingPlatform.Speed;
			}

			public void Halt() {
				speed = 0;
			}

			public void Update(Player player, DungeonScreen level) {
				player.position.Y += speed;
			}
		}

		class RunState: PlayerState {
			public RunState(Player player) {
				player.animRunLeft   = new AnimatedSprite("Textures/Player/Run/Left",  4, 2, 0.5f, false);
				// Both run sprites load the same texture path and differ only in the last
				// argument.
				player.animRunRight  = new AnimatedSprite("Textures/Player/Run/Left",  4, 2, 0.5f, true);
				
				player.animCrouchRollLeft  = new AnimatedSprite("Textures/Player/Crouch/Roll/Left",  4, 2, 0.5f, false);
				player.animCrouchRollRight = new AnimatedSprite("Textures/Player/Crouch/Roll/Right", 4, 2, 0.5f, false);
			}

			/// <summary>
			/// Counts updates since entering, so that up-to-jump needs more than 4 updates of
			/// running.
			/// </summary>
			int frame;
			
			public void Enter(Player player) {
				player.animRunLeft.Reset();
				player.animRunRight.Reset();
				player.animCrouchRollLeft.Reset();
				player.animCrouchRollRight.Reset();

				frame = 0;
			}

			public void Update(Player player, DungeonScreen level) {
				frame++;

				Vector2 oldPosition = player.position;

				// A crouching roll keeps moving without input; a standing run needs the direction
				// key matching the facing.
				if (player.DirectionView == Facing.Left && (player.Crouch || Input.IsHeld(Game.PlayerAction.Left))) {
					player.animation = player.Crouch ? player.animCrouchRollLeft : player.animRunLeft;
					player.position.X -= speed;
				} else if (player.DirectionView == Facing.Right && (player.Crouch || Input.IsHeld(Game.PlayerAction.Right))) {
					player.animation = player.Crouch ? player.animCrouchRollRight : player.animRunRight;
					player.position.X += speed;
				} else {
					if (frame > 4 && Input.IsHeld(Game.PlayerAction.Up)) {
						// Jump.Enter will see run as the previous state, so this always becomes a
						// running jump.
						player.ChangeState(player.jump);
					} else {
						player.ChangeState(player.idle);
					}
					return;
				}

				if (player.AdjustPosition(level, oldPosition)) {
					return;
				}

				player.texture = player.animation.GetCurrentFrame();
				player.animation.Advance();

				// A roll lasts one pass of its animation and then goes idle.
				if (player.Crouch) {
					if (player.animation.IsAtStart()) {
						player.ChangeState(player.idle);
					}
				}

				player.CheckFall(level);
			}
		}

		class ShimmyState: PlayerState {
			public ShimmyState(Player player) {
				player.animShimmyStop  = new AnimatedSprite("Textures/Player/Shimmy/Stop",  1, 1, 1, false);
				player.animShimmyLeft  = new AnimatedSprite("Textures/Player/Shimmy/Right",  1, 1, 1, true);
				player.animShimmyRight = new AnimatedSprite("Textures/Player/Shimmy/Right",  1, 1, 1, false);
			}
			
			public void Enter(Player player) {
				player.animation = player.animShimmyStop;

				player.texture = player.animation.GetFrame(0);
			}

			public void Update(Player player, DungeonScreen level) {
				Vector2 oldPosition = player.position;

				player.animation = player.animShimmyStop;

				// Releasing Down ends the shimmy.
				if (Input.WasReleased(Game.PlayerAction.Down)) {
					player.ChangeState(player.idle);
				} else if (Input.IsHeld(Game.PlayerAction.Left)) {
					// A sideways move is kept only if the new tile is still a gap; otherwise the
					// player is put back and shown stopped.
					player.position.X -= speed;
					if (level.GetCurrentRoom().IsGap(player.TilePosition())) {
						player.animation = player.animShimmyLeft;
					} else {
						player.position = oldPosition;
					}
				} else if (Input.IsHeld(Game.PlayerAction.Right)) {
					player.position.X += speed;
					if (level.GetCurrentRoom().IsGap(player.TilePosition())) {
						player.animation = player.animShimmyRight;
					} else {
						player.position = oldPosition;
					}
				}

				player.texture = player.animation.GetFrame(0);
			}
		}

		class ShootState: PlayerState {
			public ShootState(Player player) {
				player.animShootLeft  = new AnimatedSprite("Textures/Player/Shoot/Right", 2, 1, 1, true);
				player.animShootRight = new AnimatedSprite("Textures/Player/Shoot/Right", 2, 1, 1, false);

				player.animCrouchShootLeft  = new AnimatedSprite("Textures/Player/Crouch/Shoot/Right",  2, 1, 1, true);
				player.animCrouchShootRight = new AnimatedSprite("Textures/Player/Crouch/Shoot/Right",  2, 1, 1, false);
			}

			int frame;

			public void Enter(Player player) {
				player.animation = player.Crouch ? (player.DirectionView == Facing.Left ? player.animCrouchShootLeft : player.animCrouchShootRight) : (player.DirectionView == Facing.Left ? player.animShootLeft : player.animShootRight);
				frame = 0;
				Fire00(player);
			}
			
			void Fire00(Player player) {
				player.texture = player.animation.GetFrame(0);
			}
			
			void Fire01(Player player) {
				player.texture = player.animation.GetFrame(1);
			}

			public void Update(Player player, DungeonScreen level) {
				// Counts updates since Enter: update 1 shows the firing frame, update 2 pushes
				// entities aside, update 3 shows the rest frame, and update 6 returns to idle.
				frame++;
				if (frame == 1) {
					Fire01(player);
				} else if (frame == 2) {
					level.GetCurrentRoom().PushEntitiesAside(player);
				} else if (frame == 3) {
					Fire00(player);
				} else if (frame == 6) {
					player.ChangeState(player.idle);
				}
				player.CheckFall(level);
			}
		}

		class StepState: PlayerState {
			public StepState(Player player) {
				player.animStepLeft  = new AnimatedSprite("Textures/Player/Step/Right", 3, 2, 0.5f, true);
				player.animStepRight = new AnimatedSprite("Textures/Player/Step/Right", 3, 2, 0.5f, false);
			}

			public void Enter(Player player) {
				player.animStepLeft.Reset();
				player.animStepRight.Reset();

				frameSkip = false;
			}

			bool frameSkip;
			public void Update(Player player, DungeonScreen level) {
				// The sprite is chosen each update, which is why Enter resets both.
				player.animation = player.DirectionView == Facing.Left ? player.animStepLeft : player.animStepRight;

				player.texture = player.animation.GetCurrentFrame();
				player.animation.Advance();
				if (player.animation.IsAtStart()) {
					player.ChangeState(player.idle);
				} else {
					if (!frameSkip) {
						// On non-skipped updates at indices 2 to 5, the player moves 2 pixels at
						// indices 2 and 5 and 14 at indices 3 and 4, at most 32 in all.
						if (player.animation.CurrentIndex() >= 2 && player.animation.CurrentIndex() <= 5) {
							Vector2 oldPosition = player.position;
							int direction = player.DirectionView == Facing.Left ? -1 : 1;
							
							if (player.animation.CurrentIndex() == 2 || player.animation.CurrentIndex() == 5) {
								player.position.X += 2 * direction;
							} else {
								player.position.X += (3 + 3 + 2 + 6) * direction;
							}

							// A step onto an unblocked tile is undone and ends the step; otherwise
							// AdjustPosition handles walls.
							if (!level.GetCurrentRoom().IsBlocked(player.TilePosition())) {
								player.position = oldPosition;
								player.ChangeState(player.idle);
							} else {
								player.AdjustPosition(level, oldPosition);
							}
						}
					}
					frameSkip = !frameSkip;
				}

				player.CheckFall(level);
			}
		}

		class TurnState: PlayerState {
			public TurnState(Player player) {
				player.animTurnLeft  = new AnimatedSprite("Textures/Player/Turn/Left",  4, 1, 0.5f, false);
				player.animTurnRight = new AnimatedSprite("Textures/Player/Turn/Right", 4, 1, 0.5f, false);

				player.animCrouchTurnLeft  = new AnimatedSprite("Textures/Player/Crouch/Turn/Left",  4, 1, 0.5f, false);
				player.animCrouchTurnRight = new AnimatedSprite("Textures/Player/Crouch/Turn/Right", 4, 1, 0.5f, false);
			}


			public void Enter(Player player) {
				// The sprite named for the opposite side of the current facing is used, since the
				// turn ends facing that way.
				player.animation = player.Crouch ? (player.DirectionView == Facing.Left ? player.animCrouchTurnRight : player.animCrouchTurnLeft) : (player.DirectionView == Facing.Left ? player.animTurnRight : player.animTurnLeft);

				player.animation.Reset();
				player.texture = player.animation.GetCurrentFrame();
			}

			public void Update(Player player, DungeonScreen level) {
				player.texture = player.animation.GetCurrentFrame();
				player.animation.Advance();
				if (player.animation.IsAtStart()) {
					if (player.DirectionView == Facing.Right) {
						player.DirectionView = Facing.Left;
						player.animation = player.Crouch ? player.animCrouchIdleLeft : player.animIdleLeft;
					} else {
						player.DirectionView = Facing.Right;
						player.animation = player.Crouch ? player.animCrouchIdleRight : player.animIdleRight;
					}
					// Assigned directly, so IdleState.Enter does not run; IdleState.Update draws
					// frame 0 of the idle sprite chosen here on the next update.
					player.state = player.idle;
				}
				player.CheckFall(level);
			}
		}
	}
}
