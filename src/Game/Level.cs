/*
 * Builds and runs one 10-by-4 screen of the dungeon from a byte list. The first 40 bytes fill a
 * foreground tile grid. The remaining bytes are a stream of records that add entities, overwrite
 * some foreground cells and fill a background grid. After construction every background cell holds
 * a sprite, while empty foreground cells stay null. Movement queries read both grids and the
 * elevators in the entity list, so callers must pass tile points inside the grid. Each update
 * ticks entities and tiles, then triggers the tile under the player and the background tile ahead;
 * drawing stacks background, tiles, entities, player and front overlays.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using App.Menus;

namespace Game
{
    /// <summary>
    /// Owns the two tile grids and the entity list; every grid access indexes [x, y] with x in
    /// 0..Width-1 and y in 0..Height-1.
    /// </summary>
    internal class Level
    {
        /// <summary>
        /// The constructor reads Width*Height = 40 tile bytes but starts the entity records at a
        /// fixed index 40, so the sizes and that index must change together.
        /// </summary>
        public const int Width = 10;
        public const int Height = 4;
        public const int RenderX = 0;
        public const int RenderY = -80;

        /// <summary>
        /// These values lie above every EntityType value, so the constructor's record loop matches
        /// no case for them and steps over each such byte alone.
        /// </summary>
        public enum SpawnMarker : byte
        {
            END = 255,
            PLAYER = 254,
            PLAYER_RIGHT = 253,
            FLOOR = 252,
            FIRST_ROOM = 251,
            EMPTY_ROOM = 250
        }

        /// <summary>
        /// The numeric order is the byte value stored in the level data. NONE (0), and any byte
        /// without a case in the constructor, leaves the cell null, which IsBlocked and
        /// HasNoGroundBelow treat as open.
        /// </summary>
        public enum TileType : byte
        {
            NONE,
            WALL1,
            WALL2,
            WALL3,
            WALL4,
            WALL5,
            WALL6,
            WALL7,
            WALL8,
            WALL9,
            WALL10,
            WALL11,
            FLOOR,
            FLOOR_WITHOUT_FRONT,
            FLOOR_ELEVATOR_LEFT,
            FLOOR_ELEVATOR_RIGHT,
            FLOOR_ELEVATOR_BOTTOM,
            HALFWALL,
            COLUMN1,
            COLUMN2,
            DOOR_RED,
            DOOR,
            FLOOR_BREAKABLE,
            FLOOR_BREAKABLE_GRAY,
            FLOOR_EXTENDABLE_AUTO,
            FLOOR_EXTENDABLE_IN,
            FLOOR_EXTENDABLE_OUT
        }

        /// <summary>
        /// Each value is the first byte of a record after the tile grid. The constructor then reads
        /// 2 to 5 parameter bytes, depending on the type.
        /// </summary>
        public enum EntityType : byte
        {
            SPIKE,
            FIRE,
            ELECTRICITY,
            SCORP,
            BAT,
            RAT,
            SPIDER,
            SNAKE,
            GUARD,
            WIZARD,
            GEM,
            KEY,
            DISC,
            MEDIPAK,
            SAVE,
            ELEVATOR,
            BUTTON,
            SWITCH,
            SWITCHSHIFTED,
            SWITCHELEVATOR,
            TORCH,
            DOOR,
            CRACK,
            LIGHT,
            WEB,
            PAINTING,
            GATE,
            LIGHTFLOOR,
            CROSS,
            LAMP,
            BOOK,
            LAMPCABLE,
            SUMMON,
            PLANT,
            LIGHTPLANT,
            BARREL,
            COMPUTER,
            CABINET,
            CABINETOPEN,
            SIGN,
            ELEVATORTRACK,
            GAP,
            UNKNOWN
        }

        /// <summary>
        /// Foreground grid indexed [x, y], where a null cell is empty. BUTTON records overwrite
        /// cells here after the grid bytes are read.
        /// </summary>
        private Sprite[,] tiles;
        /// <summary>
        /// Background grid indexed [x, y]. The constructor's last loop fills every null cell, and
        /// DrawLevel depends on that because it calls IsHidden without a null check.
        /// </summary>
        private Sprite[,] backgroundTiles;
        /// <summary>
        /// Entities created from the record stream. UpdateEntities and RemoveSavePoints remove
        /// items while walking it by index.
        /// </summary>
        private List<Entity> entities;

        /// <summary>
        /// data must hold at least 40 bytes, and levelNumber only changes the torch arguments.
        /// Record coordinates are not range-checked here, so an x or y outside the grid throws.
        /// </summary>
        public Level(int levelNumber, AnimatedSprite objectSprites, AnimatedSprite tileSprites, AnimatedSprite frontSprites, List<byte> data)
        {
            backgroundTiles = new Sprite[Width, Height];
            tiles = new Sprite[Width, Height];
            entities = new List<Entity>();

            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    // Cell (x, y) reads byte x + y*Width, so rows are stored one after another;
                    // for example, cell (3, 2) is byte 23.
                    switch ((Level.TileType)data[x + y*Width])
                    {
                        // All eleven wall variants share tile frame 0 and differ only in the front
                        // frame, which is the variant number minus one (WALL7 uses front frame 6).
                        case Level.TileType.WALL1:
                            tiles[x, y] = new Wall(x, y, tileSprites.GetFrame(0), frontSprites.GetFrame(0));
                            break;
                        case Level.TileType.WALL2:
                            tiles[x, y] = new Wall(x, y, tileSprites.GetFrame(0), frontSprites.GetFrame(1));
                            break;
                        case Level.TileType.WALL3:
                            tiles[x, y] = new Wall(x, y, tileSprites.GetFrame(0), frontSprites.GetFrame(2));
                            break;
                        case Level.TileType.WALL4:
                            tiles[x, y] = new Wall(x, y, tileSprites.GetFrame(0), frontSprites.GetFrame(3));
                            break;
                        case Level.TileType.WALL5:
                            tiles[x, y] = new Wall(x, y, tileSprites.GetFrame(0), frontSprites.GetFrame(4));
                            break;
                        case Level.TileType.WALL6:
                            tiles[x, y] = new Wall(x, y, tileSprites.GetFrame(0), frontSprites.GetFrame(5));
                            break;
                        case Level.TileType.WALL7:
                            tiles[x, y] = new Wall(x, y, tileSprites.GetFrame(0), frontSprites.GetFrame(6));
                            break;
                        case Level.TileType.WALL8:
                            tiles[x, y] = new Wall(x, y, tileSprites.GetFrame(0), frontSprites.GetFrame(7));
                            break;
                        case Level.TileType.WALL9:
                            tiles[x, y] = new Wall(x, y, tileSprites.GetFrame(0), frontSprites.GetFrame(8));
                            break;
                        case Level.TileType.WALL10:
                            tiles[x, y] = new Wall(x, y, tileSprites.GetFrame(0), frontSprites.GetFrame(9));
                            break;
                        case Level.TileType.WALL11:
                            tiles[x, y] = new Wall(x, y, tileSprites.GetFrame(0), frontSprites.GetFrame(10));
                            break;
                        case Level.TileType.FLOOR:
                            tiles[x, y] = new OverdrawSprite(x, y, tileSprites.GetFrame(4));
                            break;
                        // Uses the same frame as FLOOR but goes through the two-argument
                        // constructor, passing null as the second sprite.
                        case Level.TileType.FLOOR_WITHOUT_FRONT:
                            tiles[x, y] = new OverdrawSprite(x, y, tileSprites.GetFrame(4), null);
                            break;
                        case Level.TileType.FLOOR_ELEVATOR_LEFT:
                            tiles[x, y] = new OverdrawSprite(x, y, tileSprites.GetFrame(8));
                            break;
                        case Level.TileType.FLOOR_ELEVATOR_RIGHT:
                            tiles[x, y] = new OverdrawSprite(x, y, tileSprites.GetFrame(9));
                            break;
                        case Level.TileType.FLOOR_ELEVATOR_BOTTOM:
                            tiles[x, y] = new OverdrawSprite(x, y, tileSprites.GetFrame(12), null);
                            break;
                        case Level.TileType.HALFWALL:
                            tiles[x, y] = new HalfWall(x, y, tileSprites.GetFrame(12), frontSprites.GetFrame(11));
                            break;
                        case Level.TileType.COLUMN1:
                            tiles[x, y] = new OverdrawSprite(x, y, tileSprites.GetFrame(13), frontSprites.GetFrame(12));
                            break;
                        case Level.TileType.COLUMN2:
                            tiles[x, y] = new OverdrawSprite(x, y, tileSprites.GetFrame(14), frontSprites.GetFrame(13));
                            break;
                        // Both door types share tile frames 2 and 3. They differ in the first tile
                        // frame (15 or 1) and in the front frame (10 or 14).
                        case Level.TileType.DOOR_RED:
                            tiles[x, y] = new TimedDoor(x, y, tileSprites.GetFrame(15), tileSprites.GetFrame(2), tileSprites.GetFrame(3), frontSprites.GetFrame(10));
                            break;
                        case Level.TileType.DOOR:
                            tiles[x, y] = new TimedDoor(x, y, tileSprites.GetFrame(1), tileSprites.GetFrame(2), tileSprites.GetFrame(3), frontSprites.GetFrame(14));
                            break;
                        case Level.TileType.FLOOR_BREAKABLE:
                            tiles[x, y] = new BreakableBlock(x, y, tileSprites.GetFrame(10), tileSprites.GetFrame(11));
                            break;
                        // Uses frame 15 for both sprites, where FLOOR_BREAKABLE uses 10 and 11.
                        case Level.TileType.FLOOR_BREAKABLE_GRAY:
                            tiles[x, y] = new BreakableBlock(x, y, tileSprites.GetFrame(15), tileSprites.GetFrame(15));
                            break;
                        // The three extending platforms share frames 5 to 7 and differ only in the
                        // last argument: null for AUTO, false for IN, true for OUT.
                        case Level.TileType.FLOOR_EXTENDABLE_AUTO:
                            tiles[x, y] = new ExtendingPlatform(x, y, tileSprites.GetFrame(5), tileSprites.GetFrame(6), tileSprites.GetFrame(7), null);
                            break;
                        case Level.TileType.FLOOR_EXTENDABLE_IN:
                            tiles[x, y] = new ExtendingPlatform(x, y, tileSprites.GetFrame(5), tileSprites.GetFrame(6), tileSprites.GetFrame(7), false);
                            break;
                        case Level.TileType.FLOOR_EXTENDABLE_OUT:
                            tiles[x, y] = new ExtendingPlatform(x, y, tileSprites.GetFrame(5), tileSprites.GetFrame(6), tileSprites.GetFrame(7), true);
                            break;
                    }
                }
            }
            // Each case advances i past its parameter bytes with ++i, and the loop's own i++ then
            // lands on the next type byte. A byte with no case (any value above 42) is skipped
            // alone, so a record with the wrong length shifts every later record.
            for (int i = 40; i < data.Count; i++)
            {
                switch ((Level.EntityType)data[i])
                {
                    case Level.EntityType.SPIKE:
                        // C# evaluates arguments left to right, so the three ++i reads take the
                        // next three bytes in order.
                        entities.Add(new Spikes(data[++i], data[++i], data[++i]));
                        break;
                    case Level.EntityType.FIRE:
                        entities.Add(new FireTrap(data[++i], data[++i], data[++i], false));
                        break;
                    case Level.EntityType.ELECTRICITY:
                        entities.Add(new FireTrap(data[++i], data[++i], data[++i], true));
                        break;
                    case Level.EntityType.SCORP:
                        // The third byte becomes a bool, and any non-zero value gives true.
                        entities.Add(new Scorpion(data[++i], data[++i], data[++i] > 0));
                        break;
                    case Level.EntityType.BAT:
                        entities.Add(new Bat(data[++i], data[++i], data[++i] > 0));
                        break;
                    case Level.EntityType.RAT:
                        entities.Add(new Rat(data[++i], data[++i], data[++i] > 0));
                        break;
                    case Level.EntityType.SPIDER:
                        entities.Add(new Spider(data[++i], data[++i], data[++i] > 0));
                        break;
                    case Level.EntityType.SNAKE:
                        entities.Add(new Snake(data[++i], data[++i]));
                        break;
                    case Level.EntityType.GUARD:
                        entities.Add(new Guard(data[++i], data[++i]));
                        break;
                    case Level.EntityType.WIZARD:
                        entities.Add(new Wizard(data[++i], data[++i]));
                        break;
                    case Level.EntityType.GEM:
                        entities.Add(new Gem(data[++i], data[++i]));
                        break;
                    case Level.EntityType.KEY:
                        entities.Add(new Key(data[++i], data[++i]));
                        break;
                    case Level.EntityType.DISC:
                        entities.Add(new Disc(data[++i], data[++i]));
                        break;
                    case Level.EntityType.MEDIPAK:
                        entities.Add(new Medipak(data[++i], data[++i]));
                        break;
                    case Level.EntityType.SAVE:
                        entities.Add(new SaveCrystal(data[++i], data[++i]));
                        break;
                    case Level.EntityType.ELEVATOR:
                        // The elevator takes tileSprites frames 10 and 11, the same frames as
                        // FLOOR_BREAKABLE.
                        entities.Add(new MovingPlatform(data[++i], data[++i], tileSprites.GetFrame(10), tileSprites.GetFrame(11)));
                        break;
                    case Level.EntityType.BUTTON:
                        // The indices on the left are evaluated before the right-hand side, so
                        // data[i - 1] and data[i] are the two bytes just read for the cell. Two
                        // more bytes follow, making four parameters in all. The plate replaces
                        // whatever the grid bytes put in that foreground cell.
                        tiles[data[++i], data[++i]] = new PressurePlate(data[i - 1], data[i], data[++i], data[++i], tileSprites.GetFrame(8), tileSprites.GetFrame(9));
                        break;
                    case Level.EntityType.SWITCH:
                        // Follows the BUTTON pattern with a fifth byte at the end, but stores the
                        // result in the background grid.
                        backgroundTiles[data[++i], data[++i]] = new PullLever(data[i - 1], data[i], data[++i], data[++i], objectSprites.GetFrame(3), objectSprites.GetFrame(4), data[++i]);
                        break;
                    case Level.EntityType.SWITCHSHIFTED:
                        backgroundTiles[data[++i], data[++i]] = new PullLeverWithBackground(data[i - 1], data[i], data[++i], data[++i], objectSprites.GetFrame(3), objectSprites.GetFrame(4), objectSprites.GetFrame(0), data[++i]);
                        break;
                    case Level.EntityType.SWITCHELEVATOR:
                        backgroundTiles[data[++i], data[++i]] = new ElevatorSwitch(data[i - 1], data[i], objectSprites.GetFrame(15));
                        break;
                    case Level.EntityType.TORCH:
                        // AnimatedBlock gets 20 and 29, or 20 and 27 when levelNumber is 3. This
                        // is the only background type that UpdateEntities ticks.
                        backgroundTiles[data[++i], data[++i]] = new AnimatedBlock(data[i - 1], data[i], objectSprites, 20, 29 - ((levelNumber==3) ? 2 : 0));
                        break;
                    case Level.EntityType.DOOR:
                        {
                            // The frame is chosen by peeking at the third parameter byte before i
                            // moves: 67 gives frame 16, 68 gives 17, anything else gives 1. For
                            // example, bytes 21, 3, 1, 68 put frame 17 at (3, 1) and frame 2 at
                            // (4, 1).
                            int doorFrame = (data[i + 3] == 67) ? 16 : ((int)((data[i + 3] == 68) ? 17 : 1));
                            backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(doorFrame), false);
                            // A door covers two cells, so x + 1 must still lie inside the grid.
                            backgroundTiles[data[i - 1] + 1, data[i]] = new TexturedSprite(data[i - 1] + 1, data[i], objectSprites.GetFrame(2), false);
                            // Steps past the third byte, which was already used to pick the frame.
                            i++;
                            break;
                        }
                    // CRACK and LIGHT share object frame 5, and so does WEB below.
                    case Level.EntityType.CRACK:
                    case Level.EntityType.LIGHT:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(5), false);
                        break;
                    case Level.EntityType.WEB:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(5), false);
                        break;
                    case Level.EntityType.PAINTING:
                    case Level.EntityType.GATE:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(6), false);
                        break;
                    // Uses the same frame as PAINTING and GATE, but passes true as the last
                    // argument.
                    case Level.EntityType.LIGHTFLOOR:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(6), true);
                        break;
                    case Level.EntityType.CROSS:
                    case Level.EntityType.LAMP:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(7), false);
                        break;
                    case Level.EntityType.BOOK:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(10), true);
                        break;
                    case Level.EntityType.LAMPCABLE:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(8), false);
                        break;
                    case Level.EntityType.SUMMON:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(8), true);
                        // SUMMON also spans two cells, with frame 8 at x and frame 9 at x + 1, so
                        // x + 1 must be inside the grid.
                        backgroundTiles[data[i - 1] + 1, data[i]] = new TexturedSprite(data[i - 1] + 1, data[i], objectSprites.GetFrame(9), true);
                        break;
                    case Level.EntityType.PLANT:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(20), true);
                        break;
                    case Level.EntityType.LIGHTPLANT:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(21), true);
                        break;
                    case Level.EntityType.BARREL:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(9), true);
                        break;
                    case Level.EntityType.COMPUTER:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(19), false);
                        break;
                    case Level.EntityType.CABINET:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(22), true);
                        break;
                    case Level.EntityType.CABINETOPEN:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(23), true);
                        break;
                    case Level.EntityType.SIGN:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(18), false);
                        break;
                    case Level.EntityType.ELEVATORTRACK:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(14), false);
                        break;
                    case Level.EntityType.GAP:
                        {
                            // Picks the frame from the third byte as DOOR does: 76 gives 11, 82
                            // gives 12, 84 gives 13, anything else gives 10. IsGap later finds
                            // these cells by their Gap type.
                            int gapFrame = (data[i + 3] == 76) ? 11 : ((int)((data[i + 3] == 82) ? 12 : ((int)((data[i + 3] == 84) ? 13 : 10))));
                            backgroundTiles[data[++i], data[++i]] = new Gap(data[i - 1], data[i], objectSprites.GetFrame(gapFrame));
                            // Steps past the third byte, which was already used to pick the frame.
                            i++;
                            break;
                        }
                    case Level.EntityType.UNKNOWN:
                        backgroundTiles[data[++i], data[++i]] = new TexturedSprite(data[i - 1], data[i], objectSprites.GetFrame(24), true);
                        break;
                }
            }
            // Fills every background cell that no record claimed with object frame 0, so no
            // background cell is null after this loop.
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    if (backgroundTiles[x, y] == null)
                    {
                        backgroundTiles[x, y] = new TexturedSprite(x, y, objectSprites.GetFrame(0), false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if bounds overlap any foreground tile that is a SolidSprite. It stops at
        /// the first hit, and PushEntitiesAside uses it to end its sweep.
        /// </summary>
        public bool CollidesWithWall(Rectangle bounds) {
            for (int y = 0; y < Height; y++) {
                for (int x = 0; x < Width; x++) {
                    SolidSprite solid = this.tiles[x, y] as SolidSprite;
                    if (solid != null && bounds.Intersects(solid.Bounds())) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only Wall and HalfWall tiles count, tested in that order for each cell. The first
        /// overlap returns true.
        /// </summary>
        public bool CollidesWithSolid(Rectangle bounds) {
            for (int y = 0; y < Height; y++) {
                for (int x = 0; x < Width; x++) {
                    Wall wall = this.tiles[x, y] as Wall;
                    HalfWall halfWall;
                    if (!(wall != null && bounds.Intersects(wall.Bounds()))) {
                        halfWall = (this.tiles[x, y] as HalfWall);
                        if (halfWall == null || !bounds.Intersects(halfWall.Bounds())) {
                            continue;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Asks entities in list order and stops at the first whose HandleCollision returns true,
        /// so later entities are not asked on that call.
        /// </summary>
        public bool CollidesWithEntity(DungeonScreen screen, Rectangle bounds) {
            foreach (Entity entity in this.entities) {
                if (entity.HandleCollision(screen, bounds)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only Pickup entities are asked. Returns the first one that reports a collision, or null
        /// if none does.
        /// </summary>
        public Pickup FindEntityAt(DungeonScreen screen, Rectangle bounds) {
            foreach (Entity entity in this.entities) {
                Pickup pickup = entity as Pickup;
                if (pickup != null && entity.HandleCollision(screen, bounds)) {
                    return pickup;
                }
            }
            return null;
        }

        /// <summary>
        /// Each tile maps to a 64-by-128 pixel cell using component-wise Point multiplication; tile
        /// (2, 1) becomes a 64x128 rectangle at (128, 128). Any MovingPlatform whose world hitbox
        /// overlaps that cell counts.
        /// </summary>
        private bool HasElevatorAt(Point tile) {
            foreach (Entity entity in this.entities) {
                if (entity is MovingPlatform && entity.WorldHitbox().Intersects(new Rectangle(tile * new Point(64, 128), new Point(64, 128)))) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A tile is blocked by an elevator or by a foreground sprite that is not broken, and a
        /// null cell is open. tile must lie inside the grid.
        /// </summary>
        public bool IsBlocked(Point tile) {
            return HasElevatorAt(tile) || (this.tiles[tile.X, tile.Y] != null && !this.tiles[tile.X, tile.Y].IsBroken());
        }

        /// <summary>
        /// Called on every update with the player's current tile, so Activate runs on each frame
        /// the player stands there. player is not read.
        /// </summary>
        public void TriggerTile(Point tile, Player player) {
            if (this.tiles[tile.X, tile.Y] is BreakableBlock || this.tiles[tile.X, tile.Y] is PressurePlate || this.tiles[tile.X, tile.Y] is PullLever) {
                this.tiles[tile.X, tile.Y].Activate();
            }
            // When a plate reports DoorOpened, the foreground cell at its PushPoint is activated
            // too, so that cell must hold a sprite.
            PressurePlate button = this.tiles[tile.X, tile.Y] as PressurePlate;
            if (button != null && button.DoorOpened()) {
                this.tiles[button.PushPoint().X, button.PushPoint().Y].Activate();
            }
        }

        /// <summary>
        /// Called on every update with the tile ahead of the player. Elevator switches and levers
        /// react only when the player is not crouching, and then also show the action prompt. Other
        /// background sprites are activated whether or not the player crouches.
        /// </summary>
        public void UseBackgroundTile(Point tile, Player player) {
            ElevatorSwitch elevatorSwitch = this.backgroundTiles[tile.X, tile.Y] as ElevatorSwitch;
            if (elevatorSwitch != null) {
                if (!player.IsCrouching()) {
                    this.backgroundTiles[tile.X, tile.Y].Activate();
                    // Once the switch reports DoorOpened, every MovingPlatform in the list is
                    // called down, not just one.
                    if (elevatorSwitch.DoorOpened()) {
                        foreach (Entity entity in this.entities) {
                            MovingPlatform elevator = entity as MovingPlatform;
                            if (elevator != null) {
                                elevator.CallDown(this, player);
                            }
                        }
                    }
                    player.ShowPrompt(Player.Prompt.Action);
                    return;
                }
            }
            else {
                PullLever lever = this.backgroundTiles[tile.X, tile.Y] as PullLever;
                if (lever != null) {
                    if (!player.IsCrouching()) {
                        this.backgroundTiles[tile.X, tile.Y].Activate();
                        // A lever drives a horizontal run of foreground cells starting at
                        // PullPoint. With PullPoint (4, 2) and PullCount 3, it activates (4, 2),
                        // (5, 2) and (6, 2), and each must hold a sprite.
                        if (lever.DoorOpened())
                        {
                            for (int i = 0; i < lever.PullCount(); i++)
                            {
                                this.tiles[lever.PullPoint().X + i, lever.PullPoint().Y].Activate();
                            }
                        }
                        player.ShowPrompt(Player.Prompt.Action);
                        return;
                    }
                }
                else {
                    // Any other background sprite is activated, and ?. keeps an empty cell from
                    // throwing.
                    this.backgroundTiles[tile.X, tile.Y]?.Activate();
                }
            }
        }

        /// <summary>
        /// True when the cell below is empty or broken. tile.Y must be at most Height - 2 so that
        /// the row below exists.
        /// </summary>
        public bool HasNoGroundBelow(Point tile) {
            return this.tiles[tile.X, tile.Y + 1]?.IsBroken() ?? true;
        }

        public bool IsGap(Point tile) {
            return this.backgroundTiles[tile.X, tile.Y] is Gap;
        }

        /// <summary>
        /// True when no elevator overlaps the cell above and that cell is empty or broken. tile.Y
        /// must be at least 1.
        /// </summary>
        public bool HasOpenAbove(Point tile) {
            return !HasElevatorAt(tile + new Point(0, -1)) && (this.tiles[tile.X, tile.Y - 1]?.IsBroken() ?? true);
        }

        /// <summary>
        /// Allows a step only once the scroll offset is far enough into the tile: at most 28.8
        /// facing left, at least 35.2 facing right. The target is the cell one column ahead and one
        /// row up. An elevator there allows the step, an empty cell refuses it, and any other
        /// sprite allows it unless it is a SolidSprite.
        /// </summary>
        public bool CanStepUp(Player player) {
            if (player.GetFacing() == Player.Facing.Left && player.GetScrollOffset() > 28.8f) {
                return false;
            }
            if (player.GetFacing() == Player.Facing.Right && player.GetScrollOffset() < 35.2f) {
                return false;
            }
            if (!HasElevatorAt(player.TilePosition() + new Point((player.GetFacing() == Player.Facing.Left) ? -1 : 1, -1))) {
                if (this.tiles[player.TilePosition().X + ((player.GetFacing() == Player.Facing.Left) ? -1 : 1), player.TilePosition().Y - 1] !=
                    null) {
                    return !(this.tiles[player.TilePosition().X + ((player.GetFacing() == Player.Facing.Left) ? -1 : 1), player.TilePosition().Y - 1] is SolidSprite);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false on the bottom row (Y == 3) and outside the scroll window (below 16 facing
        /// left, above 48 facing right). Otherwise it checks the column opposite the facing, x + 1
        /// when facing left and x - 1 when facing right, which must exist. It returns true when no
        /// elevator is there and that cell in the player's row is empty or broken.
        /// </summary>
        public bool HasGroundAhead(Player player) {
            if (player.TilePosition().Y == 3) {
                return false;
            }
            if (player.GetFacing() == Player.Facing.Left && player.GetScrollOffset() < 16f) {
                return false;
            }
            if (player.GetFacing() == Player.Facing.Right && player.GetScrollOffset() > 48f) {
                return false;
            }
            if (player.GetFacing() != Player.Facing.Right) {
                return !HasElevatorAt(player.TilePosition() + new Point(1, 0)) && HasNoGroundBelow(player.TilePosition() + new Point(1, -1));
            }
            return !HasElevatorAt(player.TilePosition() + new Point(-1, 0)) && HasNoGroundBelow(player.TilePosition() + new Point(-1, -1));
        }

        /// <summary>
        /// Also returns true for an empty cell.
        /// </summary>
        public bool IsNotHalfWall(Point tile) {
            return !(this.tiles[tile.X, tile.Y] is HalfWall);
        }

        /// <summary>
        /// Sweeps a probe from the player's feet in the facing direction, at most 16 steps of 16
        /// pixels (256 pixels). At each step, the first live Enemy the probe overlaps takes one hit
        /// and the method returns, so a call hits at most one enemy. The sweep ends once the moved
        /// probe overlaps a SolidSprite tile, so a position inside a wall is never tested.
        /// </summary>
        public void PushEntitiesAside(Player player) {
            Rectangle bounds = player.GetFeetBounds();
            if (player.GetFacing() == Player.Facing.Left) {
                // Rectangle is a struct, so shifting the probe 16 pixels left does not change the
                // player's own feet bounds.
                bounds.X -= 16;
            }
            for (int step = 0; step < 16; step++) {
                foreach (Entity entity in this.entities) {
                    Enemy enemy = entity as Enemy;
                    if (enemy != null && bounds.Intersects(enemy.WorldHitbox()) && !enemy.IsDead) {
                        enemy.TakeHit();
                        return;
                    }
                }
                bounds.X += 16 * ((player.GetFacing() == Player.Facing.Right) ? 1 : -1);
                if (CollidesWithWall(bounds)) {
                    break;
                }
            }
        }

        /// <summary>
        /// Decrementing i after RemoveAt re-checks the same index, since the next entity has
        /// shifted into it.
        /// </summary>
        public void RemoveSavePoints() {
            for (int i = 0; i < this.entities.Count; i++) {
                if (this.entities[i] is SaveCrystal) {
                    this.entities.RemoveAt(i--);
                }
            }
        }

        /// <summary>
        /// Per-frame step. Each entity is updated in list order and removed right after its own
        /// Update once IsCollected is set, using the same i-- re-check as RemoveSavePoints.
        /// </summary>
        public void UpdateEntities(DungeonScreen screen) {
            for (int i = 0; i < this.entities.Count; i++) {
                this.entities[i].Update(screen);
                if (this.entities[i].IsCollected) {
                    this.entities.RemoveAt(i--);
                }
            }
            // Only AnimatedBlock background sprites are ticked, while every non-null foreground
            // tile is ticked.
            foreach (Sprite sprite in this.backgroundTiles) {
                AnimatedBlock block = sprite as AnimatedBlock;
                if (block != null) {
                    block.Update();
                }
            }
            foreach (Sprite sprite in this.tiles) {
                sprite?.Update();
            }
            // Tile reactions run last, after the tiles have updated: each frame triggers the tile
            // under the player and uses the background tile ahead.
            TriggerTile(screen.GetPlayer().TilePosition(), screen.GetPlayer());
            UseBackgroundTile(screen.GetPlayer().NextTilePosition(), screen.GetPlayer());
        }

        /// <summary>
        /// The draw order sets the layering. First come background sprites that are not hidden,
        /// then foreground tiles, then the hidden background sprites over them. Entities and the
        /// player follow, and finally the front parts of OverlaySprite tiles and Scenery entities
        /// cover the player. The background loops assume no null cells, which the constructor
        /// ensures.
        /// </summary>
        public void DrawLevel(SpriteBatch spriteBatch, Player player) {
            foreach (Sprite sprite in this.backgroundTiles) {
                if (!sprite.IsHidden()) {
                    sprite.Draw(spriteBatch);
                }
            }
            foreach (Sprite sprite in this.tiles) {
                sprite?.Draw(spriteBatch);
            }
            foreach (Sprite sprite in this.backgroundTiles) {
                if (sprite.IsHidden()) {
                    sprite.Draw(spriteBatch);
                }
            }
            foreach (Entity entity in this.entities) {
                entity.Draw(spriteBatch);
            }
            player.Draw(spriteBatch);
            foreach (Sprite sprite in this.tiles) {
                OverlaySprite overlay = sprite as OverlaySprite;
                if (overlay != null) {
                    overlay.DrawFront(spriteBatch);
                }
            }
            foreach (Entity entity in this.entities) {
                Scenery scenery = (entity as Scenery);
                if (scenery != null) {
                    scenery.DrawFront(spriteBatch);
                }
            }
        }
    }
}
