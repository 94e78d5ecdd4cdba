/*
 * Plays small made-up levels through GameHost. Each test builds a rooms file with Room and Floor,
 * starts it as episode 4 with Level, then holds keys for counted frames and checks Lara's
 * position, tile, state and health, along with the room's tiles and entities. Lara's position is
 * read from her private field, and her Y is 384 on row 3 and 256 on row 2. Many steps wait with
 * Until for Lara to be idle again, because her moves last a varying number of frames. Run puts the
 * shipped rooms file back after each test.
 */
using System.Collections.Generic;
using App.Menus;
using Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static GameHost;

public class PlayTests
{
    /// <summary>
    /// Ground is three empty rows over a floor walled at both ends; Ledge adds floor on tiles 4 to
    /// 6 of row 2.
    /// </summary>
    const string Ground = ".......... .......... .......... #________#";
    const string Ledge = ".......... .......... ....___... #________#";

    static Vector2 Position(Player lara) => Get<Vector2>(lara, "position");

    static bool Idle(Player lara) => lara.IsIdle();

    [Fact]
    public void LaraRunsTurnsStepsAndJumps()
    {
        Run(game =>
        {
            // Lara starts on tile (2,3) facing right, and the test expects five held frames to
            // take her X from 146 to 146 plus 4 times 8, that is 178.
            Player lara = Level(Floor(2, 3, true, Room(Ground))).GetPlayer();
            Hold(Keys.Right, 5);
            Assert.Equal(146 + 4 * 8, Position(lara).X);
            // Ten frames of Left only turn her: her facing changes but her X does not.
            Hold(Keys.Left, 10);
            Assert.Equal(Player.Facing.Left, lara.GetFacing());
            Assert.Equal(146 + 4 * 8, Position(lara).X);
            float x = Position(lara).X;
            // W steps 32 pixels in the facing direction, here to the left.
            Hold(Keys.W, 1);
            Until(() => Idle(lara));
            Assert.Equal(x - 32, Position(lara).X);
            x = Position(lara).X;
            // E makes a standing jump, and its length is kept to compare with the running jump.
            Hold(Keys.E, 1);
            Until(() => Idle(lara));
            float standing = x - Position(lara).X;
            // Ten frames of Right turn her back, six more frames of Right start a run, and one
            // frame of Up jumps from it.
            Hold(Keys.Right, 10);
            x = Position(lara).X;
            Down(Keys.Right);
            Frames(6);
            Down(Keys.Up);
            Frames();
            Down();
            Until(() => Idle(lara));
            Assert.True(Position(lara).X - x > standing + 48, "a running jump goes further");
            // She must land back on the floor row, at Y 384.
            Assert.Equal(384, Position(lara).Y);
        });
    }

    [Fact]
    public void AStepStopsAtTheLedge()
    {
        Run(game =>
        {
            // Lara starts on tile 6, the east end of the ledge; after three steps right she must
            // still be on row 2 and tile 6.
            Player lara = Level(Floor(6, 2, true, Room(Ledge))).GetPlayer();
            for (int i = 0; i < 3; i++)
            {
                Hold(Keys.W, 1);
                Until(() => Idle(lara));
            }
            Assert.Equal(256, Position(lara).Y);
            Assert.Equal(6, lara.TilePosition().X);
        });
    }

    [Fact]
    public void LaraCrouchesRollsAndStandsUp()
    {
        Run(game =>
        {
            Player lara = Level(Floor(6, 3, true, Room(Ground))).GetPlayer();
            // One frame of Down and three more frames to settle put her in a crouch.
            Hold(Keys.Down, 1);
            Frames(3);
            Assert.True(lara.IsCrouching());
            // The first Left turns her within the crouch, and the second rolls her 128 pixels
            // left, from 402 to 274, still crouching.
            Hold(Keys.Left, 1);
            Until(() => Idle(lara) && lara.GetFacing() == Player.Facing.Left);
            Hold(Keys.Left, 1);
            Until(() => Idle(lara));
            Assert.Equal(402 - 128, Position(lara).X);
            Assert.True(lara.IsCrouching());
            // Up makes her stand.
            Hold(Keys.Up, 1);
            Frames(3);
            Assert.False(lara.IsCrouching());
        });
    }

