/*
 * Boss enemy that patrols back and forth along the moveSteps waypoints. Each DOTween move starts
 * the next one when it completes. Its hit counter, blood, is reported to GameManager at start and
 * on each hit, and hits during the fade flash are ignored. At zero it kills the tween, reports the
 * kill, adds 1000 score and falls under gravity in Update, destroying itself below the screen.
 * Pause events pause and resume the patrol tween.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Boss : Enemy {
	public int bossId;
	public string bossFlapAnim;

	//================
	//= DRAGON BOSS
	//================
	public GameObject[] moveSteps;
	public int blood = 10;
	public Vector3 minVelocity = new Vector3(-10f, -10f);
	private int moveStepDirect = 1;
	private int totalBlood;
	private Tween tween;
	private bool isNotDie = false;

	public override void Start () {
		base.Start ();
		totalBlood = blood;
		GameManager.game.UpdateBossBlood (totalBlood, blood);
	}

	public override void Run () {
        if (died)
        {
            return;
        }
		if (running) {
			return;
		}
		base.Run ();
        //= DRAGON BOSS
        transform.position = moveSteps [0].transform.position;
		moveStepDirect = 1;
		MoveToStep (0);
	}

	private void MoveToStep (int stepIndex) {
		// The direction flips at the ends. With four waypoints, index 3 sets -1 so the next target
		// is 2, and index 0 sets +1 again. The patrol needs at least two waypoints.
		if (stepIndex >= moveSteps.Length-1) {
			moveStepDirect = -1;
		} else if (stepIndex == 0) {
			moveStepDirect = 1;
		}
		GameObject fromStep = moveSteps [stepIndex];
		GameObject toStep = moveSteps [stepIndex + moveStepDirect];
		stepIndex += moveStepDirect;

		float speed = walkVelocity.magnitude;
		// Duration is distance divided by walk speed, which keeps speed constant for any spacing:
		// 6 units at speed 2 takes 3 seconds.
		float duration = (fromStep.transform.position - toStep.transform.position).magnitude/speed;
		tween = transform.DOMove (toStep.transform.position, duration).OnComplete(()=> {
			MoveToStep (stepIndex);
		});
		// The sprite faces the target by mirroring its x scale.
		direct = toStep.transform.position.x > fromStep.transform.position.x ? 1 : -1;
		transform.localScale = new Vector2(direct, 1)*normalScale;
	}

	private void Update () {
        if (GameManager.game.state == GameState.PLAY) {
            if (runEffectDie) {
				StopAllCoroutines ();
				currentVelocity.y += GameManager.game.gravity * Time.deltaTime;
				if (currentVelocity.y < GameManager.game.minVelocityY) {
					currentVelocity.y = GameManager.game.minVelocityY;
				}
				transform.position += currentVelocity * Time.deltaTime;
				// A screen y below 0 means the boss has fallen past the bottom of the camera view.
				if (GetScreenPos().y < 0) {
					Destroy (gameObject);
				}
            }
        }
	}

	private Vector3 GetScreenPos () {
		return Camera.main.WorldToScreenPoint (transform.position);
	}

	public override void Walk() {
        if (died)
        {
            return;
        }
		animator.Play (bossFlapAnim);
		currentVelocity = new Vector2(walkVelocity.x * direct, walkVelocity.y);
	}

	public override void PlayerJumpOnTop (Player player) {
        if (died)
        {
            return;
        }
		BossHit ();
	}

	public override void EnemyHitBullet (int directDie) {
        if (died)
        {
            return;
        }
		BossHit ();
	}

	private void BossHit () {
		// isNotDie is set while EffectHit's flash runs: five 0.3-second yoyo fades, about 1.5
		// seconds of invulnerability.
		if (isNotDie) {
			return;
		}
		blood--;
		GameManager.game.UpdateBossBlood (totalBlood, blood);
		if (blood>0) {
			StopCoroutine (EffectHit ());
			StartCoroutine (EffectHit ());
		} else if (blood==0) {
			died = true;
			GameManager.game.KillBoss (bossId);
			if (tween!=null) {
				tween.Kill();
			}
			runEffectDie = true;
			StopAllCoroutines ();
			GameManager.game.UpdateScore (1000);
		}
	}

	private IEnumerator EffectHit () {
		isNotDie = true;
		GetComponent<SpriteRenderer>().DOFade (0.5f, 0.3f).SetLoops (5, LoopType.Yoyo).OnComplete (()=>{
			GetComponent<SpriteRenderer>().DOFade(1.0f, 0.0f);
			isNotDie = false;
		});
		yield break;
	}

    public override bool EnemyDie (int directDie = 1) {
        if (died)
        {
            return false;
        }
		if (tween!=null) {
			tween.Kill ();
		}
		GameManager.game.KillBoss (bossId);
		return base.EnemyDie (directDie);
    }

	private void OnTriggerEnter2D(Collider2D collision) {
		if (GameManager.game.state == GameState.PLAY) {
			if (!died) {
				// The boss turns around when it touches another enemy that is still alive.
				if (collision.gameObject.tag.Equals ("Enemy") && !collision.gameObject.GetComponent<Enemy>().died) {
					ChangeDirect ();
				}
			}
		}
	}

	#region Event
	[Event("GAME_PAUSE", true)]
	public void EventGamePause (GamePauseEvent evt) {
		if (GameManager.game.state == GameState.PLAY) {
			if (evt.pause) {
                // Pause only acts during play and resume only acts while paused, so repeated
                // events change nothing.
                if (tween != null && tween.IsPlaying()) {
                    tween.Pause();
                }
            }
		} else if (GameManager.game.state == GameState.PAUSE) {
            if (evt.pause == false) {
                if (tween != null) {
                    if (!tween.IsPlaying()) {
                        tween.Play();
                    }
                }
            }
		}
	}
	#endregion
}
