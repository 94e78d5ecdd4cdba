using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.IO;

namespace App.Menus
{
    /// <summary>
    /// Datei Verwaltet das Level, sowie alle Garaturen und Aktoren
    /// </summary>
    class DungeonScreen : Game.GameScreen
    {
        /// <summary>
        /// Always 0. GetCurrentRoom and the start-room lookup read the first grid in rooms,
        /// whatever floor is set.
        /// </summary>
        private const int CurrentFloorIndex = 0;
        private int _Floor;
        private Game.Player _Player;
        private Game.HudOverlay _Hud;

        /// <summary>
        /// Aktuelle Stockwerk des Spiels
        /// </summary>
        public int GetFloorIndex() { return _Floor; }
        private void SetFloor(int value) { _Floor = value; }

        /// <summary>
        /// Spieler wird eingelesen und nutzbar gemacht
        /// </summary>
        public Game.Player GetPlayer() { return _Player; }
        private void SetPlayer(Game.Player value) { _Player = value; }

        /// <summary>
        /// Anzeige, die über dem Spiel gezeichnet wird
        /// </summary>
        public Game.HudOverlay GetHud() { return _Hud; }
        private void SetHud(Game.HudOverlay value) { _Hud = value; }

        /// <summary>
        /// Speicher, der den Level speichert
        /// </summary>
        private List<Game.Level[,]> rooms;

        /// <summary>
        /// Größe des Levels als Punkt
        /// </summary>
        private List<Point> floorSize;

        /// <summary>
        /// Current Room
        /// </summary>
        public Game.Level GetCurrentRoom() { return rooms[CurrentFloorIndex][currentRoomIndex.X, currentRoomIndex.Y]; }

        /// <summary>
        /// Breite des angegebenen Stockwerks in Räumen
        /// </summary>
        /// <param name="floor">Index des Stockwerks</param>
        public int GetFloorWidth(int floor) { return floorSize[floor].X; }

        /// <summary>
        /// Höhe des angegebenen Stockwerks in Räumen
        /// </summary>
        /// <param name="floor">Index des Stockwerks</param>
        public int GetFloorHeight(int floor) { return floorSize[floor].Y; }

        /// <summary>
        /// Aktuelle Raum
        /// </summary>
        private Point currentRoomIndex;

        /// <summary>
        /// Information des Spielstandes
        /// </summary>
        private Game.SaveState save;

        /// <summary>
        /// Speicher erstellt einen Spielstand
        /// </summary>
        public void SaveGame()
        {
            // Only the player's tile, health and room index are kept. Rooms are rebuilt from the
            // file when the game is read again.
            save = new Game.SaveState(GetPlayer().TilePosition(), GetPlayer().GetHealth(), currentRoomIndex);
        }

        /// <summary>
        /// Spiel wird zurückgesetzt und das Level neu eingelesen
        /// </summary>
        public void ResetGame()
        {
            // Fresh lists are needed because Read appends to them and reads index 0. Reusing the
            // old lists would leave the old grid in use. save is kept on purpose, so Read restores
            // it.
            rooms = new List<Game.Level[,]>();
            floorSize = new List<Point>();
            SetPlayer(new Game.Player());
            Read();
        }

        /// <summary>
        /// Raum wird nach oben verändert und die Position des Spieler wird angepasst
        /// </summary>
        public void MoveUp()
        {
            // Moving up places the player at y 384 and moving down places it at y 128. There is no
            // bounds check, so a move off the grid makes GetCurrentRoom throw.
            currentRoomIndex.Y--;
            GetPlayer().SetY(384);
        }

        /// <summary>
        /// Raum wird nach unten verändert und die Position des Spieler wird angepasst
        /// </summary>
        public void MoveDown()
        {
            currentRoomIndex.Y++;
            GetPlayer().SetY(128);
        }

        /// <summary>
        /// Raum wird nach links verändert und die Position des Spieler wird angepasst
        /// </summary>
        public void MoveLeft()
        {
            // Moving left places the player at x 575 and moving right at x 12. Callers must only
            // move towards a room that exists.
            currentRoomIndex.X--;
            GetPlayer().SetX(575);
        }

        /// <summary>
        /// Raum wird nach rechst verändert und die Position des Spieler wird angepasst
        /// </summary>
        public void MoveRight()
        {
            currentRoomIndex.X++;
            GetPlayer().SetX(12);
        }