    [Fact]
    public void OnlyARollTakesLaraUnderAHalfWallWhereSheCannotStand()
    {
        Run(game =>
        {
            // The half wall is tile 4 of the floor row, and walking right stops her on tile 3.
            Player lara = Level(Floor(2, 3, true, Room(".......... .......... .......... #___h____#"))).GetPlayer();
            Hold(Keys.Right, 10);
            Assert.Equal(3, lara.TilePosition().X);
            // Once she crouches, a roll to the right takes her past tile 4.
            Hold(Keys.Down, 1);
            Frames(3);
            Hold(Keys.Right, 1);
            Until(() => Idle(lara));
            Assert.True(lara.TilePosition().X > 4);
            // Placed by hand under the half wall, she stays crouched when Up asks her to stand.
            lara.PlaceAt(4, 3);
            Hold(Keys.Up, 1);
            Frames(3);
            Assert.True(lara.IsCrouching());
        });
    }

    [Fact]
    public void LaraClimbsUpALedgeAndDownAgain()
    {
        Run(game =>
        {
            Player lara = Level(Floor(3, 3, true, Room(Ledge))).GetPlayer();
            // From (3,3) Lara faces the ledge that starts at tile 4: Up climbs onto (4,2), and
            // Down climbs back to (3,3).
            Hold(Keys.Up, 1);
            Until(() => Idle(lara));
            Assert.Equal(new Point(4, 2), lara.TilePosition());
            Assert.Equal(256, Position(lara).Y);
            Hold(Keys.Down, 1);
            Until(() => Idle(lara));
            Assert.Equal(new Point(3, 3), lara.TilePosition());
            Assert.Equal(384, Position(lara).Y);
        });
    }

    [Fact]
    public void WithNoLedgeAheadLaraJumpsUpAndLands()
    {
        Run(game =>
        {
            Player lara = Level(Floor(2, 3, true, Room(Ledge))).GetPlayer();
            Hold(Keys.Up, 1);
            // On tile 2 the tile ahead, 3, has no ledge above it, so Up jumps straight up; the
            // smallest Y seen on any frame shows she rose more than 32 pixels, and she lands on
            // the same tile.
            float top = 384;
            Until(() =>
            {
                top = System.Math.Min(top, Position(lara).Y);
                return Idle(lara);
            });
            Assert.True(top < 384 - 32);
            Assert.Equal(new Point(2, 3), lara.TilePosition());
        });
    }

    [Fact]
    public void LaraShimmiesAlongAGapAndLetsGo()
    {
        Run(game =>
        {
            Player lara = Level(Floor(2, 3, true, Room(Ground, 41, 2, 3, 0, 41, 3, 3, 0))).GetPlayer();
            // Up puts her in a state that is not idle; Right then moves her along to tile 3 and no
            // further, and Down lets go, leaving her idle one frame later.
            Hold(Keys.Up, 1);
            Assert.False(Idle(lara));
            Hold(Keys.Right, 20);
            Assert.Equal(3, lara.TilePosition().X);
            Hold(Keys.Right, 5);
            Assert.Equal(3, lara.TilePosition().X);
            Hold(Keys.Down, 1);
            Assert.True(Idle(lara));
        });
    }

    [Fact]
    public void OffTheLedgeLaraFallsToTheFloorBelow()
    {
        Run(game =>
        {
            // Walking right off the east end of the ledge makes her airborne, and she then lands
            // on the floor row.
            Player lara = Level(Floor(6, 2, true, Room(Ledge))).GetPlayer();
            Hold(Keys.Right, 8);
            Until(() => lara.IsAirborne());
            Until(() => Idle(lara));
            Assert.Equal(384, Position(lara).Y);
        });
    }

