/*
 * Base enemy: Start sets direct to -1, mirrors the sprite and sets walking velocity, but it moves
 * only after Run, when Update drives it through a CharacterController2D under gravity capped at
 * minVelocityY. Going off screen destroys it at once; EnemyDie instead flips it upside down,
 * disables collision and launches it, and Update's runEffectDie branch animates that fall. Each
 * death path sets died first and reports a kill worth 100 points with a sound. Subclasses override
 * Walk, Move, PlayerJumpOnTop and EnemyDie.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using System;
using DG.Tweening;

public class Enemy : BaseSprite
{
    public Vector2 walkVelocity = new Vector2(2, 0);
    public bool ignoreStar;
    /// <summary>
    /// Run is forwarded to each live entry, so a group starts together.
    /// </summary>
    public List<Enemy> followEnemyList;

    /// <summary>
    /// Set by Run and cleared by Pause; Update moves the enemy only while it is true.
    /// </summary>
    protected bool running = false;
    protected int direct = -1;
    protected Animator animator;
    [HideInInspector]
    public bool died = false;
    protected CharacterController2D character;
    protected Vector2 normalScale;
    protected Vector3 currentVelocity;

    /// <summary>
    /// Set by EnemyDie so Update plays the death fall even though died stops normal movement.
    /// </summary>
    protected bool runEffectDie = false;

    void Awake()
    {
        character = GetComponent<CharacterController2D>();
    }

    public override void Start()
    {
        base.Start();
        animator = GetComponent<Animator>();
        normalScale = transform.localScale;
        direct = -1;
        transform.localScale = new Vector2(direct, 1) * normalScale;
        // Walk only sets velocity here; nothing moves until Run sets running.
        Walk();
    }

    public bool RunAble()
    {
        return !died && !running;
    }

    public virtual void Run()
    {
        if (died)
            return;
        if (running)
            return;

        // Setting running before visiting followers ends the recursion if two enemies list each
        // other.
        running = true;
        foreach (Enemy e in followEnemyList)
        {
            // A destroyed Unity object compares equal to null, so removed followers are skipped.
            if (e != null && !e.died)
            {
                e.Run();
            }
        }
    }

    public virtual void Pause()
    {
        running = false;
    }

    public virtual void Walk()
    {
        if (died)
            return;
        animator.Play("NamRun");
        // E.g. walkVelocity (2,0) with direct -1 gives (-2,0).
        currentVelocity = new Vector2(walkVelocity.x * direct, walkVelocity.y);
    }

    public virtual void PlayerJumpOnTop(Player player) { }

    public virtual void EnemyDieByOutScreen()
    {
        if (died)
            return;

        died = true;
        if (GetCollider2D() != null)
            GetCollider2D().enabled = false;
        // Destroy is deferred to the end of the frame, so KillOneEnemy still runs with this
        // object.
        Destroy(gameObject);

        KillOneEnemy();
    }

    public virtual void EnemyHitBullet(int directDie = 1)
    {
        EnemyDie(directDie);
    }

    public virtual bool EnemyDie(int directDie = 1)
    {
        if (died)
            return false;

        died = true;
        if (GetCollider2D() != null)
            GetCollider2D().enabled = false;
        if (character != null)
            character.enabled = false;
        runEffectDie = true;

        transform.localScale = new Vector2(transform.localScale.x, -transform.localScale.y);
        // Negated y scale shows it upside down; directDie 1 launches at (5,10), up and sideways,
        // and Update then adds gravity each frame.
        currentVelocity = new Vector2(directDie * 5, 10);

        KillOneEnemy();
        return true;
    }

    public IEnumerator AnimDieComplete()
    {
        GetComponent<SpriteRenderer>().DOFade(0.5f, 0);
        yield return new WaitForSeconds(1);
        Destroy(gameObject);
    }

    public virtual void ChangeDirect(EnemyChangeDirect changeDirect = null)
    {
        if (died)
            return;

        if (changeDirect != null)
        {
            // A marker turns the enemy only if it is moving toward it; once past, OnTriggerStay2D
            // keeps calling but these returns stop it flipping back every frame.
            if (direct == 1)
            {
                if (transform.position.x > changeDirect.transform.position.x)
                    return;
            }
            if (direct == -1)
            {
                if (transform.position.x < changeDirect.transform.position.x)
                    return;
            }
        }

        direct = -direct;
        currentVelocity.x = -currentVelocity.x;

        transform.localScale = new Vector2(direct, 1) * normalScale;
    }

    public void Update()
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (!died && running)
            {
                Move();
                // ra khoi man hinh
                if (GetScreenPos().y < 0)
                {
                    EnemyDieByOutScreen();
                }
            }

            if (runEffectDie)
            {
                // The controller is disabled after death, so the fall moves the transform directly
                // through everything.
                currentVelocity.y = currentVelocity.y + GameManager.game.gravity * Time.deltaTime;
                if (currentVelocity.y < GameManager.game.minVelocityY)
                    currentVelocity.y = GameManager.game.minVelocityY;

                transform.position += currentVelocity * Time.deltaTime;
                // ra khoi man hinh
                if (GetScreenPos().y < 0)
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    public virtual void CollisionBrick(BaseBrick brick)
    {
        if (died)
            return;

        Bounds b1 = brick.GetCollider2D().bounds;
        Bounds b2 = GetCollider2D().bounds;

        // Centre-over-brick test with the brick's half-width widened by 10%: a brick 1 wide at x 0
        // accepts enemy centres from -0.55 to 0.55.
        if ((b1.center.x + 1.1 * b1.size.x / 2 > b2.center.x) && (b1.center.x - 1.1 * b1.size.x / 2 < b2.center.x))   // Dung tren brick
        {
            EnemyDie();
        }
        else
        {
            if ((transform.position.x > brick.transform.position.x && direct == -1)
                || ((transform.position.x < brick.transform.position.x && direct == 1)))    // Dung canh brick
            {
                ChangeDirect();
            }

        }
    }

    protected virtual void Move()
    {
        if (character.isGrounded)
        {
            currentVelocity.y = 0;
        }
        else
        {
            currentVelocity.y = currentVelocity.y + GameManager.game.gravity * Time.deltaTime;
            if (currentVelocity.y < GameManager.game.minVelocityY)
                currentVelocity.y = GameManager.game.minVelocityY;
        }

        character.move(currentVelocity * Time.deltaTime);
    }

    public virtual void PlayerCollision(Player player)
    {
        if (died)
            return;

        // A top hit always bounces the player; it kills this enemy only with star, else the
        // subclass decides.
        if (player.GetCollisionDirect(this) == CollisionDirect.TOP)
        {
            if (player.isStar)
            {
                EnemyDie();
            }
            else
            {
                PlayerJumpOnTop(player);
            }
            player.PlayerJumpAfterCollisionEnemy();

            return;
        }
        else
        {
            // Side contact with a star player kills this enemy; without star the player is hurt.
            if (player.isStar)
            {
                EnemyDie();
                return;
            }
            player.HitByEnemy();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (died)
            return;
        if (GameManager.game.state == GameState.PLAY)
        {
            if (collision.gameObject.tag.Equals("Enemy"))
            {
                if (!collision.gameObject.GetComponent<Enemy>().died)
                {
                    ChangeDirect();
                }
            }
        }
    }

    protected Vector3 GetScreenPos()
    {
        return Camera.main.WorldToScreenPoint(transform.position);
    }

    protected void KillOneEnemy()
    {
        // Callers set died just before, after returning early if it was already set, so an enemy
        // scores once.
        GameManager.game.KillOneEnemy(this);
        GameManager.game.UpdateScore(100);
        SoundManager.PlaySound(ESound.ENEMY_DIE);
    }
}