        /// <summary>
        /// Position des angegebenen Raumes wird gefunden
        /// </summary>
        /// <param name="array">Array von Räumen</param>
        /// <param name="size">Größe des Arrays</param>
        /// <param name="search">Gesuchter Raum</param>
        /// <returns>Position des gesuchten Raumes wird zurückgegeben</returns>
        private Point FindPoint(Game.Level[,] array, Point size, Game.Level search)
        {
            // The outer loop runs over the first index, up to size.X. The result keeps that order,
            // matching currentRoomIndex.X and .Y in GetCurrentRoom. If nothing matches, the result
            // is Point.Zero, the same as a room found at (0, 0). A null search matches the first
            // empty cell.
            for (int y = 0; y < size.X; y++)
            {
                for (int x = 0; x < size.Y; x++)
                {
                    if (array[y, x] == search)
                    {
                        return new Point(y, x);
                    }
                }
            }
            return Point.Zero;
        }

        /// <summary>
        /// Konstruktor des Level
        /// </summary>
        /// <param name="game">Spiel wird angegeben</param>
        /// <param name="floor">Stockwerkanzahl wird angegeben</param>
        public DungeonScreen(Game.MainGame game, int floor) : base(game)
        {
            Name = "game";
            SetFloor(floor);
            rooms = new List<Game.Level[,]>();
            floorSize = new List<Point>();
        }

        /// <summary>
        /// Gegebenes Level wird eingelesen
        /// </summary>
        private void Read()
        {
            // Floor 4 uses the textures of tile set 1 but still reads Rooms4.dat, because the file
            // name uses GetFloorIndex.
            int floor = GetFloorIndex();
            if (floor == 4) { floor = 1; }
            Game.AnimatedSprite backgroundTexture = new Game.AnimatedSprite("Textures/Tiles" + floor + "/Background", 10, 3, 1f, false);
            Game.AnimatedSprite backTexture = new Game.AnimatedSprite("Textures/Tiles" + floor + "/Back", 4, 4, 1f, false);
            Game.AnimatedSprite frontTexture = new Game.AnimatedSprite("Textures/Tiles" + floor + "/Front", 5, 3, 1f, false);
            
            Game.Level[,] floorRooms = null;
            // currentRoomIndex serves as the write cursor while reading. It starts at cell (0, 0)
            // and is replaced by the start room's position afterwards.
            currentRoomIndex = Point.Zero;

            Game.Level firstRoom = null;
            using (BinaryReader reader = new BinaryReader(Game.ContentLoader.OpenFile("Rooms" + GetFloorIndex() + ".dat")))
            {
                // Each record starts with one byte, either a SpawnMarker or the first tile byte of
                // a room. A truncated file makes ReadByte throw EndOfStreamException.
                while (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    Game.Level.SpawnMarker state = (Game.Level.SpawnMarker)reader.ReadByte();
                    switch (state)
                    {
                        // The marker is followed by the player's tile x and y, one byte each.
                        case Game.Level.SpawnMarker.PLAYER: GetPlayer().PlaceAt(reader.ReadByte(), reader.ReadByte()); break;
                        case Game.Level.SpawnMarker.PLAYER_RIGHT: GetPlayer().PlaceAt(reader.ReadByte(), reader.ReadByte()); GetPlayer().FaceRight(); break;
                        // The previous grid is stored before a new one begins. The two bytes give
                        // the first and second dimension, so Floor(…) in the tests writes n rooms
                        // by 1.
                        case Game.Level.SpawnMarker.FLOOR:
                            if(floorRooms != null)
                            {
                                rooms.Add(floorRooms);
                            }
                            floorRooms = new Game.Level[reader.ReadByte(), reader.ReadByte()];
                            floorSize.Add(new Point(floorRooms.GetLength(0), floorRooms.GetLength(1)));
                            break;
                        // Clearing firstRoom makes the next room read become the start room.
                        case Game.Level.SpawnMarker.FIRST_ROOM: firstRoom = null; break;
                        // The count byte gives how many cells to leave empty (null). A FLOOR
                        // record must come first, or floorRooms is null here.
                        case Game.Level.SpawnMarker.EMPTY_ROOM:
                            byte count = reader.ReadByte();
                            for (byte i = 0; i < count; i++)
                            {
                                NextIndex(floorRooms.GetLength(0));
                            }
                            break;
                        // A room whose first byte equals any SpawnMarker value is read as that
                        // marker instead.
                        default:
                            List<byte> roomData = new List<byte>();
                            byte data = (byte)state;
                            // Tiles are read until at least 40 bytes (4 rows of 10) are held. A
                            // run may go past 40.
                            while (roomData.Count < 40)
                            {
                                // Bytes above 128 are run lengths for the byte that follows. For
                                // example, 131 then 2 adds three 2s. The value 128 itself is
                                // stored as is.
                                if (data > 128)
                                {
                                    byte rep = (byte)(data - 128);
                                    data = reader.ReadByte();
                                    for (byte i = 0; i < rep; i++)
                                    {
                                        roomData.Add(data);
                                    }
                                }
                                else
                                {
                                    roomData.Add(data);
                                }
                                data = reader.ReadByte();
                            }
                            // The remaining bytes are entity data, stored uncompressed. The 255
                            // that ends the room is not stored.
                            while (data != byte.MaxValue)
                            {
                                roomData.Add(data);
                                data = reader.ReadByte();
                            }
                            Game.Level level = new Game.Level(GetFloorIndex(), backgroundTexture, backTexture, frontTexture, roomData);
                            if (firstRoom == null)
                            {
                                firstRoom = level;
                            }
                            // The room is stored at the cursor, which then moves to the next cell.
                            floorRooms[currentRoomIndex.X, currentRoomIndex.Y] = level;
                            // This adds the same grid once per room, so rooms holds repeats. Only
                            // index 0 is read.
                            rooms.Add(floorRooms);
                            NextIndex(floorRooms.GetLength(0));
                            break;
                    }
                }
            }

            // The file must contain at least one room, otherwise rooms[0] throws.
            currentRoomIndex = FindPoint(rooms[CurrentFloorIndex], floorSize[CurrentFloorIndex], firstRoom);

            // This runs after reading because a PLAYER marker has already placed the player, and
            // the save must override it. The saved room is read fresh from the file, so its save
            // points are removed again.
            if(save != null)
            {
                GetPlayer().PlaceAt(save.Position().X, save.Position().Y);
                GetPlayer().SetHealth(save.Health());
                currentRoomIndex = save.Room();
                GetCurrentRoom().RemoveSavePoints();
            }
        }