    [Fact]
    public void WalkingOffTheRoomsEdgeEntersTheNextRoom()
    {
        Run(game =>
        {
            // The first room has no east wall and the second no west wall; the first string holds
            // two spaces in a row, which Room drops like the others. Walking right from tile 7
            // enters the second room near its west edge, with X under 100, and walking left
            // returns to the same Level object.
            DungeonScreen level = Level(Floor(7, 3, true, Room("..........  .......... .......... #_________"), Room(".......... .......... .......... ________.#", 10, 3, 3)));
            Level first = level.GetCurrentRoom();
            Hold(Keys.Right, 15);
            Assert.NotSame(first, level.GetCurrentRoom());
            Assert.True(Position(level.GetPlayer()).X < 100);
            Hold(Keys.Left, 20);
            Assert.Same(first, level.GetCurrentRoom());
        });
    }

    [Fact]
    public void TheElevatorCarriesLaraUpAndItsSwitchCallsItDown()
    {
        Run(game =>
        {
            // Lara starts on tile 5, where the type 15 entity is; after one frame her prompt is
            // Action, and Q lifts her to row 2, at Y 256.
            DungeonScreen level = Level(Floor(5, 3, true, Room(Ground, 15, 5, 3, 19, 7, 3)));
            Player lara = level.GetPlayer();
            Frames();
            Assert.Equal(Player.Prompt.Action, lara.GetPrompt());
            Hold(Keys.Q, 1);
            Until(() => Idle(lara));
            Assert.Equal(256, Position(lara).Y);
            // Put back on the floor at tile 6 by hand, Q leaves her on row 3, and afterwards tile
            // (5,3) reads as blocked while (5,2) is open.
            lara.PlaceAt(6, 3);
            Frames(3);
            Hold(Keys.Q, 1);
            Until(() => Idle(lara));
            Assert.Equal(384, Position(lara).Y);
            Assert.True(level.GetCurrentRoom().IsBlocked(new Point(5, 3)));
            Assert.False(level.GetCurrentRoom().IsBlocked(new Point(5, 2)));
        });
    }

    /// <summary>
    /// This helper and Message read private fields: the current room's entity list and the HUD's
    /// message.
    /// </summary>
    static List<Entity> Entities(DungeonScreen level) => Get<List<Entity>>(level.GetCurrentRoom(), "entities");

    static string Message(DungeonScreen level) => Get<string>(level.GetHud(), "message");

    [Theory]
    [InlineData(10, "Diamond")]
    [InlineData(11, "Key")]
    [InlineData(12, "Disc")]
    public void ItemsArePickedUpCrouchingWithAMessage(int item, string name)
    {
        Run(game =>
        {
            // The item lies on tile 3 and Lara starts on tile 1; she runs right until the prompt
            // asks for Down, within 30 frames, and then stops.
            DungeonScreen level = Level(Floor(1, 3, true, Room(Ground, (byte)item, 3, 3)));
            Down(Keys.Right);
            Until(() => level.GetPlayer().GetPrompt() == Player.Prompt.Down, 30);
            Down();
            Frames();
            // Crouching picks the item up: the entity list empties and the HUD shows the item's
            // name, which is blank again after Program.FPS times 3 frames.
            Hold(Keys.Down, 1);
            Frames(3);
            Assert.Empty(Entities(level));
            Assert.Equal(name, Message(level));
            Frames(Program.FPS * 3);
            Assert.Equal("", Message(level));
        });
    }

    [Fact]
    public void TheMedipakHealsAQuarter()
    {
        Run(game =>
        {
            DungeonScreen level = Level(Floor(2, 3, true, Room(Ground, 13, 2, 3)));
            // Health is set to 50, and crouching on the medipak's tile raises it to 75, a quarter
            // of the 100 that Lara starts with.
            level.GetPlayer().SetHealth(50);
            Hold(Keys.Down, 1);
            Frames(3);
            Assert.Equal(75, (int)level.GetPlayer().GetHealth());
            Assert.Equal("Small medipak", Message(level));
        });
    }

