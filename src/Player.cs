/*
 * Drives the player character. Update turns on-screen buttons and arrow keys into a velocity,
 * applies gravity and a fall-speed floor, and moves through CharacterController2D, with separate
 * rules under water and scripted motion for the game-over, win and ready states. While jump is
 * held, FixedUpdate keeps the upward speed for a limited number of physics steps, sharing
 * isTouchJump and numFrameUpSpeedJump with Update. ChangeState picks the animation from the state
 * plus the isStar, isBullet, isBig and inSea flags, so flag changes are followed by a ChangeState
 * call to refresh the clip. Trigger callbacks send enemy, brick, power-up, coin, water and sea
 * contacts to the matching handlers.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Prime31;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using I2.Loc;
using System;

public class Player : BaseSprite
{
    public enum PlayerState{
        IDLE,
        RUN,
        JUMP,
        DIE,
        FALL_IN_FLAG,
        RUN_TO_CASTLE,
        FINISH,
        PAUSE,
        SWIM,
        FALL_WHEN_DIE
    };

    /// <summary>
    /// Horizontal run speed in world units per second; halved while walking on the sea floor.
    /// </summary>
    public float maxVelocityX = 5f;
    public Bullet bulletPrefab;
    public float maxVelocityY = 12f;
    /// <summary>
    /// Base upward jump speed. Other moves are derived from it: swim strokes are /3.5 then /2.5, a
    /// stomp bounce is 3/4, and the death hop is 1.2 times.
    /// </summary>
    public float velocityY = 8f;
    public float dVelocityY = 0.1f;
    public float timeJumpMax = 0.01f;
    /// <summary>
    /// Extra launch speed per unit of horizontal speed; running at 5 gives 8 + 0.1 * 5 = 8.5 with
    /// the defaults.
    /// </summary>
    public float dRatioXToJump = 0.1f;
    /// <summary>
    /// FixedUpdate counts 0 through this value inclusive, so with 30 the held jump keeps its speed
    /// for 31 physics steps.
    /// </summary>
    public int maxFrameUpSpeedJump = 30;
    public SwimBubble swimBubble;
    /// <summary>
    /// Facing: 1 for right, -1 for left; it signs localScale.x and the bullet direction.
    /// </summary>
    protected int direct = 1;
    /// <summary>
    /// Set while inside a SeaCollider trigger. It switches Update to swim physics and skips
    /// FixedUpdate's jump hold and firing.
    /// </summary>
    private bool inSea = false;
    protected BaseButton btnMoveRight;
    protected BaseButton btnMoveLeft;
    protected BaseButton btnJump;
    protected BaseButton btnFire;
    protected MoveControl moveControl;
    [HideInInspector] public Vector3 velocity;
    private bool isJump;
    protected bool isTouchJump;
    protected Animator animator;
    /// <summary>
    /// Prefab scale captured in Awake; growing and shrinking are computed from it.
    /// </summary>
    protected Vector2 normalScale;
    /// <summary>
    /// Size without the facing sign; localScale is rebuilt as (direct, 1) * currentScale, so
    /// flipping keeps the size.
    /// </summary>
    protected Vector2 currentScale;
    protected PlayerState state = PlayerState.IDLE;
    [HideInInspector] public Prime31.CharacterController2D character;
    [HideInInspector] public bool isBig = false;
    [HideInInspector] public bool isBullet = false;
    [HideInInspector] public bool isStar = false;
    [HideInInspector] public bool isNotDie = false; //not die when touch enemy
    [HideInInspector] public bool inLadder = false; //is player in ladder area
    /// <summary>
    /// Parent at Awake, restored when leaving a ladder.
    /// </summary>
    [HideInInspector] public Transform parent;
    protected float timeStartJump;
    protected float timeJump;

    //for touch to create speedjump
    private int numFrameUpSpeedJump;
    /// <summary>
    /// Handle of the running star timer, kept so a new star can cancel it.
    /// </summary>
    private Coroutine removeStar;
    void Awake()
    {
        // The scene must contain ButtonMoveRight, ButtonMoveLeft, ButtonJump and ButtonFire with
        // BaseButton components, or these lookups return null and GetComponent throws.
        character = GetComponent<CharacterController2D>();
        parent = transform.parent;
        btnMoveRight = GameObject.Find("ButtonMoveRight").GetComponent<BaseButton>();
        btnMoveLeft = GameObject.Find("ButtonMoveLeft").GetComponent<BaseButton>();
        btnJump = GameObject.Find("ButtonJump").GetComponent<BaseButton>();
        btnFire = GameObject.Find("ButtonFire").GetComponent<BaseButton>();
        btnFire.GetComponent<Button>().onClick.AddListener(FireClick);
        animator = this.GetComponent<Animator>();
        // Captured before any growth, so later scale math starts from the unscaled player.
        normalScale = transform.localScale;
        currentScale = normalScale;
    }

    override public void Start()
    {
        base.Start();
        this.Reset();
    }

    public void Reset()
    {
        // Stops every coroutine on this component: star timer, blinking, swim, bubbles and death
        // delay. It then re-enables the controller and collider that PlayerDie turned off.
        StopAllCoroutines();
        character.enabled = true;
        GetComponent<BoxCollider2D>().enabled = true;
        isJump = false;
        ChangeState(PlayerState.IDLE);
    }

    public void Win()
    {
        ChangeState(PlayerState.FALL_IN_FLAG);
        // Starts the flag-pole drop in Update's WIN branch from rest.
        velocity = new Vector2(0, 0);
    }

    public void FixedUpdate()
    {
        if(GameManager.game.state == GameState.PLAY){
            if (state == PlayerState.PAUSE)
            {
                return;
            }

            if (inSea)
            {
                return;
            }

            // While jump is held, each physics step resets velocity.y to velocityY. Update skips
            // gravity during the hold, so the rise keeps a constant speed until release, a head
            // hit or this frame limit clears isTouchJump.
            if (isTouchJump)
            {
                if (numFrameUpSpeedJump <= maxFrameUpSpeedJump)
                {
                    numFrameUpSpeedJump++;
                    velocity.y = velocityY;
                }
                else
                {
                    isTouchJump = false;
                }
            }
        }
    }

    public void Update()
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (state == PlayerState.PAUSE)
            {
                return;
            }

            // A fresh press starts the run animation only on the ground; held input below sets the
            // speed every frame.
            if (btnMoveRight.GetKeyDown() || btnMoveLeft.GetKeyDown() || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                if (character.isGrounded)
                {
                    ChangeState(PlayerState.RUN);
                }
            }

            if (btnMoveRight.GetKeyPress() || Input.GetKey(KeyCode.RightArrow))
            {
                velocity.x = maxVelocityX;

                if (inSea && character.isGrounded)
                {
                    velocity.x = velocity.x / 2;
                }

                if (direct != 1)
                {
                    direct = 1;
                    transform.localScale = new Vector2(direct, 1) * currentScale;
                }
            }
            else if (btnMoveLeft.GetKeyPress() || Input.GetKey(KeyCode.LeftArrow))
            {
                // Left movement is refused once the player's screen x is 10 pixels or less; on the
                // ground the player also drops to idle.
                if (GetScreenPos().x <= 10)
                {
                    velocity.x = 0;
                    if (character.isGrounded)
                    {
                        ChangeState(PlayerState.IDLE);
                    }
                }
                else
                {
                    velocity.x = -maxVelocityX;
                    if (inSea && character.isGrounded)
                    {
                        velocity.x = velocity.x / 2;
                    }
                }

                if (direct != -1)
                {
                    direct = -1;
                    transform.localScale = new Vector2(direct, 1) * currentScale;
                }

            }
            else
            {
                // With no direction held the player stops at once; there is no horizontal easing.
                velocity.x = 0;
            }

            if (inSea)
            {
                // A stroke starts at velocityY / 3.5 (about 2.29 with the default 8), and Swimming
                // repeats stronger strokes every 0.2 s while jump stays held.
                if (btnJump.GetKeyDown() || Input.GetKeyDown(KeyCode.UpArrow))
                {
                    ChangeState(PlayerState.SWIM);
                    isTouchJump = true;
                    timeStartJump = AppUtils.CurrentTimeMiliseconds();
                    timeJump = 0;

                    velocity.y = velocityY * 1 / 3.5f;

                    StopCoroutine(Swimming());
                    StartCoroutine(Swimming());
                }

                if (btnJump.GetKeyUp() || Input.GetKeyUp(KeyCode.UpArrow))
                {
                    isTouchJump = false;
                }

                // Under water, gravitySea acts every frame, even while a stroke is held, unlike
                // the land rules.
                velocity.y += GameManager.game.gravitySea * Time.deltaTime;
                // The underwater fall floor is a fifth of the land floor; if minVelocityY were
                // -10, it would be -2.
                if (velocity.y < GameManager.game.minVelocityY / 5)
                {
                    velocity.y = GameManager.game.minVelocityY / 5;
                }
                if (!character.isGrounded)
                {
                    ChangeState(PlayerState.SWIM);
                }
            }
            else
            {
                // The release is read here, since a frame may have no physics step to see it.
                if (btnJump.GetKeyUp() || Input.GetKeyUp(KeyCode.UpArrow))
                {
                    isTouchJump = false;
                }

                // Gravity is skipped while the held jump is active, so FixedUpdate alone sets the
                // rising speed.
                if (!isTouchJump)
                {
                    if (btnJump.GetKeyDown() || Input.GetKeyDown(KeyCode.UpArrow))
                    {
                        // A new jump only starts from the ground, and its launch speed grows with
                        // horizontal speed.
                        if (character.isGrounded)
                        {
                            SoundManager.PlaySound(ESound.JUMP);
                            isJump = true;
                            ChangeState(PlayerState.JUMP);
                            isTouchJump = true;
                            numFrameUpSpeedJump = 0;
                            timeStartJump = AppUtils.CurrentTimeMiliseconds();
                            timeJump = 0;

                            velocity.y = velocityY + dRatioXToJump * Mathf.Abs(velocity.x);
                        }
                    }

                    velocity.y += GameManager.game.gravity * Time.deltaTime;
                }
                // Caps downward speed at minVelocityY, a lower bound on velocity.y.
                if (velocity.y < GameManager.game.minVelocityY)
                {
                    velocity.y = GameManager.game.minVelocityY;
                }
            }

            // The controller resolves collisions and updates isGrounded and collisionState, which
            // the checks below read.
            character.move(velocity * Time.deltaTime);

            // Landing zeroes vertical speed and picks RUN or IDLE from horizontal speed; under
            // water this also replaces SWIM once the player is grounded.
            if (character.isGrounded)
            {
                isJump = false;
                velocity.y = 0;
                if (velocity.x != 0)
                {
                    ChangeState(PlayerState.RUN);
                }
                else
                {
                    ChangeState(PlayerState.IDLE);
                }
            }

            //handle when collision to head
            if (character.collisionState.above)
            {
                // On land a head hit ends the held jump; under water only the upward speed is cut.
                if (!inSea)
                {
                    isTouchJump = false;
                }
                velocity.y = 0;
            }

            // Dropping below the bottom of the screen kills the player.
            if (GetScreenPos().y < 0)
            {
                PlayerDie();
                return;
            }
        }
        else if (GameManager.game.state == GameState.GAME_OVER)
        {
            // Moves the transform directly, because PlayerDie disabled the controller and
            // collider, so the body falls through the level.
            if(state == PlayerState.FALL_WHEN_DIE)
            {
                velocity.y += GameManager.game.gravity * Time.deltaTime;
                transform.position += velocity * Time.deltaTime;
            }
        }
        else if (GameManager.game.state == GameState.WIN)
        {
            // The win run has three steps. First the player drops down the pole to the ground.
            // Then RUN_TO_CASTLE hops at velocityY and runs at maxVelocityX until past the castle
            // collider's centre x. Finally FINISH opens the door, shows the win dialog and fades
            // the sprite over 1.5 s.
            if (state == PlayerState.FALL_IN_FLAG)
            {
                velocity.y += GameManager.game.gravity * Time.deltaTime;
                if (velocity.y < GameManager.game.minVelocityY)
                {
                    velocity.y = GameManager.game.minVelocityY;
                }
                character.move(velocity * Time.deltaTime);

                if (character.isGrounded)
                {
                    ChangeState(PlayerState.RUN_TO_CASTLE);
                    velocity.x = maxVelocityX;
                    velocity.y = velocityY;
                }
            }
            else if (state == PlayerState.RUN_TO_CASTLE)
            {
                if (transform.position.x < GameManager.game.castle.GetComponent<Collider2D>().bounds.center.x)
                {
                    velocity.y += GameManager.game.gravity * Time.deltaTime;
                    if (velocity.y < GameManager.game.minVelocityY)
                    {
                        velocity.y = GameManager.game.minVelocityY;
                    }
                    character.move(velocity * Time.deltaTime);
                }
                else
                {
                    ChangeState(PlayerState.FINISH);
                    // Needs an object named CastleDoor in the scene; it slides to y 1.2 over 2 s.
                    GameObject.Find("CastleDoor").transform.DOMoveY(1.2f, 2.0f);
                    velocity = Vector2.zero;
                    GameManager.game.ShowDialogWin();
                    transform.GetComponent<SpriteRenderer>().DOFade(0, 1.5f);
                }
            }
        }
        else if (GameManager.game.state == GameState.READY)
        {
            // Before play starts only gravity acts, so the player settles onto the ground while
            // input is ignored.
            velocity.y += GameManager.game.gravity * Time.deltaTime;
            if (velocity.y < GameManager.game.minVelocityY)
            {
                velocity.y = GameManager.game.minVelocityY;
            }
            character.move(velocity * Time.deltaTime);
        }
    }

    /// <summary>
    /// Every 0.2 s, while still swimming and holding jump, gives a new stroke of velocityY / 2.5
    /// (3.2 with the default 8). Letting go or leaving SWIM ends the loop.
    /// </summary>
    IEnumerator Swimming()
    {
        while (state == PlayerState.SWIM)
        {
            yield return new WaitForSeconds(0.2f);
            if (state == PlayerState.SWIM)
            {
                if (btnJump.GetKeyPress() || Input.GetKey(KeyCode.UpArrow))
                {
                    isTouchJump = true;
                    timeStartJump = AppUtils.CurrentTimeMiliseconds();
                    timeJump = 0;

                    velocity.y = velocityY * 1 / 2.5f;
                }
                else
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same-state calls return early unless forceChange is set, which lets a power change replay
    /// the clip for the current state. Under water only three clips are used. On land the priority
    /// is star, then bullet, then the normal clips. FALL_IN_FLAG, FINISH, PAUSE and SWIM on land
    /// change the state but keep the current clip.
    /// </summary>
    public void ChangeState(PlayerState state, bool forceChange = false)
    {
        if(!forceChange && this.state == state)
        {
            return;
        }
        
        this.state = state;
        if (inSea)
        {
            if (this.state == PlayerState.SWIM)
            {
                animator.Play("MiniSwim");
            }
            else if (this.state == PlayerState.IDLE)
            {
                animator.Play("MiniIdle");
            }
            else
            {
                animator.Play("MiniRun");
            }
        }
        else
        {
            if (this.state == PlayerState.IDLE)
            {
                if (isStar)
                {
                    animator.Play("StarIdle");
                }
                else if (isBullet)
                {
                    animator.Play("PinballIdle");
                }
                else if (isBig)
                {
                    animator.Play("MiniIdle");
                }
                else
                {
                    animator.Play("MiniIdle");
                }
            }
            else if (this.state == PlayerState.RUN || this.state == PlayerState.RUN_TO_CASTLE)
            {
                if (isStar)
                {
                    animator.Play("StarRun");
                }
                else if (isBullet)
                {
                    animator.Play("PinballRun");
                }
                else if (isBig)
                {
                    animator.Play("MiniRun");
                }
                else
                {
                    animator.Play("MiniRun");
                }
            }
            else if (this.state == PlayerState.JUMP)
            {
                if (isStar)
                {
                    animator.Play("StarJump");
                }
                else if (isBullet)
                {
                    animator.Play("PinballJump");
                }
                else if (isBig)
                {
                    animator.Play("MiniJump");
                }
                else
                {
                    animator.Play("MiniJump");
                }
            }
            else if (this.state == PlayerState.DIE || this.state == PlayerState.FALL_WHEN_DIE)
            {
                animator.Play("MiniDie");
            }
        }

    }

    /// <summary>
    /// Spawns bubbles at random gaps of 0.1 to 0.5 s, scaled 1 to 1.5 and shifted up to 0.1
    /// sideways. The check after the wait stops a bubble from appearing after the player leaves the
    /// sea.
    /// </summary>
    IEnumerator EffectSwimBubble()
    {
        while(inSea)
        {
            yield return new WaitForSeconds(AppUtils.RandomFloat(0.1f, 0.5f));
            if (!inSea) break;

            SwimBubble newSwimBubble = Instantiate(swimBubble, transform.parent);
            newSwimBubble.transform.localScale = Vector2.one * AppUtils.RandomFloat(1f, 1.5f);
            newSwimBubble.transform.position = transform.position + new Vector3(AppUtils.RandomFloat(-0.1f, 0.1f), 0f);
            newSwimBubble.Run();
        }
    }

    /// <summary>
    /// A big player shrinks instead of dying and loses bullet power. isNotDie is set at once so
    /// hits during the shrink are ignored, and EffectNotDie clears it 0.6 s later. A small player
    /// dies.
    /// </summary>
    public void HitByEnemy()
    {
        if (isNotDie) return;

        if(isBig)
        {
            isNotDie = true;
            isBig = false;
            isBullet = false;
            StartCoroutine(EffectToSmall());
        }
        else
        {
            PlayerDie();
        }
    }

    public void PlayerJumpAfterCollisionEnemy()
    {
        // Stomp bounce at three quarters of jump speed, 6 with the default 8.
        velocity.y = 3 * velocityY / 4;
    }

    public void PlayerJumpInTrampoline(float velocityY)
    {
        // The parameter hides the field of the same name; the trampoline's speed replaces
        // velocity.y outright.
        velocity.y = velocityY;
    }

    IEnumerator EffectNotDie(float timeNotDie = 1.0f)
    {
        isNotDie = true;
        // Alpha swings between full and 0.5 in 0.1 s yoyo loops, about timeNotDie / 0.1 + 1 loops,
        // which is roughly seven for 0.6 s. The tween is then killed and alpha restored before
        // isNotDie clears.
        Tween tween = GetComponent<SpriteRenderer>().DOFade(0.5f, 0.1f).SetLoops((int)(timeNotDie/0.1f+1), LoopType.Yoyo);
        yield return new WaitForSeconds(timeNotDie);
        tween.Kill();
        GetComponent<SpriteRenderer>().DOFade(1f, 0);
        isNotDie = false;
    }

    IEnumerator EffectToBig()
    {
        SoundManager.PlaySound(ESound.TO_BIG);
        StopCoroutine(EffectNotDie());
        StartCoroutine(EffectNotDie(0.6f));

        // Grows height only, in six 0.1 s steps with i from 0 to 5, ending at 1.5 times
        // normalScale.y; width stays the same.
        for(int i=0;i<=5;i++)
        {
            yield return new WaitForSeconds(0.1f);
            currentScale.y = normalScale.y * (1 + i * 0.1f);
            this.transform.localScale = new Vector2(direct, 1) * currentScale;
        }
    }

    IEnumerator EffectToSmall()
    {
        SoundManager.PlaySound(ESound.TO_SMALL);
        StopCoroutine(EffectNotDie());
        StartCoroutine(EffectNotDie(0.6f));

        // Shrinks height only over six 0.1 s steps; the last step sets currentScale.y back to
        // exactly normalScale.y.
        for (int i = 5; i >= 0; i--)
        {
            yield return new WaitForSeconds(0.1f);
            currentScale.y = normalScale.y * (1 + i * 0.1f);
            this.transform.localScale = new Vector2(direct, 1) * currentScale;
        }
    }

    public void PlayerDie()
    {
        // Plays the death clip, zeroes velocity and reports game over. It then disables the
        // collider and controller so no more triggers or controller moves apply. DelayToDie waits
        // 1 s, then switches to FALL_WHEN_DIE with an upward hop of 1.2 * velocityY (9.6 by
        // default), which Update's GAME_OVER branch turns into a fall.
        SoundManager.PlaySound(ESound.PLAYER_DIE);
        ChangeState(PlayerState.DIE);
        velocity = Vector2.zero;
        GameManager.game.GameOver(false);
        GetCollider2D().enabled = false;
        character.enabled = false;
        StartCoroutine(DelayToDie());
    }

    IEnumerator DelayToDie()
    {
        yield return new WaitForSeconds(1f);
        ChangeState(PlayerState.FALL_WHEN_DIE);
        velocity = new Vector2(0, 1.2f * velocityY);
    }

    public void EatSkill(BrickSkill.SkillType skillType, bool runEffect = true, bool forceChange = false)
    {
        // BIG and BULLET escalate one step: BIG on a big player becomes BULLET, and BULLET on a
        // small player only makes it big. The recursive calls use default arguments, so the
        // caller's runEffect and forceChange apply only to the outer call.
        if (skillType == BrickSkill.SkillType.BIG)
        {
            if (isBig)
            {
                EatSkill(BrickSkill.SkillType.BULLET);
            }
            else
            {
                isBig = true;
                if (runEffect)
                {
                    StartCoroutine(EffectToBig());
                }
                else
                {
                    // Instant growth to the final 1.5 times height that EffectToBig would reach.
                    currentScale.y = normalScale.y * (1 + 5 * 0.1f);
                    transform.localScale = new Vector2(direct, 1) * currentScale;
                }
            }
        }
        else if(skillType == BrickSkill.SkillType.BULLET)
        {
            if (isBig)
            {
                isBullet = true;
            }
            else
            {
                EatSkill(BrickSkill.SkillType.BIG);
            }
        }
        else if (skillType == BrickSkill.SkillType.STAR)
        {
            // The running 20 s timer is stopped, so a refreshed star lasts its full time.
            if (removeStar != null) StopCoroutine(removeStar);
            isStar = true;
            removeStar = StartCoroutine(RemoveStar());
        }
        // Refreshes the clip for the new power flags; with forceChange false and an unchanged
        // state, the old clip stays.
        ChangeState(state, forceChange);
    }
    IEnumerator RemoveStar()
    {
        yield return new WaitForSeconds(20f);
        isStar = false;
        // Forced, because the state itself is unchanged and the same-state check would otherwise
        // keep the star clip playing.
        ChangeState(state, true);
    }

    public void EatCoin()
    {
        SoundManager.PlaySound(ESound.COIN);
        GameManager.game.UpdateCoin(1);
    }

    public void StopJump()
    {
        // Clears the held jump and vertical speed at once; used for head hits on bricks and when
        // entering a ladder.
        isJump = false;
        isTouchJump = false;
        velocity.y = 0;
    }

    protected void FireClick()
    {
        // Fires only with bullet power and out of the sea. The bullet is spawned at the player's
        // local position under the same parent and flies in the facing direction.
        if (!isBullet) return;
        if (inSea) return;
        SoundManager.PlaySound(ESound.PLAYER_SHOOT);
        Bullet newBullet = Instantiate(bulletPrefab, transform.parent);
        newBullet.transform.localPosition = transform.localPosition;
        newBullet.Fire(direct);
    }

    protected Vector3 GetScreenPos()
    {
        // Position in screen pixels from the main camera; used for the left-edge limit and the
        // fall-off death check.
        return Camera.main.WorldToScreenPoint(transform.position);
    }

    public void InLadder(bool inLadder, GameObject ladder = null, bool changeParent = true)
    {
        // Repeat calls with the same value return early, which keeps each division below paired
        // with one multiplication.
        if (this.inLadder == inLadder) return;

        this.inLadder = inLadder;

        if (inLadder)
        {
            StopJump();
            velocity.y = 0;
            // Dividing by the ladder's scale before parenting to it keeps the world size the same.
            // The scale is adjusted even when changeParent is false.
            currentScale /= ladder.transform.localScale;
            if (changeParent)
            {
                this.transform.SetParent(ladder.transform);
            }
            transform.localScale = new Vector2(direct, 1) * currentScale;
        }
        else
        {
            // Multiplies the ladder scale back, so the ladder must also be passed on exit.
            currentScale *= ladder.transform.localScale;
            if (changeParent)
            {
                this.transform.SetParent(parent);
            }

            transform.localScale = new Vector2(direct, 1) * currentScale;
        }
    }

    public bool IsFall()
    {
        // Zero counts as falling, so a grounded player, whose velocity.y was reset to 0, reports
        // true.
        return velocity.y <= 0;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Each tag case returns after handling, so one contact gives one effect.
        if (GameManager.game.state != GameState.PLAY)
        {
            return;
        }

        if (collision.gameObject.tag.Equals("Enemy"))
        {
            // While isNotDie is set, enemy contact is ignored entirely; otherwise the enemy
            // decides the outcome.
            if (!isNotDie)
            {
                Enemy enemy = collision.gameObject.GetComponent<Enemy>();
                enemy.PlayerCollision(this);
            }
            return;
        }

        if (collision.gameObject.tag.Equals("Brick"))
        {
            BaseBrick brick = collision.gameObject.GetComponent<BaseBrick>();
            // A brick reacts only to a hit from below (player centre lower than the brick's) and
            // only if it accepts this player; the jump stops before the brick reacts.
            if(GetCollisionDirect(brick) == CollisionDirect.BOTTOM && brick.IsCollisionAblePlayer(this))
            {
                StopJump();
                brick.PlayerHeadCollision(this);
            }
            return;
        }
        if (collision.gameObject.tag.Equals("HideBrick"))
        {
            BaseSprite hideBrick = collision.gameObject.GetComponent<BaseSprite>();
            if (GetCollisionDirect(hideBrick) == CollisionDirect.BOTTOM && hideBrick.CollisionAblePlayer(this))
            {
                // The hidden brick's trigger is a child, and the BaseBrick that reacts is taken
                // from its parent.
                BaseBrick brick = hideBrick.transform.parent.GetComponent<BaseBrick>();
                StopJump();
                brick.PlayerHeadCollision(this);
            }
            return;
        }

        if (collision.gameObject.tag.Equals("Skill"))
        {
            Skill skill = collision.gameObject.GetComponent<Skill>();
            if (skill.eatAble)
            {
                // eatAble is cleared first because Destroy is deferred, so a second trigger in the
                // same frame cannot collect the skill again. forceChange true refreshes the clip
                // for the new power.
                skill.eatAble = false;
                EatSkill(skill.skillType, true, true);
                Destroy(skill.gameObject);
                GameManager.game.UpdateScore(100);
            }
            return;
        }

        if (collision.gameObject.tag.Equals("Coin"))
        {
            Coin coin = collision.gameObject.GetComponent<Coin>();
            // A coin gives one coin through EatCoin plus 50 points.
            EatCoin();
            Destroy(coin.gameObject);
            GameManager.game.CollectedOneCoin();
            GameManager.game.UpdateScore(50);
            return;
        }

        if (collision.gameObject.tag.Equals("Water"))
        {
            // Water kills at once, unlike SeaCollider zones, where the player swims.
            PlayerDie();
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (GameManager.game.state != GameState.PLAY)
        {
            return;
        }

        if (collision.gameObject.tag.Equals("SeaCollider"))
        {
            // This runs every physics step while overlapping, but the bubble loop starts only on
            // the change from false to true.
            if (!inSea)
            {
                inSea = true;
                StartCoroutine(EffectSwimBubble());
            }
        }

        if (collision.gameObject.tag.Equals("MusicArea"))
        {
            MusicArea musicArea = collision.gameObject.GetComponent<MusicArea>();
            // Music switches only when the area's track is not already playing, so standing in the
            // zone does not restart it each step.
            if (!SoundManager.IsPlayingMusic(musicArea.music))
            {
                SoundManager.PlayMusic(musicArea.music);
            }
        }

        
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (GameManager.game.state != GameState.PLAY)
        {
            return;
        }

        if (collision.gameObject.tag.Equals("SeaCollider"))
        {
            // Clearing inSea also ends the bubble loop at its next check.
            inSea = false;
            StopCoroutine(EffectSwimBubble());
        }
    }

    public BaseSprite.CollisionDirect GetCollisionDirect(BaseSprite other)
    {
        // Compares box centres and half-size overlaps. A player above the other box counts as TOP
        // when falling, airborne and overlapping vertically less than the other's height / 1.2.
        // Any player centre below the other's is BOTTOM. Otherwise the smaller overlap axis gives
        // RIGHT or LEFT, and anything else falls back to TOP. For example, player centre y 1.0 and
        // brick centre y 1.5 give BOTTOM.
        BoxCollider2D col = GetCollider2D();
        BoxCollider2D otherCol = other.GetCollider2D();
        float dx = Mathf.Abs(col.bounds.center.x - otherCol.bounds.center.x);
        float dy = Mathf.Abs(col.bounds.center.y - otherCol.bounds.center.y);
        float ox = Mathf.Abs(col.bounds.size.x / 2 + otherCol.bounds.size.x / 2 - dx);
        float oy = Mathf.Abs(col.bounds.size.y / 2 + otherCol.bounds.size.y / 2 - dy);
        if (ox >= 0 && oy >= 0)
        {
            if (col.bounds.center.y > otherCol.bounds.center.y)
            {
                if (oy < otherCol.bounds.size.y / 1.2f && velocity.y < 0 && !character.isGrounded)
                {
                    return CollisionDirect.TOP;
                }
            }

            if (col.bounds.center.y < otherCol.bounds.center.y)
            {
                return CollisionDirect.BOTTOM;
            }

            if (ox < oy)
            {
                if (col.bounds.center.x > otherCol.bounds.center.x)
                {
                    return CollisionDirect.RIGHT;
                }
                else
                {
                    return CollisionDirect.LEFT;
                }
            }
        }
        return CollisionDirect.TOP;
    }
}
