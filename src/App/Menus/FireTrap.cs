/*
 * Periodically bursts into fire or electricity: a delay timer triggers the first burst, the attack
 * animation plays once while the trap is dangerous, and the attack timer, restarted after each
 * burst, triggers the next one.
 */
using Game;
using Microsoft.Xna.Framework;


namespace App.Menus
{
    class FireTrap : Enemy
    {
        IntervalTimer timerAttack;
        IntervalTimer timerDelay;

        public FireTrap(int x, int y, int updatedByTrigger, bool isElectricity = false) : base(x, y)
        {
            LoadIdleTexture(isElectricity ? "Electricity" : "Fire");
            SetAttackLeftAnimation(isElectricity ? "Electricity" : "Fire", 4, 4);

            hitbox = new Rectangle(15, 96, 44, 26);
            strength = 25;
            
            timerAttack = new IntervalTimer(Program.FPS * 2, Explode);
            timerAttack.Stop();

            // Staggers traps by updatedByTrigger, and the +1 keeps the interval at 1 when that
            // value is 0; at an FPS of 60 with a value of 2 it is (30 - 2) * 2 + 1 = 57 updates.
            timerDelay = new IntervalTimer((Program.FPS / 2 - 2) * updatedByTrigger + 1, Explode);
        }
        
        private void Explode()
        {
            timerAttack.Stop();

            isDangerous = true;
            timerDelay.Stop();
        }

        public override void Update(DungeonScreen state)
        {
            timerDelay.Update();
            timerAttack.Update();

            if (isDangerous)
            {
                texture = animAttackLeft.GetCurrentFrame();
                animAttackLeft.Advance();

                // True once Advance has wrapped the animation back to its start, which ends the
                // burst.
                if (animAttackLeft.IsAtStart())
                {
                    texture = textureIdle;

                    isDangerous = false;
                    timerAttack.Start();
                }
            }
        }
    }
}