    [Fact]
    public void ALeverOpensTheDoor()
    {
        Run(game =>
        {
            // The door is tile 5 of the floor row, and walking right stops her before it.
            DungeonScreen level = Level(Floor(2, 3, true, Room(".......... .......... .......... #____d___#", 17, 3, 3, 5, 3, 1)));
            Player lara = level.GetPlayer();
            Hold(Keys.Right, 20);
            Assert.True(lara.TilePosition().X < 5);
            // She is put back on tile 2 by hand, Q works the lever, and ten frames later she can
            // walk past tile 5.
            lara.PlaceAt(2, 3);
            Frames();
            Hold(Keys.Q, 1);
            Frames(10);
            Hold(Keys.Right, 40);
            Assert.True(lara.TilePosition().X > 5);
        });
    }

    [Fact]
    public void APressurePlateOpensTheDoor()
    {
        Run(game =>
        {
            DungeonScreen level = Level(Floor(2, 3, true, Room(".......... .......... .......... #____d___#", 16, 3, 3, 5, 3)));
            Player lara = level.GetPlayer();
            // Four frames of running bring her onto tile 3, where the plate lies, and ten frames
            // later the door lets her through.
            Hold(Keys.Right, 4);
            Assert.Equal(3, lara.TilePosition().X);
            Frames(10);
            Hold(Keys.Right, 40);
            Assert.True(lara.TilePosition().X > 5);
        });
    }

    [Fact]
    public void ABreakableFloorGivesWayUnderLara()
    {
        Run(game =>
        {
            // Lara stands on the middle one of three breakable tiles in row 2. The floor holds for
            // ten frames and gives way within twenty more, and after she lands on row 3, tile
            // (5,2) is no longer blocked.
            DungeonScreen level = Level(Floor(5, 2, true, Room(".......... .......... ....bbb... #________#")));
            Frames(10);
            Assert.Equal(256, Position(level.GetPlayer()).Y);
            Until(() => level.GetPlayer().IsAirborne(), 20);
            Until(() => Idle(level.GetPlayer()));
            Assert.Equal(384, Position(level.GetPlayer()).Y);
            Assert.False(level.GetCurrentRoom().IsBlocked(new Point(5, 2)));
        });
    }

    [Fact]
    public void ALeverExtendsAFloorAndAnAutomaticOneComesAndGoes()
    {
        Run(game =>
        {
            // Tile (5,2) extends in and starts open, while the automatic tile (7,2) starts
            // blocked. Q works the lever, and within five frames (5,2) is blocked. The automatic
            // tile is open after Program.FPS times 3 frames and blocked again after as many more.
            DungeonScreen level = Level(Floor(2, 3, true, Room(".......... .......... .....e.a.. #________#", 17, 3, 3, 5, 2, 1)));
            Level room = level.GetCurrentRoom();
            Assert.False(room.IsBlocked(new Point(5, 2)));
            Assert.True(room.IsBlocked(new Point(7, 2)));
            Hold(Keys.Q, 1);
            Frames(5);
            Assert.True(room.IsBlocked(new Point(5, 2)));
            Frames(Program.FPS * 3);
            Assert.False(room.IsBlocked(new Point(7, 2)));
            Frames(Program.FPS * 3);
            Assert.True(room.IsBlocked(new Point(7, 2)));
        });
    }

    /// <summary>
    /// Builds an enemy's bytes on row 3: walkers get a fourth byte of 0, and the others only their
    /// type and tile.
    /// </summary>
    static byte[] Enemy(int type, int x, bool walks) => walks ? new byte[] { (byte)type, (byte)x, 3, 0 } : new byte[] { (byte)type, (byte)x, 3 };