        /// <summary>
        /// Erhöhung des aktuellen Raumes die Spielobjekte befinden sich im Array und werden nun darin erhöht
        /// </summary>
        /// <param name="max">Anzahl an Räumen wird ebgenfals angegeben</param>
        private void NextIndex(int max)
        {
            // Cells fill along the first index, then wrap to the next row. For example, with max
            // 3, (2, 0) is followed by (0, 1). Y has no upper bound.
            currentRoomIndex.X++;
            if (currentRoomIndex.X >= max)
            {
                currentRoomIndex.X = 0;
                currentRoomIndex.Y++;
            }
        }

        /// <summary>
        /// Level wird erstellt, sowie Spieler und Anzeige erzeugt
        /// </summary>
        protected override void RunBackgroundLoop()
        {
            // The player must exist before Read, because the PLAYER markers place it.
            SetPlayer(new Game.Player());
            SetHud(new Game.HudOverlay(GetFloorIndex()));

            Read();

            System.Threading.Thread.Sleep(100);

            base.RunBackgroundLoop();
        }

        /// <summary>
        /// Level wird Aktiviert, in diesem Fall bedeutet es kann gespielt werden
        /// </summary>
        public override void Update()
        {
            // Nothing advances while the window is inactive.
            if(!engine.IsActive)
            {
                return;
            }
            // While an in-game menu is open, only the menu updates, so the player and the room
            // stand still.
            if (engine.MenuSystem.GetInGame())
            {
                engine.MenuSystem.Update();
                return;
            }
            GetHud().Update();
            GetPlayer().Update(this);
            GetCurrentRoom().UpdateEntities(this);
            if (GetPlayer().IsGameOver())
            {
                // The flag tells the game-over menu whether a save exists to load.
                engine.MenuSystem.ShowGameOver(save != null);
            }
            else if (Game.Input.IsCancelPressed())
            {
                // false opens the pause menu and true opens it with the help. Cancel is checked
                // first, so it wins when both keys are pressed.
                engine.MenuSystem.StartIngame(false);
            }
            else if (Game.Input.IsHelpPressed())
            {
                engine.MenuSystem.StartIngame(true);
            }
        }

        /// <summary>
        /// Bildschirm wird gezeichnet und der Plattform ist erstellt
        /// </summary>
        public override void Draw()
        {
            // The level is drawn into this screen as its render target. Deferred mode keeps call
            // order, so the room is drawn under the HUD and the in-game menu on top. PointClamp
            // keeps pixels sharp when scaled.
            GraphicsDevice.SetRenderTarget(this);
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.PointClamp, null, null);
            GetCurrentRoom().DrawLevel(spriteBatch, GetPlayer());
            GetHud().DrawOverlay(spriteBatch, GetPlayer());
            engine.MenuSystem.DrawIngame(spriteBatch);
            spriteBatch.End();
            // Resetting the target sends later drawing back to the back buffer.
            GraphicsDevice.SetRenderTarget(null);
        }
    }
}
