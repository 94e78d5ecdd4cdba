/*
 * Base for the enemies. It holds the state, facing, health, damage and animations that subclasses
 * drive from their own Update, plus a shared spell of invincibility after each hit. TakeHit lowers
 * health and starts that spell, during which Draw hides the enemy; a subclass must call
 * base.Update for the spell to end. HandleCollision damages the player by strength while
 * isDangerous is set.
 */
using App.Menus;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Game
{
    internal class Enemy : Entity
    {
        public enum EnemyState
        {
            Idle,

            Turn,

            Walk,

            Attack,

            Death
        }

        public enum Facing
        {
            Left,

            Right
        }

        protected EnemyState state;

        /// <summary>
        /// Defaults to Left; subclasses set Right when asked.
        /// </summary>
        protected Facing direction;

        protected int health;

        /// <summary>
        /// Damage passed to the player's TakeDamage on a dangerous collision.
        /// </summary>
        protected int strength;

        protected int speed;

        /// <summary>
        /// Gates damage in HandleCollision; overlap is still reported when this is false.
        /// </summary>
        protected bool isDangerous;

        protected Texture2D textureIdle;

        protected Texture2D textureTurn;

        protected Texture2D textureDeath;

        protected AnimatedSprite animWalkLeft;

        protected AnimatedSprite animWalkRight;

        protected AnimatedSprite animAttackLeft;

        protected AnimatedSprite animAttackRight;

        /// <summary>
        /// While true, TakeHit is ignored and Draw skips the enemy.
        /// </summary>
        protected bool invincible;

        private IntervalTimer timerInvincible;
        
        public bool IsDead
        {
            get
            {
                return health <= 0;
            }
        }

        public Enemy(int x, int y) : base(x, y)
        {
            // Five updates of invincibility, counted only when Enemy.Update runs.
            timerInvincible = new IntervalTimer(5, InvincibleOff);
        }
        
        private void InvincibleOff()
        {
            invincible = false;
            timerInvincible.Stop();
        }

        private AnimatedSprite CreateAnimation(string folder, string animationType, int width, int height, bool mirrorX = false)
        {
            // Paths follow Textures/Enemies/<folder>/<type>; the right-facing versions pass
            // mirrorX to reuse the same sheet.
            return new AnimatedSprite("Textures/Enemies/" + folder + "/" + animationType, width, height, 0.5f, mirrorX);
        }

        /// <summary>
        /// LoadTexture also makes the image the current texture, so the last Load call in a
        /// constructor decides what is drawn until Update changes it.
        /// </summary>
        protected void LoadIdleTexture(string name)
        {
            LoadTexture("Enemies/" + name + "/Idle");
            textureIdle = texture;
        }

        protected void LoadIdleAnimation(string name, int width, int frame)
        {
            // Takes frame number frame from a sheet that is width frames wide and one high, and
            // uses it as a static image.
            SetTexture(new AnimatedSprite("Textures/Enemies/" + name + "/Idle", width, 1, 1f, false).GetFrame(frame));
            textureIdle = texture;
        }

        protected void LoadTurnTexture(string name)
        {
            LoadTexture("Enemies/" + name + "/Turn");
            textureTurn = texture;
        }

        protected void LoadDeathTexture(string name)
        {
            LoadTexture("Enemies/" + name + "/Death");
            textureDeath = texture;
        }

        protected void SetWalkLeftAnimation(string name, int width, int height)
        {
            animWalkLeft = CreateAnimation(name, "Walk", width, height, false);
        }

        protected void SetWalkRightAnimation(string name, int width, int height)
        {
            animWalkRight = CreateAnimation(name, "Walk", width, height, true);
        }

        protected void SetAttackLeftAnimation(string name, int width, int height)
        {
            animAttackLeft = CreateAnimation(name, "Attack", width, height, false);
        }

        protected void SetAttackRightAnimation(string name, int width, int height)
        {
            animAttackRight = CreateAnimation(name, "Attack", width, height, true);
        }

        public void TakeHit()
        {
            // Removes at most one health point per invincible spell and never takes health below
            // zero.
            if (!invincible && health > 0)
            {
                health--;
                invincible = true;
                timerInvincible.Start();
            }
        }

        public override void Update(DungeonScreen state)
        {
            timerInvincible.Update();
        }

        public override bool HandleCollision(DungeonScreen state, Rectangle hitbox)
        {
            if (base.HandleCollision(state, hitbox))
            {
                if (isDangerous)
                {
                    state.GetPlayer().TakeDamage(strength);
                }

                return true;
            }

            return false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Hidden while invincible, so a hit enemy vanishes briefly, and also once a dead
            // enemy's texture is null.
            if (!invincible && texture != null)
            {
                base.Draw(spriteBatch);
            }
        }
    }
}