    [Theory]
    [InlineData(4, true, false)]
    [InlineData(3, true, true)]
    [InlineData(5, true, true)]
    [InlineData(6, true, true)]
    [InlineData(7, false, false)]
    [InlineData(8, false, false)]
    [InlineData(9, false, false)]
    public void EnemiesHurtLaraAndDieToHerShots(int type, bool walks, bool low)
    {
        Run(game =>
        {
            Player lara = Level(Floor(2, 3, true, Room(Ground, Enemy(type, 2, walks)))).GetPlayer();
            // With the enemy on Lara's own tile she is hurt within 100 frames, and she is
            // invincible afterwards.
            Until(() => (int)lara.GetHealth() < 100, 100);
            Assert.True(lara.IsInvincible());

            // A fresh level puts the enemy on tile 5, and low enemies are shot from a crouch that
            // takes three held frames.
            DungeonScreen level = Level(Floor(2, 3, true, Room(Ground, Enemy(type, 5, walks))));
            var target = (Enemy)Entities(level)[0];
            if (low)
                Hold(Keys.Down, 3);
            // Each shot is one frame of Space, a released frame and six more frames; needing more
            // than 30 shots fails the test.
            for (int shot = 0; !target.IsDead; shot++)
            {
                Assert.True(shot < 30);
                Hold(Keys.Space, 1);
                Frames(6);
            }
            // The stance at the end must match the case, so the cases marked not low are shot
            // standing.
            Assert.Equal(low, level.GetPlayer().IsCrouching());
        });
    }

    [Fact]
    public void AStandingShotFliesOverARat()
    {
        Run(game =>
        {
            // A walking type 5 enemy, one of the low cases above, sits on tile 4, and eight frames
            // of Space while standing leave it alive.
            DungeonScreen level = Level(Floor(2, 3, true, Room(Ground, 5, 4, 3, 1)));
            Hold(Keys.Space, 8);
            Assert.False(((Enemy)Entities(level)[0]).IsDead);
        });
    }

    [Fact]
    public void SpikesHurtARunningLaraButNotAStandingOne()
    {
        Run(game =>
        {
            // A type 0 entity with one extra byte lies on Lara's tile: standing on it for ten
            // frames costs no health, while three frames of running cost 25.
            Player lara = Level(Floor(2, 3, true, Room(Ground, 0, 2, 3, 0))).GetPlayer();
            Frames(10);
            Assert.Equal(100, (int)lara.GetHealth());
            Hold(Keys.Right, 3);
            Assert.Equal(75, (int)lara.GetHealth());
        });
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void FireAndElectricityTrapsFlareAndHurt(int trap)
    {
        Run(game =>
        {
            // Types 1 and 2 lie on her tile with a trailing byte of 1, and her health must reach
            // exactly 75 within 100 frames.
            Player lara = Level(Floor(2, 3, true, Room(Ground, (byte)trap, 2, 3, 1))).GetPlayer();
            Until(() => (int)lara.GetHealth() == 75, 100);
        });
    }

    [Fact]
    public void LaraIsDrawnWhiteWhileInvincible()
    {
        Run(game =>
        {
            DungeonScreen level = Level(Floor(2, 3, true, Room(Ground)));
            var own = new Color[1];
            // Pixel (64,64) of Lara's own texture is compared with the screen pixel at (146 - 12 +
            // 64, 384 - 80 + 64), that is (198, 368), which is taken from her starting position.
            Get<Texture2D>(level.GetPlayer(), "texture").GetData(0, new Rectangle(64, 64, 1, 1), own, 0, 1);
            var pixel = new Color[1];
            var centre = new Rectangle(146 - 12 + 64, 384 - 80 + 64, 1, 1);
            level.GetData(0, centre, pixel, 0, 1);
            Assert.Equal(own[0], pixel[0]);
            // After damage, the next frame draws that pixel white, and after Program.FPS / 3 more
            // frames it is back to the texture's colour.
            level.GetPlayer().TakeDamage(10);
            Frames();
            level.GetData(0, centre, pixel, 0, 1);
            Assert.Equal(Color.White, pixel[0]);
            Frames(Program.FPS / 3);
            level.GetData(0, centre, pixel, 0, 1);
            Assert.Equal(own[0], pixel[0]);
        });
    }
}
